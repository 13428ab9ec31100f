/*
 * One weapon upgrade row: CheckLevel reads the saved level, prices the next step and lights that
 * many of five stars; CheckCost then uses that price to hide, enable or disable the buy button, so
 * CheckLevel must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUpgrScr : MonoBehaviour {
	public int StartCost=20;
	public float CostKoef=0.2f;
	public int TypeWeapon;
	public int level;
	public Sprite StarOn;
	public Sprite StarOff;
	public Sprite WeaponSprite;
	public int Cost;
	public GameObject Particle;
	GeneralScr _GeneralScr;
	void Start () {
		_GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
		CheckLevel();
		CheckCost();
	}
	public void CheckLevel () {
		level = _GeneralScr.WeaponsLevelsArray[TypeWeapon];
		transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = WeaponSprite;
		// Example with StartCost 20, CostKoef 0.2 and level 3: 20 + (int)(20*0.2*3) = 32.
		Cost = StartCost + (int)(StartCost*CostKoef*level);
		transform.GetChild(6).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = Cost.ToString();
		for(int i=0;i<5;i++){
			transform.GetChild(i+1).GetComponent<Image>().sprite = StarOff;
		}
		// All five stars are reset first so a lower level never leaves stale lit stars.
		for(int i=0;i<level;i++){
			transform.GetChild(i+1).GetComponent<Image>().sprite = StarOn;
		}
	}
	public void CheckCost () {
		if(level>=5){
			transform.GetChild(6).gameObject.SetActive(false);
		}else{
			if(Cost>_GeneralScr.Almazes){
				transform.GetChild(6).GetComponent<Button>().interactable = false;
				transform.GetChild(6).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().color = Color.red;
			}else{
				transform.GetChild(6).GetComponent<Button>().interactable = true;
				transform.GetChild(6).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().color = Color.white;
			}
		}
		
	}
	void Update(){}
}
