/*
 * A build menu button: it tells the hero which construct to place, then hides the shop and its
 * button and shows OK and cancel.
 */
using UnityEngine;

public class ConstrBtScr : MonoBehaviour
{
    public int BuyIndex;

    public void Click()
    {
        GameObject.Find("Hero1Obj").GetComponent<HeroScr>().SetConstruct(BuyIndex);
        OpenShopScr _OpenShopScr = (OpenShopScr)FindObjectsOfType(typeof(OpenShopScr))[0];
        _OpenShopScr.ShopWindow.SetActive(false);
        _OpenShopScr.ConstructBt.SetActive(false);
        _OpenShopScr.ConstructOkBt.SetActive(true);
        _OpenShopScr.ConstructCancelBt.SetActive(true);
    }
}
