using UnityEngine;

public class WaitToConnectScr : MonoBehaviour {
	GBtScr _GBtScr;
	GeneralScr _GeneralScr;
	// Use this for initialization
	void Start () {
		_GBtScr = GameObject.Find("GBtObj").GetComponent<GBtScr>();
		_GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame, so LoadScene is called on each frame that the connection holds while
		// this object exists.
		if(_GBtScr.isConnected){
			_GeneralScr.LoadScene("Levels_level");
		}
	}
}
