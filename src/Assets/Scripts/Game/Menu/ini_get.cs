/*
 * On Start, fills a TextMeshPro label with setting "val"+number_val from the language ini section
 * named by GeneralScr.lang_os; Resfresh can be called again to reload it.
 */
using TMPro;
using UnityEngine;

public class ini_get : MonoBehaviour
{
    public string number_val;

    void Start()
    {
        Resfresh();
    }

    public void Resfresh()
    {
        GeneralScr _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
        GetComponent<TextMeshProUGUI>().text = _GeneralScr.language.GetSetting(_GeneralScr.lang_os, "val" + number_val);
    }
}
