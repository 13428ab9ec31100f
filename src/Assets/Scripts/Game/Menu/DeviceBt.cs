/*
 * A listed device's button: a click asks GBtScr to connect to its Name and Address, then tells the
 * first RefreshBtScr found.
 */
using UnityEngine;

public class DeviceBt : MonoBehaviour
{
    public string Name;
    public string Address;

    public void Click()
    {
        GameObject.Find("GBtObj").GetComponent<GBtScr>().ConnectToDevice(Name, Address);
        ((RefreshBtScr)FindObjectsOfType(typeof(RefreshBtScr))[0]).DeviceClicked();
    }
}
