/*
 * Drives one enemy unit. Start adds random spread to its speed and reach, registers it with shared
 * scene objects, and schedules repeating cry, spell and stuck checks. Each UpdateMe call picks the
 * nearest living hero and steers toward it through MovingAvoidObject, or pushes away from a
 * crowding zombie. In range it switches to the attack animation, and it handles death once Hp
 * reaches zero. Damage to heroes and items is applied only when the Spine "Attack" event fires.
 * BulletHit briefly stuns and tints the unit, and OnDestroy counts the kill and spawns any death
 * objects.
 */
using UnityEngine;
using Spine;

public class ZombieScr : OverridableMonoBehaviour
{
	public byte TypeZombie = 1;
	public float WalkSpeed = 2;
	public float AttackDistance = 50;
	public float ZombiesDistance = 10;
	public float MaxHp = 6;
	public float Dmg = 1;
	public float DmgPower = 200;
	public string IdleAnim , WalkAnim,  AttackAnim, ShootAnim, SpellAnim;
	public float Hp ;
	private bool CanMove = true;
	public bool isBig = false;
	public bool isHaveScines = false;
	public string[] RandomScins;
	public int ScinIndex;
	public Vector3 VVV;
	private Transform target;
	public GameObject ZombieDie;
	public GameObject Blood;
	private Vector3 Point;
	private GameObject[] Zombies;
	/// <summary>
	/// Counts UpdateMe calls; the crowding scan runs when this reaches 10, then it resets to 0.
	/// </summary>
	private int Timer;
	private int MaxStopTime = 15;
	private GeneralScr GeneralScr;
	private GameObject[] Heroes;
	private MaterialPropertyBlock mpb ;
	public bool isMig = false;
	/// <summary>
	/// Updates left with MovingAvoidObject switched off after a bullet hit; set to MaxStopTime and
	/// counted down in UpdateMe.
	/// </summary>
	private int StopTime = 0;
	public float DeltaYCenter = 0;
	private Vector3 DeltaXYCenter;
	private Vector3 PrevPos;
	public int Cost = 1;
	private MovingAvoidObject _MovingAvoidObject;
	private Transform Me;
	EventData eventData;

	/// <summary>
	/// Squared forms, computed in Start after the random spread, for comparison with the
	/// squared-distance results.
	/// </summary>
	private float  SqrZombiesDistance;
	private float SqrAttackDistance;

	public GameObject BloodObj;
	public Sprite[] BloodSprs;
	public Transform BloodFloor;
	public Sprite[] BloodOnFloor;
	public GameObject MoneyObj;
	public GameManagerScr GmManagerScr;

	public GameObject[] DopObjs;
	/// <summary>
	/// SpellDo starts no more spells once SpellCount, raised per spawned spell object, reaches this
	/// limit.
	/// </summary>
	private int MaxSpellCount = 3;
	private int SpellCount = 0;
	private AudioClip CryClip;

	private float MinDistance;
	private GameObject ObjFinded;

	void Start()
	{
		GmManagerScr = GameObject.Find ("GameManager").GetComponent<GameManagerScr> ();
		// Adding 0 to 9 spreads the 10-call crowding scan of different zombies across different
		// calls.
		Timer = Timer + Random.Range (0, 10);
		BloodFloor = GameObject.Find ("BloodFloor").transform;
		Me = transform;

		Heroes = GameObject.FindGameObjectsWithTag ("Heroes");
		_MovingAvoidObject = GetComponent<MovingAvoidObject>();

       
		GameObject.Find ("SpineOptimizerObj").GetComponent<SpineOptimize> ().AddSpineObject (gameObject);
		// Speed gains 0 to 1 and reach 0 to 10; e.g. AttackDistance 50 raised to 54 gives
		// MinDistance and SqrAttackDistance 2916.
		WalkSpeed += Random.Range(0f,1f);
		_MovingAvoidObject.moveSpeed = WalkSpeed;
		AttackDistance += Random.Range(0f,10f);
		_MovingAvoidObject.MinDistance = AttackDistance * AttackDistance;
		target = GameObject.Find ("Hero1Obj").transform;
		GeneralScr = GameObject.Find ("GeneralObj").GetComponent<GeneralScr> ();
		Hp = MaxHp;
		mpb = new MaterialPropertyBlock ();
		if (isHaveScines == true) {
			ScinIndex = UniScrs.RandomStringIndex (RandomScins);
			UniScrs.SetSkin (gameObject, RandomScins [ScinIndex]);
		}
		DeltaXYCenter = new Vector3 (0, DeltaYCenter);
		_MovingAvoidObject.DeltaXYCenter = DeltaXYCenter;
		PrevPos = Me.position;
		// Stuck check runs every 5 seconds, starting 5 seconds in.
		InvokeRepeating ("CheckPos", 5, 5);

		eventData = GetComponent<Spine.Unity.SkeletonAnimation> ().Skeleton.Data.FindEvent ("Attack");
		// Damage is dealt from this Spine event callback, so hits land on the animation's Attack
		// event rather than on every update.
		GetComponent<Spine.Unity.SkeletonAnimation> ().AnimationState.Event += HandleAnimationStateEvent;

		SqrZombiesDistance = ZombiesDistance * ZombiesDistance;
		SqrAttackDistance = AttackDistance * AttackDistance;

		// Both methods reschedule themselves, so each call here starts a repeating chain with
		// random gaps.
		Invoke ("ZombieCry", Random.Range(5f,30f));
		Invoke ("SpellDo", Random.Range(5f,10f));

       
    }

    private void SpellDo()
    {
        // Rescheduled first, so the chain continues even when this unit does not cast.
        Invoke("SpellDo", Random.Range(5f, 15f));
        if (TypeZombie == 14)
        {
            if(SpellCount< MaxSpellCount)
            {
                // Casting starts only from the walk animation; the spell object is spawned later
                // by the Attack event while SpellAnim plays.
                if (UniScrs.GetAnimName(gameObject) == WalkAnim)
                {
                    UniScrs.SetAnim(gameObject, SpellAnim, false, 1f);
                      
                }
            }
          
        }
    }

    private void ZombieCry()
      {
		Invoke ("ZombieCry", Random.Range(5f,30f));
		if(GeneralScr.isSound)
		{
			// Integer Random.Range excludes its upper bound, so one of Sounds[14] to Sounds[17] is
			// picked.
			CryClip = GeneralScr.Sounds[Random.Range(14,18)];
			if(!EazyTools.SoundManager.SoundManager.isSoundPlaying(CryClip))
			EazyTools.SoundManager.SoundManager.PlaySound(CryClip);
		}
	  }

	void OnDestroy()
	  {
		// Kills and death spawns are counted only while the match is neither won, lost nor paused.
		if(!GmManagerScr.isWin && !GmManagerScr.isDef &&!GeneralScr.isPaused)
		{
			GmManagerScr.KilledZombies++;
			if(TypeZombie == 8 || TypeZombie == 18)
			{
				UniScrs.CreateObject(DopObjs[0], Me.position , 0 , false);
			}
			if (TypeZombie == 15)
			{
				UniScrs.CreateObject(DopObjs[0], Me.position + new Vector3(0,50,0), 0, false);
			}
			if (GeneralScr.isSound)
			{
				EazyTools.SoundManager.SoundManager.PlaySound(GeneralScr.Sounds[Random.Range(10, 14)]);
			}
		}
	  }

	void HandleAnimationStateEvent (TrackEntry trackEntry, Spine.Event e) {

		if (e.Data == eventData) 
		{
			if (GeneralScr.isMultiplayer || !GeneralScr.isPaused) {
				// Starting bound for the nearest search; targets at or beyond this squared measure
				// are ignored.
				MinDistance = 100000;
				ObjFinded = null;
				// Types 8 and 18 set their own Hp to 0 when attacking, so UpdateMe destroys them
				// on its next call.
				if (TypeZombie == 8 || TypeZombie==18) {
					Hp = 0;
				}
				for(int i = 0; i < Heroes.Length;i++)
				{
					if((Heroes[i].GetComponent<HeroScr>() != null && !Heroes[i].GetComponent<HeroScr>().isDie)
						|| (Heroes[i].GetComponent<HeroBScr>() != null && !Heroes[i].GetComponent<HeroBScr>().isDie))
					{
						if(MinDistance> UniScrs.SqrtDistance2(Me.position,Heroes[i].transform.position))
						{
							MinDistance = UniScrs.SqrtDistance2(Me.position, Heroes[i].transform.position);
							ObjFinded = Heroes[i];
						}
					}
				}
				// Items compete with heroes against the same MinDistance, so the nearest of either
				// kind is struck.
				for(int i = 0; i < GeneralScr.FindedItems.Length;i++)
				{
					if(MinDistance> UniScrs.SqrtDistance2(Me.position, GeneralScr.FindedItems[i].transform.position))
					{
						MinDistance = UniScrs.SqrtDistance2(Me.position, GeneralScr.FindedItems[i].transform.position);
						ObjFinded = GeneralScr.FindedItems[i];

					}
				}

				if (ObjFinded != null) 
				{
					if(ObjFinded.tag == "Heroes" && ObjFinded.GetComponent<HeroScr>() != null)
					{
						// Heroes are hit only within 2.5 times the squared attack distance, about
						// 1.58 times AttackDistance; items below are struck at any distance.
						if(UniScrs.SqrtDistance2(Me.position, ObjFinded.transform.position)< AttackDistance * AttackDistance*2.5f)
						{
							ObjFinded.GetComponent<HeroScr>().DmgPowerGet += ((ObjFinded.transform.position - Me.position).normalized * DmgPower );
							ObjFinded.GetComponent<HeroScr>().ZombieHit();
							// Damage is scaled by the set SpellsArray entries and truncated to
							// int; e.g. Dmg 5 with entries 8, 13 and 19 set gives 5*0.8*0.9*0.9 =
							// 3.24, so 3.
							ObjFinded.GetComponent<HeroScr>().Hp = ObjFinded.GetComponent<HeroScr>().Hp - (int)(Dmg 
								* (GeneralScr.SpellsArray[8] == 1? 0.8f : 1)
								* (GeneralScr.SpellsArray[13] == 1 ? 0.9f : 1)
								* (GeneralScr.SpellsArray[19] == 1 ? 0.9f : 1));
							if (GeneralScr.isSound)
							    EazyTools.SoundManager.SoundManager.PlaySound(GeneralScr.Sounds[Random.Range(22, 24)]);
						}
					}
					if(ObjFinded.tag == "Items")
					{
						ObjFinded.GetComponent<ItemScr>().ZombieHit();
						ObjFinded.GetComponent<ItemScr>().Hp -= Dmg;
						// Type 24 takes Dmg plus 2*Dmg, three times the base damage, from items.
						if(TypeZombie == 24)
						{
                            ObjFinded.GetComponent<ItemScr>().Hp -= Dmg * 2;
						}
						if (GeneralScr.isSound)
						    EazyTools.SoundManager.SoundManager.PlaySound(GeneralScr.Sounds[Random.Range(22, 24)]);
					}
				}
			}
		}
		// Runs on every Attack event, but only during SpellAnim does it spawn DopObjs[0] 150 units
		// to the facing side and count the cast.
		if (e.Data.Name == "Attack") 
		{
			if (UniScrs.GetAnimName (gameObject) == SpellAnim) {
				if (GeneralScr.isMultiplayer || !GeneralScr.isPaused) {
					SpellCount++;
					UniScrs.CreateObject (DopObjs [0], transform.position + new Vector3 (150 * (UniScrs.GetAnimFlipX (gameObject) ? 1 : -1), 0), 0, UniScrs.GetAnimFlipX (gameObject));				
				}
			}
		}
	}

	void CheckPos()
	{
		if (target != null) {
			// A unit with a target that moved less than 10 on this distance measure over 5 seconds
			// is nudged by a random offset.
			if (UniScrs.SqrtDistance2 (Me.position, PrevPos) < 10) {
				Me.position = Me.position + UniScrs.RandomVector3 (10);
			}
		}
		PrevPos = Me.position;
	}

	/// <summary>
	/// Returns the nearest hero whose HeroScr or HeroBScr is not dead, or null when none is alive;
	/// dead heroes are skipped even if closer.
	/// </summary>
	private Transform GetTarget()
	{
		Transform theTarget = null;

		float Mindist = 100000000000f;
		float dist;
		for(int i = 0;i < Heroes.Length;i++)
		{
			dist = UniScrs.SqrtDistance2(Heroes[i].transform.position, gameObject.transform.position);
			if((Heroes[i].GetComponent<HeroScr>() != null && !Heroes[i].GetComponent<HeroScr>().isDie)
				|| (Heroes[i].GetComponent<HeroBScr>() != null && !Heroes[i].GetComponent<HeroBScr>().isDie))
			{
				if(dist < Mindist)
				{
					theTarget = Heroes[i].transform;
					Mindist = dist;
				}
			}
		}
		return theTarget;
	}

	public override void UpdateMe() {

		if(Me != null)
		{
			Timer++;
			// The target is picked again on every call, so a unit moves on to another hero when
			// the nearest one dies.
			target = GetTarget();
			_MovingAvoidObject.target = target;
			if ((target != null) && (GeneralScr.isMultiplayer || !GeneralScr.isPaused))
			{
					if (UniScrs.SqrtDistance2 (Me.position, target.position + DeltaXYCenter) > SqrAttackDistance) {
						if (Timer >= 10) {
							CanMove = true;
							// Takes the first other zombie within ZombiesDistance and sets Point
							// 50 units directly away from it; CanMove keeps its value until the
							// next scan.
							for (int i = 0; i < GeneralScr.FindedZombies.Length; i++) {
								if (GeneralScr.FindedZombies [i] != null
									&& GeneralScr.FindedZombies [i].position != Me.position
								    && UniScrs.SqrtDistance2 (Me.position, GeneralScr.FindedZombies [i].position) < SqrZombiesDistance) {
									Point = (GeneralScr.FindedZombies [i].position - Me.position).normalized * -50;
									CanMove = false;
									break;
								}
							}
							Timer = 0;
						}


						// When free, MovingAvoidObject steers unless StopTime is running; when
						// crowded, the unit moves itself away at WalkSpeed*deltaTime*30.
						if (CanMove) {
							if (StopTime == 0)
								_MovingAvoidObject.ToggleOn = true;
							else
								_MovingAvoidObject.ToggleOn = (false);
						} else {
							_MovingAvoidObject.ToggleOn = (false);
							Me.position = Vector2.MoveTowards (Me.position, Me.position + Point, WalkSpeed * Time.deltaTime * 30);
						}
						if (StopTime > 0)
							StopTime--;
						// Keeps x within -1140 to 3100 and y within the map's range; z becomes 0.
						Me.position = new Vector3 (Mathf.Clamp (Me.position.x, -1140, 3100), Mathf.Clamp (Me.position.y, GeneralScr.MapYMin, GeneralScr.MapYMax));
						if (UniScrs.GetAnimName (gameObject) == IdleAnim) {
							UniScrs.SetAnim (gameObject, WalkAnim, true, 1);
						}	
					} else if (UniScrs.GetAnimName(gameObject)!= AttackAnim) {
						// The check on the current animation stops the attack from restarting, and
						// its sound from replaying, on every call.
						UniScrs.SetAnim (gameObject, AttackAnim, false, 1);
						if(GeneralScr.isSound)
						{
							EazyTools.SoundManager.SoundManager.PlaySound(GeneralScr.Sounds[24]);
						}
					}
					// FlipX is true when the target is to the right of the unit or level with it.
					UniScrs.SetAnimFlipX(gameObject, target.position.x < Me.position.x ? false : true);
			}
			else{
				if (UniScrs.GetAnimName(gameObject)!= IdleAnim)
					UniScrs.SetAnim(gameObject, IdleAnim, true, 1);	
			}

			// Any finished non-looping animation, such as attack, hit or spell, falls back to
			// idle.
			if (UniScrs.isAnimComplete(gameObject)) {
				UniScrs.SetAnim (gameObject, IdleAnim, true, 1);					
			}	


			if (Hp <= 0) {
				// The corpse copies the unit's facing and skin.
				GameObject Death = Instantiate (ZombieDie, Me.position, new Quaternion ());
				UniScrs.SetAnimFlipX(Death,UniScrs.GetAnimFlipX(gameObject));
				if (isHaveScines == true)
					UniScrs.SetSkin (Death, RandomScins [ScinIndex]);

                UniScrs.CreateObject(MoneyObj,base.transform.position + new Vector3(0,100,0),0,false);
                // Cost is added to both money totals.
                GeneralScr.Money += Cost;
				GeneralScr.Money2 += Cost;
				Destroy(gameObject);

			}
		}
	}


	/// <summary>
	/// Tints the unit red and, unless isBig, plays the hit animation and keeps steering off for
	/// MaxStopTime updates; ReturnColor restores the tint 0.3 seconds later.
	/// </summary>
	public void BulletHit() {		
		UniScrs.SetAnimColor (gameObject, 1f, 0.2f, 0.2f, 1);
		isMig = true;
		if (!isBig) {
			UniScrs.SetAnim (gameObject, ShootAnim, false, 1);
			StopTime = MaxStopTime;
		}
		Invoke ("ReturnColor", 0.3f);
	}
	private void ReturnColor() {
		isMig = false;
		UniScrs.SetAnimColor (gameObject, 1, 1, 1, 1);
	}

}
