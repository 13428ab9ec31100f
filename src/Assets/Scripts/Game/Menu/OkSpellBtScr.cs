/*
 * Buys one spell: takes Cost from the shared Almazes balance, sets the spell's SpellsArray slot to
 * 1 and tells the spell object to recheck its bought state. Both values are saved to PlayerPrefs
 * before the effect and the sound play.
 */
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class OkSpellBtScr : MonoBehaviour
{
    public int Cost;
    public int Index;
    public GameObject SpellObj;
    GeneralScr _GeneralScr;
    public GameObject Particle;
    // Start is called before the first frame update

    public AudioClip BuySo;
    void Start()
    {
        _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
    }

    public void Buy()
    {
        _GeneralScr.Almazes -= Cost;
        _GeneralScr.SpellsArray[Index] = 1;
        SpellObj.GetComponent<SpellScr>().CheckIsBuyed();
        PlayerPrefs.SetInt("Almazes", _GeneralScr.Almazes);
        UniScrs.PlayerPrefsIntArraySet("SpellsArray", _GeneralScr.SpellsArray);
        PlayerPrefs.Save();
        Instantiate(Particle, SpellObj.transform.position, new Quaternion(0, 0, 0, 0)).transform.SetParent(GameObject.Find("Canvas").transform);
        // Disabling the button keeps the same spell from being bought twice.
        GetComponent<Button>().interactable = false;
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(BuySo);
        }
    }
}
