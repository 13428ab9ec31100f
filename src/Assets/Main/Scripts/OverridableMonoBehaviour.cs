using UnityEngine;


//This class is used to benefit from the highly efficient Monobehaviour API
//It does not benefit you when you're not using Update on more than, say, 30 different objects.
//This optimized implementation allows you to benefit with 30 or more
public class OverridableMonoBehaviour : MonoBehaviour
{
	//Use virtual awake for inheritance
	//but don't forget to add base.Awake() to all overrides
	//Otherwise this base script will not be added to the manager
	protected virtual void Awake()
	{
		// UpdateManager must already be constructed, since AddItem dereferences its static
		// instance.
		UpdateManager.AddItem(this);
	}

	//Use this script identical with the MonoBehaviour Update
	public virtual void UpdateMe() {
	}

	//Use this script identical with the MonoBehaviour FixedUpdate
	public virtual void FixedUpdateMe() {
	}

	//Use this script identical with the MonoBehaviour LateUpdate
	public virtual void LateUpdateMe() {

	}
	
}
