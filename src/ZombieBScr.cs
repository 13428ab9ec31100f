/*
 * A Spine-animated zombie placed through its target field: UpdateMe snaps or eases the body toward
 * target and switches between idle, walk and one-shot animations. Attacks resolve when the
 * skeleton fires its Attack event, which picks the nearest living hero or item and damages it.
 * _Destroy swaps the zombie for a corpse prefab chosen by TypeZombie, drops a money pickup and
 * credits Cost to Money.
 */
using Spine.Unity;
using UnityEngine;

public class ZombieBScr : OverridableMonoBehaviour {
	public float AttackDistance=50;
	public byte TypeZombie=1;
	public int ScinIndex = 0;
	public float Dmg = 1f;
	public float DmgPower = 200f;
	public int Cost=1;
	/// <summary>
	/// Until StartPos runs one second after Start, UpdateMe snaps the zombie to this point every
	/// frame, so whoever sets target positions it.
	/// </summary>
	public Vector3 target = new Vector3 (-50000,-50000);
	public string IdleAnim;
	public string WalkAnim;
	public string AttackAnim;
	public string ShootAnim;
	public string SpellAnim;
	public bool isFlipX;
	MaterialPropertyBlock mpb;
	public bool Mig = false;
	public string[] RandomScins;
	float MinDistance;
	GameObject ObjFinded;
	Spine.EventData eventData;
	GameObject[] Heroes;
	Transform Me;
	public GameObject MoneyObj;
	public GameObject Blood;
	public GameObject BloodObj;
	public Transform BloodFloor;
	public Sprite[] BloodOnFloor;
	public Sprite[] BloodSprs;
	GameObject Trup;
	public GameObject[] DopObjs;
	GeneralScr GeneralScr;
	bool isStartPos = false;
	AudioClip CryClip;
	// Use this for initialization
	void Start () {
		mpb = new MaterialPropertyBlock ();
		Me = transform;
		GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
		// Heroes are collected once here, so only heroes tagged at Start are attack candidates.
		Heroes = GameObject.FindGameObjectsWithTag("Heroes");
		// Kept to match the Attack event by reference in HandleAnimationStateEvent.
		eventData = GetComponent<SkeletonAnimation>().Skeleton.Data.FindEvent("Attack");
		GetComponent<SkeletonAnimation>().AnimationState.Event += HandleAnimationStateEvent;
		GameObject.Find("SpineOptimizerObj").GetComponent<SpineOptimize>().AddSpineObject(gameObject);
		// Starts a self-rescheduling cry loop at a random 5 to 30 s delay.
		Invoke("ZombieCry",UnityEngine.Random.Range(5f,30f));
        Invoke("StartPos",1f);
	}

	public void _Destroy(){
		// Maps TypeZombie to a corpse prefab in ZombiesB; types 1 and 16 also copy the living
		// skin, and any unlisted type falls back to index 1.
		switch(TypeZombie){
			case 1 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[1],transform.position,0f,false);
				UniScrs.SetSkin(Trup,RandomScins[ScinIndex]);
			break;
			}
			case 2 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[4],transform.position,0f,false);
			break;
			}
			case 3 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[6],transform.position,0f,false);
			break;
			}
			case 4 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[8],transform.position,0f,false);
			break;
			}
			case 5 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[10],transform.position,0f,false);
			break;
			}
			case 6 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[16],transform.position,0f,false);
			break;
			}
			case 7 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[18],transform.position,0f,false);
			break;
			}
			case 8 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[20],transform.position,0f,false);
			break;
			}
			case 9 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[22],transform.position,0f,false);
			break;
			}
			case 10 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[24],transform.position,0f,false);
			break;
			}
			case 11 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[31],transform.position,0f,false);
			break;
			}
			case 12 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[32],transform.position,0f,false);
			break;
			}
			case 13 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[33],transform.position,0f,false);
			break;
			}
			case 14 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[34],transform.position,0f,false);
			break;
			}
			case 15 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[35],transform.position,0f,false);
			break;
			}
			case 16 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[49],transform.position,0f,false);
				UniScrs.SetSkin(Trup,RandomScins[ScinIndex]);
			break;
			}
			case 17 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[50],transform.position,0f,false);
			break;
			}
			case 18 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[51],transform.position,0f,false);
			break;
			}
			case 19 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[52],transform.position,0f,false);
			break;
			}
			case 20 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[53],transform.position,0f,false);
			break;
			}
			case 21 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[54],transform.position,0f,false);
			break;
			}
			case 22 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[55],transform.position,0f,false);
			break;
			}
			case 23 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[56],transform.position,0f,false);
			break;
			}
			case 24 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[57],transform.position,0f,false);
			break;
			}
			case 25 : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[58],transform.position,0f,false);
			break;
			}
			default : {
				Trup = UniScrs.CreateObject(GeneralScr.ZombiesB[1],transform.position,0f,false);
			break;
			}
		}
		// The corpse faces the same way the zombie did.
		if(Trup!=null)UniScrs.SetAnimFlipX(Trup,UniScrs.GetAnimFlipX(gameObject));
		UniScrs.CreateObject(MoneyObj,transform.position+new Vector3(0,100,0),0f,false);
		GeneralScr.Money+=Cost;
		// Types 8 and 18 also leave DopObjs[0] behind, so those prefabs need it assigned.
		if(TypeZombie==8 || TypeZombie == 18)UniScrs.CreateObject(DopObjs[0],Me.position,0f,false);
		Destroy(gameObject);
	}
	void StartPos(){
		isStartPos = true;
	}
	public void SetMig(bool isMig){
		// Only a change repaints: true tints the skeleton red (1, 0.2, 0.2), false restores white.
		if(isMig!=Mig){
			Mig = isMig;
			if(isMig){
				UniScrs.SetAnimColor(gameObject,1f,0.2f,0.2f,1f);
			}else{
				UniScrs.SetAnimColor(gameObject,1f,1f,1f,1f);
			}
		}
	}
	void ZombieCry () {
		// Rescheduled before the sound check, so the loop keeps running while sound is off.
		Invoke("ZombieCry",UnityEngine.Random.Range(5f,30f));
		if(GeneralScr.isSound){
			// Integer Random.Range excludes its max, so this picks one of Sounds[14] to
			// Sounds[17]; a clip already playing is not stacked.
			CryClip = GeneralScr.Sounds[UnityEngine.Random.Range(14,18)];
			if(!EazyTools.SoundManager.SoundManager.isSoundPlaying(CryClip))EazyTools.SoundManager.SoundManager.PlaySound(CryClip);
		}
	}
	// Update is called once per frame
	public override void UpdateMe () {
		UniScrs.SetAnimFlipX(gameObject,isFlipX);
		// Idle while not exactly at target switches to the looping walk; a finished one-shot
		// animation falls back to idle.
		if(UniScrs.GetAnimName(gameObject) ==IdleAnim){
			if((target - transform.position).magnitude > 0f){
				UniScrs.SetAnim(gameObject,WalkAnim,true,1f);
			}
		}
		if(UniScrs.isAnimComplete(gameObject)){
			UniScrs.SetAnim(gameObject,IdleAnim,true,1f);
		}
		// Small gaps are eased by Lerp with factor deltaTime*15, about a quarter of the gap per
		// frame at 60 fps; large gaps and the first second jump straight to target.
		if(UniScrs.SqrtDistance2(transform.position,target)<2500 && isStartPos){
			transform.position = Vector3.Lerp(transform.position,target,Time.deltaTime*15);
		}else{
			transform.position = target;
		}
	}
	void HandleAnimationStateEvent (Spine.TrackEntry trackEntry, Spine.Event e) {
        // Nearest-target search: living heroes (HeroScr or HeroBScr) and every entry of
        // FindedItems compete, and anything whose SqrtDistance2 is not below 100000 is never
        // chosen.
        if (e.Data == eventData) {
        	MinDistance = 100000;
        	ObjFinded = null;
        	for(int i=0;i<Heroes.Length;i++){
        		if((Heroes[i].GetComponent<HeroScr>()!=null && !Heroes[i].GetComponent<HeroScr>().isDie)||(Heroes[i].GetComponent<HeroBScr>()!=null && !Heroes[i].GetComponent<HeroBScr>().isDie)){
        			if(MinDistance>UniScrs.SqrtDistance2(Me.position,Heroes[i].transform.position)){
        				MinDistance = UniScrs.SqrtDistance2(Me.position,Heroes[i].transform.position);
        				ObjFinded = Heroes[i];
        				
        			}
        		}
        	}
        	for(int i=0;i<GeneralScr.FindedItems.Length;i++){
        		if(MinDistance>UniScrs.SqrtDistance2(Me.position,GeneralScr.FindedItems[i].transform.position)){
    				MinDistance = UniScrs.SqrtDistance2(Me.position,GeneralScr.FindedItems[i].transform.position);
    				ObjFinded = GeneralScr.FindedItems[i];
    				
    			}
        	}
            if(ObjFinded!=null){
            	// Only a HeroScr hero with SqrtDistance2 below AttackDistance*AttackDistance*2.5
            	// (6250 for the default 50) is hit; a nearest HeroBScr hero takes the swing with
            	// no effect.
            	if(ObjFinded.tag=="Heroes" && ObjFinded.GetComponent<HeroScr>()!=null && UniScrs.SqrtDistance2(Me.position,ObjFinded.transform.position)<AttackDistance*AttackDistance*2.5f){
            		// Knockback points away from the zombie with length DmgPower.
            		ObjFinded.GetComponent<HeroScr>().DmgPowerGet += (ObjFinded.transform.position - Me.position).normalized*DmgPower;
            		ObjFinded.GetComponent<HeroScr>().ZombieHit();
            		// Owned spells 8, 13 and 19 scale damage by 0.8, 0.9 and 0.9 before
            		// truncation: Dmg 10 with all three gives (int)6.48 = 6.
            		ObjFinded.GetComponent<HeroScr>().Hp-=(int)(Dmg*(GeneralScr.SpellsArray[8]==1?0.8f:1)*(GeneralScr.SpellsArray[13]==1?0.9f:1)*(GeneralScr.SpellsArray[19]==1?0.9f:1));
            		if(GeneralScr.isSound)EazyTools.SoundManager.SoundManager.PlaySound(GeneralScr.Sounds[UnityEngine.Random.Range(22,24)]);
            	}
            	// Items are hit with no distance check once they are nearest.
            	if(ObjFinded.tag=="Items"){
            		ObjFinded.GetComponent<ItemScr>().ZombieHit();
            		if(GeneralScr.isSound)EazyTools.SoundManager.SoundManager.PlaySound(GeneralScr.Sounds[UnityEngine.Random.Range(22,24)]);
            	}
            }
             
        }
        // The same Attack event during SpellAnim also spawns DopObjs[0] 150 units away, toward +x
        // when flipped and -x otherwise; paused single-player games skip it.
        if(e.Data.Name=="Attack" && UniScrs.GetAnimName(gameObject)==SpellAnim){

            if(GeneralScr.isMultiplayer || !GeneralScr.isPaused) UniScrs.CreateObject(DopObjs[0],transform.position+new Vector3(150f*(UniScrs.GetAnimFlipX(gameObject)?1:-1),0,0),0f,UniScrs.GetAnimFlipX(gameObject));
             
        }
	}
}
