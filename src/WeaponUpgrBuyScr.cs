/*
 * Buy button of a weapon upgrade row: spends the parent row's Cost from Almazes, raises that
 * weapon's level, saves both to PlayerPrefs, plays a particle on the Canvas and refreshes every
 * sibling row, since the new balance changes which upgrades are affordable.
 */
using UnityEngine;

public class WeaponUpgrBuyScr : MonoBehaviour {
	GeneralScr _GeneralScr;
	WeaponUpgrScr _WeaponUpgrScr;
	// Use this for initialization
	void Start () {
		_GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
		_WeaponUpgrScr = transform.parent.GetComponent<WeaponUpgrScr>();
	}
	
	public void Buy () {
		_GeneralScr.Almazes-=_WeaponUpgrScr.Cost;
		_GeneralScr.WeaponsLevelsArray[_WeaponUpgrScr.TypeWeapon]++;
		
		_GeneralScr.PlaySound(18);
		
		PlayerPrefs.SetInt("Almazes",_GeneralScr.Almazes);
		UniScrs.PlayerPrefsIntArraySet("WeaponsLevelsArray",_GeneralScr.WeaponsLevelsArray);
		PlayerPrefs.Save();
		var x = Instantiate (_WeaponUpgrScr.Particle, transform.parent.GetChild(0).position, new Quaternion());
		x.transform.SetParent(GameObject.Find("Canvas").transform);
		for(int i=0;i<transform.parent.parent.childCount;i++){
			transform.parent.parent.GetChild(i).GetComponent<WeaponUpgrScr>().CheckLevel();
			transform.parent.parent.GetChild(i).GetComponent<WeaponUpgrScr>().CheckCost();
		}
	}
}
