using System.Collections.Generic;
using UnityEngine;

//Sets the drawing order of the spine objects from their y, as SetOrder does for sprites
public class SpineOptimize : MonoBehaviour
{
	List<GameObject> SpineObjects = new List<GameObject>();

	public void AddSpineObject(GameObject obj)
	{
		SpineObjects.Add(obj);
	}

	void Update()
	{
		SpineObjects.RemoveAll(obj => obj == null);
		for (int i = 0; i < SpineObjects.Count; i++)
		{
			UniScrs.SetAnimOrder(SpineObjects[i], -(int)SpineObjects[i].transform.position.y);
		}
	}
}
