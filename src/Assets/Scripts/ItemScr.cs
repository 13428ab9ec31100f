/*
 * A hittable item: ZombieHit tints it red and Invoke restores white 0.3 s later, and it destroys
 * itself once Hp is 0 or below.
 */
using UnityEngine;

public class ItemScr : MonoBehaviour
{
	public float Hp = 10;
	public byte TypeItem = 1;

	void Update()
	{
		if (Hp <= 0)
		{
			Destroy(gameObject);
		}
	}

	public void ZombieHit()
	{
		GetComponent<SpriteRenderer>().color = new Color(1, 0.2f, 0.2f, 1);
		Invoke("ReturnColor", 0.3f);
	}

	void ReturnColor()
	{
		GetComponent<SpriteRenderer>().color = Color.white;
	}
}
