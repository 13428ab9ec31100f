/*
 * Static helpers shared by the game scripts: creating objects in the world or under the Canvas,
 * tag searches, 2D angle and distance math, random and weighted picks, int arrays saved in
 * PlayerPrefs as comma-separated strings, byte helpers for packets, and thin wrappers over a Spine
 * SkeletonAnimation that always drive track 0. None of them keeps state; each call looks up its
 * components or objects afresh, so an object lacking the needed component gives a null reference.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public static class UniScrs
{
	//Objects
	public static GameObject CreateObject(GameObject prefab)
	{
		return Object.Instantiate(prefab);
	}

	public static GameObject CreateObject(GameObject prefab, Vector3 pos)
	{
		return CreateObject(prefab, pos, 0, false);
	}

	/// <summary>
	/// angleZ rotates about z only; flipX mirrors a Spine skeleton through ScaleX, otherwise a
	/// SpriteRenderer's flipX, and does nothing on an object with neither.
	/// </summary>
	public static GameObject CreateObject(GameObject prefab, Vector3 pos, float angleZ, bool flipX)
	{
		GameObject obj = Object.Instantiate(prefab, pos, Quaternion.Euler(0, 0, angleZ));
		if (flipX)
		{
			if (obj.GetComponent<SkeletonAnimation>() != null)
			{
				SetAnimFlipX(obj, true);
			}
			else if (obj.GetComponent<SpriteRenderer>() != null)
			{
				obj.GetComponent<SpriteRenderer>().flipX = true;
			}
		}
		return obj;
	}

	public static GameObject CreateUIObject(GameObject prefab)
	{
		// Parents under the active object named Canvas; when none is found, Find gives null and
		// reading its transform throws.
		return Object.Instantiate(prefab, GameObject.Find("Canvas").transform);
	}

	public static GameObject CreateUIObject(GameObject prefab, Vector3 pos)
	{
		return CreateUIObject(prefab, pos, 0, new Vector3());
	}

	public static GameObject CreateUIObject(GameObject prefab, Vector3 pos, float angleZ, Vector3 offset)
	{
		GameObject obj = CreateUIObject(prefab);
		// Local coordinates, so pos and offset are relative to the Canvas, not world positions.
		obj.transform.localPosition = pos + offset;
		obj.transform.localRotation = Quaternion.Euler(0, 0, angleZ);
		return obj;
	}

	public static Transform[] FindTransformsWithTag(string tag)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
		Transform[] transforms = new Transform[objs.Length];
		for (int i = 0; i < objs.Length; i++)
		{
			transforms[i] = objs[i].transform;
		}
		return transforms;
	}

	public static int CountObjectsWithTag(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).Length;
	}

	public static void DestroyObjectWithTag(string tag)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
		for (int i = 0; i < objs.Length; i++)
		{
			Object.Destroy(objs[i]);
		}
	}

	//Math
	public static float SqrtDistance2(Vector3 a, Vector3 b)
	{
		// Squared distance in x and y only, z ignored; compare it against a squared radius, e.g.
		// 2500 for 50 units.
		return (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y);
	}

	public static Vector3 AngleToVector3(float degree)
	{
		// Unit vector for an angle in degrees from +x toward +y: 90 gives about (0,1,0), z always
		// 0.
		return new Vector3(Mathf.Cos(degree * Mathf.Deg2Rad), Mathf.Sin(degree * Mathf.Deg2Rad));
	}

	public static Vector3 QuaternToVector3(Quaternion q)
	{
		return AngleToVector3(q.eulerAngles.z);
	}

	public static float FindDegree(Vector3 v)
	{
		// Inverse of AngleToVector3, in degrees from -180 to 180: (0,-1) gives -90.
		return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
	}

	public static Quaternion AngleFlipX(float degree, bool flip)
	{
		// Mirrors an angle across the y axis: 30 becomes 150, so a rightward direction points
		// left.
		return Quaternion.Euler(0, 0, flip ? 180 - degree : degree);
	}

	//Random
	public static bool RandomChance(float percent)
	{
		// percent is on a 0 to 100 scale: 25 is true about a quarter of the time and 0 is never
		// true.
		return Random.Range(0f, 100f) < percent;
	}

	public static int RandomWeightedChoose(float[] weights)
	{
		float sum = 0;
		for (int i = 0; i < weights.Length; i++)
		{
			sum += weights[i];
		}
		// Subtracts each weight from the roll until it fits: weights {1,3} with roll 2.5 pass
		// index 0 (leaving 1.5) and return 1; zero weights are never chosen.
		float choice = Random.Range(0f, sum);
		for (int i = 0; i < weights.Length; i++)
		{
			if (choice < weights[i])
			{
				return i;
			}
			choice -= weights[i];
		}
		// Reached when rounding or a roll equal to the sum matches nothing; an empty array gives
		// -1 here.
		return weights.Length - 1;
	}

	public static int RandomStringIndex(string[] array)
	{
		// Integer Random.Range excludes the maximum, so the result is a valid index; an empty
		// array gives 0.
		return Random.Range(0, array.Length);
	}

	public static Vector3 RandomVector3(float radius)
	{
		// Uniform in a square of side 2*radius, not a circle, with z 0.
		return new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius));
	}

	//PlayerPrefs
	public static void PlayerPrefsIntArrayInit(string key, int length)
	{
		// Writes a zero-filled array only when the key is absent, so saved values and their length
		// survive.
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefsIntArraySet(key, new int[length]);
		}
	}

	public static int[] PlayerPrefsIntArrayGet(string key)
	{
		// A missing key reads as "" and int.Parse("") throws a FormatException, so
		// PlayerPrefsIntArrayInit must run first.
		string[] values = PlayerPrefs.GetString(key).Split(',');
		int[] array = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			array[i] = int.Parse(values[i]);
		}
		return array;
	}

	public static void PlayerPrefsIntArraySet(string key, int[] array)
	{
		// Saved as e.g. "1,0,5", the form PlayerPrefsIntArrayGet splits back.
		PlayerPrefs.SetString(key, string.Join(",", array));
	}

	//Bluetooth packages
	public static ushort UShortIncreaseConflict(ushort value, byte conflictByte = 255)
	{
		// Steps up until neither byte equals conflictByte: with 255, 0x00FF becomes 0x0100, and
		// anything from 0xFF00 climbs to 0xFFFF and wraps to 0.
		while ((value & 0xFF) == conflictByte || (value >> 8) == conflictByte)
		{
			value++;
		}
		return value;
	}

	public static byte ConvertToByte(BitArray bits)
	{
		// Bit 0 becomes the lowest bit, so bits {true,false,true} give 5; a BitArray longer than 8
		// bits does not fit the one-byte buffer and CopyTo throws.
		byte[] bytes = new byte[1];
		bits.CopyTo(bytes, 0);
		return bytes[0];
	}

	//Spine
	static SkeletonAnimation Anim(GameObject obj)
	{
		return obj.GetComponent<SkeletonAnimation>();
	}

	public static void SetAnim(GameObject obj, string name, bool loop, float timeScale = 1)
	{
		// Replaces whatever plays on track 0 and sets the new entry's speed, 1 being normal.
		Anim(obj).AnimationState.SetAnimation(0, name, loop).TimeScale = timeScale;
	}

	public static string GetAnimName(GameObject obj)
	{
		Spine.TrackEntry entry = Anim(obj).AnimationState.GetCurrent(0);
		// Gives an empty string, not null, when track 0 is empty, so callers compare names without
		// a null check.
		return entry == null ? "" : entry.Animation.Name;
	}

	public static bool isAnimName(GameObject obj, string name)
	{
		return GetAnimName(obj) == name;
	}

	public static bool isAnimComplete(GameObject obj)
	{
		Spine.TrackEntry entry = Anim(obj).AnimationState.GetCurrent(0);
		return entry != null && entry.IsComplete;
	}

	public static void SetAnimTimeScale(GameObject obj, float timeScale)
	{
		// Changes only the entry now playing; the next SetAnim sets its own timeScale again.
		Spine.TrackEntry entry = Anim(obj).AnimationState.GetCurrent(0);
		if (entry != null)
		{
			entry.TimeScale = timeScale;
		}
	}

	public static void SetAnimFlipX(GameObject obj, bool flip)
	{
		// Mirrors by the sign of ScaleX, resetting its size to 1; GetAnimFlipX reads the sign
		// back.
		Anim(obj).Skeleton.ScaleX = flip ? -1 : 1;
	}

	public static bool GetAnimFlipX(GameObject obj)
	{
		return Anim(obj).Skeleton.ScaleX < 0;
	}

	public static void SetAnimOrder(GameObject obj, int order)
	{
		// Spine draws through a MeshRenderer, so the sorting order is set there; a higher order
		// draws on top.
		obj.GetComponent<MeshRenderer>().sortingOrder = order;
	}

	public static int GetAnimOrder(GameObject obj)
	{
		return obj.GetComponent<MeshRenderer>().sortingOrder;
	}

	public static void SetAnimColor(GameObject obj, float r, float g, float b, float a)
	{
		Spine.Skeleton skeleton = Anim(obj).Skeleton;
		skeleton.R = r;
		skeleton.G = g;
		skeleton.B = b;
		skeleton.A = a;
	}

	public static void SetSkin(GameObject obj, string name)
	{
		Anim(obj).Skeleton.SetSkin(name);
	}

	public static string GetSkin(GameObject obj)
	{
		Spine.Skin skin = Anim(obj).Skeleton.Skin;
		// Empty string when no skin is set.
		return skin == null ? "" : skin.Name;
	}

	public static void AnimAssetInit(GameObject obj, SkeletonDataAsset asset)
	{
		// Initialize(true) rebuilds the skeleton and animation state from the new asset even when
		// they already exist.
		Anim(obj).skeletonDataAsset = asset;
		Anim(obj).Initialize(true);
	}
}
