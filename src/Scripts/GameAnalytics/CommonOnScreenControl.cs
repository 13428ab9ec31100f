/*
 * An empty MonoBehaviour, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CommonOnScreenControl : MonoBehaviour
{
	
}
