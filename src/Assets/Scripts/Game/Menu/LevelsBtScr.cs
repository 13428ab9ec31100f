/*
 * Cycles through a fixed list of levels with the arrow buttons and lets the player unlock the
 * level on show. The selected position is kept in the shared GeneralScr as LevelIndex. Every
 * change runs Refresh, which rebuilds this button's image, its title, its lock children and the
 * play button's state from that index. Buy either spends Almazes, saving the unlock list and the
 * balance to PlayerPrefs, or hands off to GeneralScr.Purchase3 when Refresh marked the level as
 * not buyable with Almazes.
 */
using EazyTools.SoundManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelsBtScr : MonoBehaviour
{
    public LevelStruct[] LevelList;
    GeneralScr _GeneralScr;
    GameObject LevelsTitle;
    public GameObject Particle;
    GameObject PlayBt;

    // Start is called before the first frame update
    void Start()
    {
        _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
        LevelsTitle = GameObject.Find("LevelsTitle1Tx");
        PlayBt = GameObject.Find("PlayBt");
        Refresh();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Steps forward and wraps past the end: with four levels, index 3 becomes 4 and then resets to
    /// 0.
    /// </summary>
    public void RightArrow()
    {
        _GeneralScr.LevelIndex++;
        if (_GeneralScr.LevelIndex >= LevelList.Length)
        {
            _GeneralScr.LevelIndex = 0;
        }
        Refresh();
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(_GeneralScr.Sounds[25], 1f, true);
        }
    }
    /// <summary>
    /// Steps back and wraps below zero: with four levels, index 0 becomes -1 and then 3.
    /// </summary>
    public void LeftArrow()
    {
        _GeneralScr.LevelIndex--;
        if (_GeneralScr.LevelIndex < 0)
        {
            _GeneralScr.LevelIndex = LevelList.Length - 1;
        }
        Refresh();
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(_GeneralScr.Sounds[25], 1f, true);
        }
    }

    /// <summary>
    /// Everything is first reset to the unlocked look, so no lock child, price or Buy mode from the
    /// level shown before is left behind.
    /// </summary>
    public void Refresh()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(false);
        GetComponent<Button>().interactable = false;
        if (PlayBt!=null)
        {
            PlayBt.GetComponent<Button>().interactable = true;
        }
        IsClickBuy = false;
        GetComponent<Image>().sprite = LevelList[_GeneralScr.LevelIndex].LevelSprite;
        LevelsTitle.GetComponent<ini_get>().number_val = LevelList[_GeneralScr.LevelIndex].LangTextIndex.ToString();
        LevelsTitle.GetComponent<ini_get>().Resfresh();
        // Level 0 counts as open; any other level is locked while its LevelsArray entry is 0.
        if (_GeneralScr.LevelIndex != 0 && _GeneralScr.LevelsArray[_GeneralScr.LevelIndex] == 0)
        {
            // Levels 0 and 1, or any level in the full version, can be bought with Almazes. The
            // price turns green and the button becomes clickable only if the balance covers it,
            // e.g. a balance of 120 against a cost of 100.
            if (_GeneralScr.IsFullVersion || _GeneralScr.LevelIndex < 2)
            {
                if (PlayBt != null)
                {
                    PlayBt.GetComponent<Button>().interactable = false;
                }
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(true);
                transform.GetChild(2).gameObject.SetActive(true);
                transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = LevelList[_GeneralScr.LevelIndex].Cost.ToString();
                if (_GeneralScr.Almazes>= LevelList[_GeneralScr.LevelIndex].Cost)
                {
                    transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.green;
                    GetComponent<Button>().interactable = true;
                }
                else
                {
                    transform.GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.red;
                    GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // Otherwise the level shows child 3, and a click goes to Purchase3 instead of
                // spending Almazes.
                if (PlayBt != null)
                {
                    PlayBt.GetComponent<Button>().interactable = false;
                }
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(3).gameObject.SetActive(true);
                GetComponent<Button>().interactable = true;
                IsClickBuy = true;

            }
        }
    }
    /// <summary>
    /// Only Refresh's second locked branch sets this, and it decides which path Buy takes.
    /// </summary>
    bool IsClickBuy = false;

    public void Buy()
    {
        if (!IsClickBuy)
        {
            if (_GeneralScr.Almazes >= LevelList[_GeneralScr.LevelIndex].Cost)
            {
                _GeneralScr.Almazes -= LevelList[_GeneralScr.LevelIndex].Cost;
                _GeneralScr.LevelsArray[_GeneralScr.LevelIndex] = 1;
                if (_GeneralScr.isSound)
                {
                    SoundManager.PlaySound(_GeneralScr.Sounds[18]);
                }
                Instantiate(Particle, transform.position, new Quaternion(0, 0, 0, 0)).transform.SetParent(GameObject.Find("Canvas").transform);
                // Saves the unlock and the reduced balance together; Refresh then shows the level
                // as open and re-enables the play button.
                UniScrs.PlayerPrefsIntArraySet("LevelsArray", _GeneralScr.LevelsArray);
                PlayerPrefs.SetInt("Almazes", _GeneralScr.Almazes);
                PlayerPrefs.Save();
                Refresh();
            }
        }
        else
        {
            _GeneralScr.Purchase3();
        }
    }

}
