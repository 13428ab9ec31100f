/*
 * Bridges Unity and an Android Java Bluetooth plugin. One instance persists across scenes. Calls
 * go out through JavaInstance, and the plugin reports back through the public GBt_* methods with
 * string arguments. Payloads cross in Base64, and decoded incoming bytes go to the single listener
 * set through GBt_SetRecieveListener. Connecting loads the level-select scene, and disconnecting
 * returns to the main menu.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GBtScr : MonoBehaviour 
{
	public GameObject DeviceObj;
	public GameObject LogObj;

	public string uuid="054e7803-abdc-4d80-b1f6-28e9db94c4e5";
	private static string BluetoothAddress = "";
	
	/// <summary>
	/// Passed to the plugin's setContext and also used to size Buffer.
	/// </summary>
	int BufferSize = 900;

	AndroidJavaClass JavaClass;
	AndroidJavaObject JavaObject;
	AndroidJavaObject JavaInstance;
	
	/// <summary>
	/// Only one receive listener is kept; setting a new one replaces the old one.
	/// </summary>
	System.Action<byte[]> MethodToSend;
	public GameObject Content;
	public byte[] Buffer;
	public bool isServer;
	public bool isConnected;
	bool first;
	public bool isPairFailed;

	GameObject CreatedDeviceObj;
	GameObject BTScrollViewObj;

	byte[] GetMessArray;
	
	/// <summary>
	/// The count includes this object, so any instance created after the first one destroys itself.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
		if (FindObjectsOfType(GetType()).Length == 1)
		{
			first = true;
		}

		if (!first)
		{
			Destroy(gameObject);
		}
	}

	void Start () {
		Buffer = new byte[BufferSize];

		JavaClass = new AndroidJavaClass("com.example.bluetoothfinder.BluetoothMain");
		JavaObject = new AndroidJavaObject("com.example.bluetoothfinder.BluetoothMain");
		JavaInstance = JavaClass.CallStatic<AndroidJavaObject>("instance");
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

		// In the Windows editor the plugin gets no context; the other calls still go through
		// JavaInstance.
		if (Application.platform != RuntimePlatform.WindowsEditor)
		{
			// Passes the activity, this object's name and the buffer size to the plugin.
			JavaInstance.Call("setContext", jo, gameObject.name, BufferSize);
		}
	}

	public void Disconnect()
	{
		JavaInstance.Call("Disconnect");
	}
	
	public void BluetoothDisable()
	{
		JavaInstance.Call("BluetoothDisable");
	}

	/// <summary>
	/// Starts discovery and clears the previous device list. Destroy is deferred to the end of the
	/// frame, so childCount stays stable while the loop runs.
	/// </summary>
	public void GBt_Find()
	{
		JavaInstance.Call("StartFindBluetooth");

		BTScrollViewObj = GameObject.Find("BT Scroll View");
		if (BTScrollViewObj != null)
		{
			for(int i=0;i<BTScrollViewObj.transform.GetChild(0).GetChild(0).childCount;i++)
				Destroy(BTScrollViewObj.transform.GetChild(0).GetChild(0).GetChild(i).gameObject);
		}
	}	
	
	/// <summary>
	/// An invalid Base64 string throws a FormatException, and the listener is skipped when none is
	/// set.
	/// </summary>
	public void GBt_OnMessage(string mess)
	{
		GetMessArray = Convert.FromBase64String(mess);
		if (MethodToSend != null)
		{
			MethodToSend(GetMessArray);
		}
	}

	public void GBt_SendMessage (byte[] myarray) {
		JavaInstance.Call("SendMessage",Convert.ToBase64String(myarray));
	}

	public void GBt_OnConnected(string device)
	{
		JavaInstance.Call("Debug","Unity: connected");
		
		SceneManager.LoadScene("Levels_level");
		isConnected=true;
	}
	
	public void GBt_Debug(string mess)
	{
		JavaInstance.Call("Debug","Unity: " + mess);
	}

	/// <summary>
	/// Marks the pairing as failed and leaves the level-select scene. In the multiplayer lobby it
	/// instead shows child 6 of the waiting panel, if that panel exists.
	/// </summary>
	public void GBt_OnDisconnected (string device) {
		JavaInstance.Call("Debug","Unity: disconected");

		isPairFailed = true;
		
		isConnected=false;
		if (SceneManager.GetActiveScene().name == "Levels_level")
			SceneManager.LoadScene("Main_level");

		if (SceneManager.GetActiveScene().name == "Multipl_level")
		{
			if (GameObject.Find("WaitServerCreateObj(Clone)") != null)
				GameObject.Find("WaitServerCreateObj(Clone)").transform.GetChild(6)
					.gameObject.SetActive(true);
		}
	}
	
	public void GBt_CancelBT()
	{
		if (isConnected)
			JavaInstance.Call("Disconnect");
	}

	/// <summary>
	/// A device arrives as "address|name"; the two discovery start and finish markers are ignored,
	/// and nothing is added when the scroll view is absent.
	/// </summary>
	public void GBt_OnDeviceFounded(string device)
	{
		if (device != "ACTION_DISCOVERY_STARTED" && device != "ACTION_DISCOVERY_FINISHED")
		{
			string[] DeviceParse = device.Split('|');

			BTScrollViewObj = GameObject.Find("BT Scroll View");
			if (BTScrollViewObj != null)
			{
				CreatedDeviceObj = Instantiate(DeviceObj);
				CreatedDeviceObj.transform.SetParent(BTScrollViewObj.transform.GetChild(0).GetChild(0), false);
				CreatedDeviceObj.GetComponent<DeviceBt>().Name = DeviceParse[1];
				CreatedDeviceObj.GetComponent<DeviceBt>().Address = DeviceParse[0];
				CreatedDeviceObj.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = DeviceParse[1];
			}
		}
	}

	public void ConnectToDevice(string name,string address)
	{
		isPairFailed = false;
		JavaInstance.Call("pairDevice", name, address);
	}

	public void GBt_ServerCreate()
	{
		JavaInstance.Call("RequestToDiscoverable");
	}

	public void GBt_SetRecieveListener(System.Action<byte[]> myMethod)
	{
		MethodToSend = myMethod;
	}
	
	public void GBt_EnableBluetooth()
	{
		JavaInstance.Call("BluetoothEnable");
	}

	/// <summary>
	/// Blocks the main thread for one second between disconnecting and turning Bluetooth off.
	/// </summary>
	public void GBt_DisableBluetooth()
	{
		JavaInstance.Call("Disconnect");
		System.Threading.Thread.Sleep(1000);
		JavaInstance.Call("BluetoothDisable");	
	}
	
	void Update () {
	}
}
