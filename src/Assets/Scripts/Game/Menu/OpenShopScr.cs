/*
 * Drives the build flow and the shop window. ConstructOk turns the hero's preview block into a
 * real item when nothing overlaps it. Playing alone or as server, it creates the item locally; as
 * a multiplayer client, it sends a build package whose position is taken relative to CenterXY.
 * ConstructCancel throws the preview away. OpenShopWindow toggles the shop after closing every
 * window tagged "Windows", and ConstructCreateButtons then fills it with one button for each
 * construct type still in stock in BuyArray2.
 */
using EazyTools.SoundManager;
using UnityEngine;
using UnityEngine.UI;

public class OpenShopScr : MonoBehaviour
{
    public GameObject ShopWindow;
    bool isEnable;
    GameObject[] Windows;
    GameObject HeroObj;

    GameObject GeneralObj;

    public Vector2 CenterXY;

    //Construct
    public GameObject ConstructBt;
    public GameObject ConstructOkBt;
    public GameObject ConstructCancelBt;
    public GameObject[] ConstructButtons;
    BluetoothWritePackage WritePackage;
    GeneralScr _GeneralScr;

    Vector3 ItemPos;
    int FakeConstructIndex;
    // Start is called before the first frame update
    void Start()
    {
        HeroObj = GameObject.Find("Hero1Obj");
        GeneralObj = GameObject.Find("GeneralObj");
        WritePackage = new BluetoothWritePackage(10);
        CenterXY = GeneralObj.GetComponent<GeneralScr>().CenterXY;
        _GeneralScr = GeneralObj.GetComponent<GeneralScr>();
    }

    public void ConstructOk()
    {
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(_GeneralScr.Sounds[25], 1f, true);
        }
        // The preview's _count is the number of colliders it is touching, so placing is refused
        // while it overlaps anything.
        if (HeroObj.transform.GetChild(0).GetComponent<PlacedBlock>()._count == 0)
        {

            FakeConstructIndex = HeroObj.GetComponent<HeroScr>().ConstructIndex;
            // With spell 14 bought, a RandomChance(15) roll swaps the placed item for type 2;
            // stock is still taken from the real ConstructIndex below.
            if (_GeneralScr.SpellsArray[14]==1&&UniScrs.RandomChance(15))
            {
                FakeConstructIndex = 2;
            }
            if (!GeneralObj.GetComponent<GeneralScr>().isMultiplayer || GeneralObj.GetComponent<GeneralScr>().isServer)
            {
                UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().ItemsToCreate[FakeConstructIndex], HeroObj.transform.GetChild(0).position);
            }
            else
            {
                ItemPos = SetCenterPosition(HeroObj.transform.GetChild(0).position);
                // Package layout: tag byte 4, the item type, then the x and y offsets from
                // CenterXY, each cast to ushort and passed through UShortIncreaseConflict.
                WritePackage.StartPackage();
                WritePackage.AddBytes((byte)4);
                WritePackage.AddBytes((byte)FakeConstructIndex);
                WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)ItemPos.x));
                WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)ItemPos.y));
                WritePackage.EndPackage();
                GeneralObj.GetComponent<GeneralScr>().GoogleSendMess(WritePackage.Array, true);
            }
            if (GeneralObj.GetComponent<GeneralScr>().isSound)
            {
                SoundManager.PlaySound(GeneralObj.GetComponent<GeneralScr>().Sounds[20]);
            }
            UniScrs.CreateObject(GeneralObj.GetComponent<GeneralScr>().ParticlesObj[0], HeroObj.transform.GetChild(0).position + new Vector3(-30, 50));
            GeneralObj.GetComponent<GeneralScr>().BuyArray2[HeroObj.GetComponent<HeroScr>().ConstructIndex]--;

            // The preview is child 0 of the hero. Destroying it ends placement, and the build
            // button comes back while the cancel button and this one are hidden.
            Destroy(HeroObj.transform.GetChild(0).gameObject);
            ConstructBt.SetActive(true);
            ConstructCancelBt.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    public void ConstructCancel()
    {
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(_GeneralScr.Sounds[25], 1f, true);
        }
        // Cancel only removes the preview; nothing is built, sent or taken from stock.
        Destroy(HeroObj.transform.GetChild(0).gameObject);
        ConstructBt.SetActive(true);
        ConstructOkBt.SetActive(false);
        gameObject.SetActive(false);
    }



    public void OpenShopWindow()
    {
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(_GeneralScr.Sounds[25], 1f, true);
        }
        // isEnable keeps the state from before the toggle. ConstructCreateButtons reads it
        // afterwards, so it must run after this method to rebuild only when the window is being
        // opened.
        isEnable = ShopWindow.activeSelf;
        Windows = GameObject.FindGameObjectsWithTag("Windows");
        for (int i = 0; i < Windows.Length; i++)
        {
            Windows[i].SetActive(false);
        }
        ShopWindow.SetActive(!isEnable);
    }

    public void ConstructCreateButtons()
    {
        if (!isEnable)
        {
            // Keeps child 0 of the content and destroys the rest. Unity defers Destroy to the end
            // of the frame, so childCount stays fixed while this loop runs.
            if (ShopWindow.transform.GetChild(0).GetChild(0).childCount > 1)
            {
                for (int i = 0; i < ShopWindow.transform.GetChild(0).GetChild(0).childCount - 1; i++)
                {
                    Destroy(ShopWindow.transform.GetChild(0).GetChild(0).GetChild(i + 1).gameObject);
                }
            }
            NumItems = 0;
            // Checks only the first three construct types. Each type in stock gets a button 200
            // units right of the one before, so three buttons sit at x -327, -127 and 73.
            for (int i = 0; i < 3; i++)
            {
                if (GeneralObj.GetComponent<GeneralScr>().BuyArray2[i] > 0)
                {
                    GameObject obj = UniScrs.CreateObject(ConstructButtons[0]);
                    obj.GetComponent<ConstrBtScr>().BuyIndex = i;
                    obj.transform.GetChild(0).GetComponent<Image>().sprite = HeroObj.GetComponent<HeroScr>().ItemsToCreate[i].GetComponent<SpriteRenderer>().sprite;
                    obj.transform.SetParent(ShopWindow.transform.GetChild(0).GetChild(0));
                    obj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                    obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-327 + 200 * NumItems, -107, 0);
                    obj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    NumItems++;
                }
            }
        }
    }

    int NumItems;
    /// <summary>
    /// Turns a world position into an offset from CenterXY for sending; GetCenterPosition adds
    /// CenterXY back.
    /// </summary>
    Vector3 SetCenterPosition(Vector3 pos)
    {
        return (pos - new Vector3(CenterXY.x, CenterXY.y));
    }
    Vector3 GetCenterPosition(ushort _x, ushort _y)
    {
        return new Vector3(_x, _y) + new Vector3(CenterXY.x, CenterXY.y);
    }
}
