/*
 * Keeps the camera on the hero's x and adds a decaying random shake: each frame the old offset is
 * removed, a new one is drawn, and the power shrinks by 0.7 until below 0.1.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	GameObject HeroObj;
	float ShakePower;
	Vector3 ShakeDelta;

	void LateUpdate()
	{
		if (HeroObj == null)
		{
			HeroObj = GameObject.Find("Hero1Obj");
		}
		transform.position -= ShakeDelta;
		if (HeroObj != null)
		{
			transform.position = new Vector3(HeroObj.transform.position.x, transform.position.y, transform.position.z);
		}
		ShakeDelta = UniScrs.RandomVector3(ShakePower);
		ShakePower *= 0.7f;
		if (ShakePower < 0.1f)
		{
			ShakePower = 0;
		}
		transform.position += ShakeDelta;
	}

	public void Shake(float power)
	{
		ShakePower = Mathf.Max(ShakePower, power);
	}
}
