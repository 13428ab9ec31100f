/*
 * Enables the button and hides child 2 when IsFullVersion is set, else disables it and shows child
 * 2; call Refresh again after the flag changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsBtScr : MonoBehaviour {
	GeneralScr _GeneralScr;
	void Start () {
		_GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
		Refresh();
	}
	public void Refresh(){
		if(_GeneralScr.IsFullVersion){
			GetComponent<Button>().interactable = true;
			
			transform.GetChild(2).gameObject.SetActive(false);
		}else{
			GetComponent<Button>().interactable = false;
			
			transform.GetChild(2).gameObject.SetActive(true);
		}
	}
}
