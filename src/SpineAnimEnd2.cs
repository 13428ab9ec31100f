/*
 * Waits for its Spine animation to complete, then, unless this is a multiplayer client, spawns
 * ObjToCreate here with the same flip and removes itself.
 */
using UnityEngine;

public class SpineAnimEnd2 : MonoBehaviour {
	public GameObject ObjToCreate;
	public GeneralScr _GeneralScr;
	void Start(){
		_GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
	}
	// Update is called once per frame
	void Update () {
		if(UniScrs.isAnimComplete(gameObject)){
			if(!_GeneralScr.isMultiplayer || _GeneralScr.isServer) UniScrs.CreateObject(ObjToCreate,transform.position,0f,UniScrs.GetAnimFlipX(gameObject));
			Destroy(gameObject);
		}
	}
}
