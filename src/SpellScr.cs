/*
 * Drives one spell tile in the shop: Start shows its price and marks it bought when
 * SpellsArray[Index] is 1, and SelectSpell highlights this tile alone among those tagged Spells,
 * shows its description and hands Index, Cost and this object to the shared OK button, which stays
 * disabled while the spell is owned or costs more than Almazes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellScr : MonoBehaviour {
	private GeneralScr _GeneralScr;
	private GameObject DescrObj;
	private GameObject[] SpellObjs;
	public int Cost=10;
	public int Index;
	public bool IsBuyed;
	public GameObject OkSpellObj;
	// Use this for initialization
	void Start () {
		_GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
		transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = Cost.ToString();
		DescrObj  = GameObject.Find("DescrImg");
		CheckIsBuyed();
	}
	
	public void SelectSpell () {
		if(_GeneralScr.isSound) EazyTools.SoundManager.SoundManager.PlaySound(_GeneralScr.Sounds[25],1,true);
		SpellObjs = GameObject.FindGameObjectsWithTag("Spells");
		for(int i=0;i<SpellObjs.Length;i++){
			SpellObjs[i].transform.GetChild(2).gameObject.SetActive(false);
		}
		transform.GetChild(2).gameObject.SetActive(true);
		SetText();
		if(Cost>_GeneralScr.Almazes || IsBuyed){
			OkSpellObj.GetComponent<Button>().interactable = false;
		}else{
			OkSpellObj.GetComponent<OkSpellBtScr>().Index = Index;
			OkSpellObj.GetComponent<OkSpellBtScr>().Cost = Cost;
			OkSpellObj.GetComponent<OkSpellBtScr>().SpellObj = gameObject;
			OkSpellObj.GetComponent<Button>().interactable = true;
		}
	}
	public void CheckIsBuyed(){
		// Only the bought state is applied here; a value other than 1 leaves the children as they
		// are.
		if(_GeneralScr.SpellsArray[Index]==1){
			IsBuyed = true;
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild(1).gameObject.SetActive(false);
			transform.GetChild(3).gameObject.SetActive(true);
		}
	}
	void SetText () {
		// Each spell uses two language keys: Index 3 reads val7 as the yellow title and val8 as
		// the text.
		DescrObj.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = "<color=yellow>"+_GeneralScr.language.GetSetting(_GeneralScr.lang_os,"val"+(Index*2+1))+". </color>"+_GeneralScr.language.GetSetting(_GeneralScr.lang_os,"val"+(Index*2+2));
	}
}
