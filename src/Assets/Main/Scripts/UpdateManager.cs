using UnityEngine;
using System.Reflection;


//This script allows override scripts to benefit from the highly efficient Monobehaviour API
//Instead of every script using the MonoBehaviour Update(), FixedUpdate() and LateUpdate() to run their processes,
//Inherited scripts will be added to this Manager script's own Update() processing script, and should provide
//significant improvements in performance in situations where dozens, hundreds or a thousand or more objects need this.
//This is also useful for using prefab pooling, but keeping a single manager script as the only one that runs the Update commands.
public class UpdateManager : MonoBehaviour {

	/// <summary>
	/// Each array holds only behaviours that override the matching method. The count fields must
	/// stay equal to the array lengths.
	/// </summary>
	private OverridableMonoBehaviour[] regularArray = new OverridableMonoBehaviour[0];
	private OverridableMonoBehaviour[] fixedArray = new OverridableMonoBehaviour[0];
	private OverridableMonoBehaviour[] lateArray = new OverridableMonoBehaviour[0];

    //Manager instance used for accessing this script from other scripts
	private static UpdateManager instance;

	//Keeps track of the length of the array without having to keep checking it
	private int regularUpdateArrayCount;
	private int fixedUpdateArrayCount;
	private int lateUpdateArrayCount;

	//This script needs to run before all other scripts so it has the chance to initialize and populate the triggered mono behaviours
	//It is initialized on awake, are added on awake of the other scripts, and destroyed on destroy
	public UpdateManager()
	{
		// Set in the constructor. With more than one UpdateManager, the last one constructed
		// receives every item.
		instance = this;	
	}

	//used to manually add triggered mono behaviour from other scripts to this manager
	//this script is automatically added to the manager on awake
	public static void AddItem(OverridableMonoBehaviour behaviour) {
		// Throws if no UpdateManager has been constructed yet.
		instance.AddItemToArray(behaviour);
	}

    //removes a specific item from the manager, immediately stopping the processing of it
	public static void RemoveSpecificItem(OverridableMonoBehaviour behaviour) {
		// Has no effect on arrays that do not contain the behaviour.
		instance.RemoveSpecificItemFromArray(behaviour);
	}

    //removes a specific item from the manager, and then destroy it. Useful in situations where you don't want the object monobehaviour's update to run for the time being
	public static void RemoveSpecificItemAndDestroyIt(OverridableMonoBehaviour behaviour) {
		instance.RemoveSpecificItemFromArray(behaviour);
		// Destroy is deferred, but removal is immediate, so UpdateMe is not called again.
		Destroy(behaviour.gameObject);
	}


	//adds an overridable object to the arrays (calls the methods from the other scripts manually)
	//This is so that this script can store an array of all triggered monobehaviours
	private void AddItemToArray(OverridableMonoBehaviour behaviour) {
		//Checks if the scripts uses and extends the base UpdateMe class
        if (behaviour.GetType().GetMethod("UpdateMe").DeclaringType != typeof(OverridableMonoBehaviour))
        {
            //Add the item to the array
            this.regularArray = ExtendAndAddItemToArray(this.regularArray, behaviour);
            //Add one to the length of the array
            this.regularUpdateArrayCount++;
        }
        //repeat this barebones process for the fixed and late updates
        if (behaviour.GetType().GetMethod("FixedUpdateMe").DeclaringType != typeof(OverridableMonoBehaviour))
        {
            // GetMethod returns the most derived override, so a behaviour is listed only for the
            // phases it overrides.
            this.fixedArray = ExtendAndAddItemToArray(this.fixedArray, behaviour);
            this.fixedUpdateArrayCount++;
        }
		if (behaviour.GetType().GetMethod("LateUpdateMe").DeclaringType != typeof(OverridableMonoBehaviour))
		{
			this.lateArray = ExtendAndAddItemToArray(this.lateArray, behaviour);
			this.lateUpdateArrayCount++;
		}

	}


    //general method that extends and adds the object to an array, then returns the array summarily
	public OverridableMonoBehaviour[] ExtendAndAddItemToArray(OverridableMonoBehaviour[] original, OverridableMonoBehaviour itemToAdd)
	{
		// Copies into a new array on every add, so n adds cost O(n²) in total.
		int originalLength = original.Length;
		OverridableMonoBehaviour[] newArray = new OverridableMonoBehaviour[originalLength + 1];
		for (int i = 0, arrayLength = originalLength; i < arrayLength; i++)
		{
			newArray[i] = original[i];
		}
		newArray[newArray.Length - 1] = itemToAdd;
		return newArray;
	}

    //removes the specifc item from all arrays we have so far
	private void RemoveSpecificItemFromArray(OverridableMonoBehaviour behaviour) {
		if (this.CheckIfArrayContainsItem(this.regularArray, behaviour)) {
			this.regularArray = ShrinkAndRemoveItemToArray (this.regularArray, behaviour);
			this.regularUpdateArrayCount--;
		}
		if (this.CheckIfArrayContainsItem(this.fixedArray, behaviour))
        {
            this.fixedArray = ShrinkAndRemoveItemToArray(this.fixedArray, behaviour);
            this.fixedUpdateArrayCount--;
        }
		if (this.CheckIfArrayContainsItem(this.lateArray, behaviour))
		{
			this.lateArray = ShrinkAndRemoveItemToArray(this.lateArray, behaviour);
			this.lateUpdateArrayCount--;
		}
	}

    //Checks if there is a specific item in the array
	public bool CheckIfArrayContainsItem (OverridableMonoBehaviour[] arrayToCheck, OverridableMonoBehaviour objectToCheckFor)
	{
		for (int i = 0, arrayLength = arrayToCheck.Length; i < arrayLength; i++) {
			if (objectToCheckFor == arrayToCheck [i]) {
				return true;
			}
		}
		return false;
	}

    //shrinks the array and removes the specific object
	public OverridableMonoBehaviour[] ShrinkAndRemoveItemToArray(OverridableMonoBehaviour[] original, OverridableMonoBehaviour itemToRemove) {
		int originalLength = original.Length;
		// Callers check presence first. With an absent item, the guard drops the last element
		// instead, e.g. [A,B] becomes [A].
		OverridableMonoBehaviour[] newArray = new OverridableMonoBehaviour[originalLength - 1];
		int newIndex = 0;
		for (int i = 0, arrayLength = originalLength; i < arrayLength; i++)
		{
			if (original[i] != itemToRemove && newIndex < newArray.Length) {
                newArray[newIndex] = original[i];
                newIndex++;
            }
		}
		return newArray;
	}
    //calls update for each item in the array, substituting itemarray.Update()
	void Update () {
		if (regularUpdateArrayCount == 0) {
            //nothing to run
			return;
		}
		// Destroyed behaviours compare equal to null under Unity's ==, so they are skipped but
		// stay in the array until removed.
		for (int i = 0; i < regularUpdateArrayCount; i++)
		{
			if (regularArray[i] == null)
				continue;
			// If UpdateMe adds or removes items, regularArray and the count change mid-loop, and
			// the next index reads the new array.
			regularArray[i].UpdateMe ();
		}
	}
    //calls FixedUpdate for each item in the array, substituting itemarray.FixedUpdate()
	void FixedUpdate() {
		if (fixedUpdateArrayCount == 0)
		{
			return;
		}
		for (int i = 0; i < fixedUpdateArrayCount; i++)
		{
			if (fixedArray[i] == null)
				continue;
			fixedArray[i].FixedUpdateMe();
		}
	}
    //calls LateUpdate for each item in the array, substituting itemarray.LateUpdate()
	void LateUpdate() {
		if (lateUpdateArrayCount == 0) {
			return;
		}
		for (int i = 0; i < lateUpdateArrayCount; i++)
		{
			if (lateArray[i] == null)
				continue;
			lateArray[i].LateUpdateMe();
		}
	}
}
