/*
 * Starts a device search through GBtScr when created and again on click, and removes
 * "Loader"-tagged objects once pairing has failed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefreshBtScr : MonoBehaviour
{
    GBtScr _GBtScr;
    GameObject RefreshObj;
    GeneralScr _GeneralScr;
    public GameObject LoaderObj;
    // Start is called before the first frame update
    void Start()
    {
        _GBtScr = GameObject.Find("GBtObj").GetComponent<GBtScr>();
        _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
        RefreshObj = GameObject.Find("RefreshObj");
        ButtonClick();
    }

    // Update is called once per frame
    void Update()
    {
        if (_GBtScr.isPairFailed)
        {
            UniScrs.DestroyObjectWithTag("Loader");
        }
    }

    public void ButtonClick()
    {
        // RefreshObj's enabled Image serves as the flag for a search already started, so repeat
        // clicks do not start another.
        if (!RefreshObj.GetComponent<Image>().enabled)
        {
            _GBtScr.GBt_Find();
            RefreshObj.GetComponent<Image>().enabled = true;
        }
    }
    public void DeviceClicked()
    {
        UniScrs.CreateUIObject(LoaderObj, new Vector3(0, 0, 0));
    }
}
