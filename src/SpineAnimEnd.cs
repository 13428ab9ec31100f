using UnityEngine;

public class SpineAnimEnd : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Removes the object as soon as its current animation completes.
		if(UniScrs.isAnimComplete(gameObject)){
			Destroy(gameObject);
		}
	}
}
