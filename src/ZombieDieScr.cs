/*
 * Plays the corpse's DieAnim once, flashes it red for 0.3 s and registers it with SpineOptimize;
 * it is destroyed after 5 s, or with IsNoWaitDie as soon as the animation completes.
 */
using UnityEngine;

public class ZombieDieScr : MonoBehaviour {
	MaterialPropertyBlock mpb;
	public string DieAnim = "Die";
	public bool IsNoWaitDie;
	void Start() {
		UniScrs.SetAnim(gameObject,DieAnim,false,1f);
		if(!IsNoWaitDie)Invoke("Destroy",5f);
		GameObject.Find("SpineOptimizerObj").GetComponent<SpineOptimize>().AddSpineObject(gameObject);
		UniScrs.SetAnimColor(gameObject,1f,0.2f,0.2f,1f);
        Invoke("ReturnColor",0.3f);
	}

	void Update () {
        if(IsNoWaitDie && UniScrs.isAnimComplete(gameObject)){
            Invoke("Destroy",0f);
        }
	}
	void ReturnColor(){
		UniScrs.SetAnimColor(gameObject,1f,1f,1f,1f);
	}
	void Destroy(){
		Destroy(gameObject);
	}
}
