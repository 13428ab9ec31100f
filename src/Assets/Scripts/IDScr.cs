/*
 * On Awake, takes an ID from GeneralScr, except for a multiplayer client, where ID keeps 0 here.
 */
using UnityEngine;

public class IDScr : MonoBehaviour
{
	public ushort ID;

	void Awake()
	{
		GeneralScr _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
		if (!_GeneralScr.isMultiplayer || _GeneralScr.isServer)
		{
			ID = _GeneralScr.GetID();
		}
	}
}
