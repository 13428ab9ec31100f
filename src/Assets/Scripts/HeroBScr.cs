/*
 * Each frame eases the hero toward target, jumping straight there when 50 or more units away, and
 * switches its Spine animation among Die, Stand and Walk from isDie, isShooting and whether it
 * moved.
 */
using UnityEngine;

//The other player's hero, moved by the messages
public class HeroBScr : MonoBehaviour
{
	public float MaxHp = 100;
	public float Hp = 100;
	public Vector3 target;
	public bool IsRight = true;
	public bool isDie;
	public bool isShooting;
	public bool[] Spells = new bool[2];
	public byte[] GetWeaponsLevelsArray = new byte[20];
	bool wasDie;

	void Start()
	{
		target = transform.position;
	}

	void Update()
	{
		Vector3 prevPos = transform.position;
		// SqrtDistance2 gives a squared distance, so 2500 is 50 units; a factor of deltaTime*15
		// closes about a quarter of the gap per frame at 60 fps.
		if (UniScrs.SqrtDistance2(transform.position, target) < 2500)
		{
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 15);
		}
		else
		{
			transform.position = target;
		}

		// Die is set only when isDie flips, so it is not restarted each frame, and it plays
		// without looping.
		if (isDie != wasDie)
		{
			wasDie = isDie;
			UniScrs.SetAnim(gameObject, isDie ? "Die" : "Stand", !isDie, 1);
		}
		if (isDie)
		{
			return;
		}

		if (isShooting && UniScrs.isAnimComplete(gameObject))
		{
			isShooting = false;
			UniScrs.SetAnim(gameObject, "Stand", true, 1);
		}
		if (UniScrs.SqrtDistance2(prevPos, transform.position) > 0.01f)
		{
			if (UniScrs.GetAnimName(gameObject) == "Stand")
			{
				UniScrs.SetAnim(gameObject, "Walk", true, 1);
			}
		}
		else if (UniScrs.GetAnimName(gameObject) == "Walk")
		{
			UniScrs.SetAnim(gameObject, "Stand", true, 1);
		}
	}
}
