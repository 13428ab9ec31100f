/*
 * Moves a bullet each frame through UpdateManager's UpdateMe and resolves its first trigger
 * contact. On a non-hero collider, the server or a single-player game applies damage to the
 * ZombieScr on the collider's parent and spawns blood. A multiplayer client uses ZombieBScr and
 * only spawns the blood visuals. The bullet sprite selects special cases: BulletsSprites[5] adds
 * splash damage, an explosion and camera shake, and BulletsSprites[0] heals heroes when IsHeal is
 * set. Every bullet self-destructs after three seconds if it never hits.
 */
using UnityEngine;

public class BulletScr : OverridableMonoBehaviour
{
    public float Dmg = 1;
    public float Speed = 10, VisibleOnTime;
    public Sprite[] BulletsSprites;
    public GameObject BoomObj;
    public Vector3 MoveVector;
    public bool IsHeal;
    public bool IsOwn;
    public bool isRightSide = true;
    Transform[] Zombies;
    GameObject generalobj;
    /// <summary>
    /// The most extra zombies that the BulletsSprites[5] splash can damage. It is decremented per
    /// victim.
    /// </summary>
    public int CountDmg = 5;
    public GameObject[] DopObjs;

    void Start()
    {
        generalobj = GameObject.Find("GeneralObj");
        // The lifetime limit; it runs even if the bullet never collides.
        Invoke("_Destroy",3);
        if (VisibleOnTime > 0)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            // Keeps the bullet hidden for VisibleOnTime seconds while it is already moving.
            Invoke("EnableVisible", VisibleOnTime);
        }
        // Converts the rotation set at spawn into the travel vector used by UpdateMe.
        MoveVector = UniScrs.QuaternToVector3(transform.localRotation) * 100;
    }
    void EnableVisible()
    {
        GetComponent<SpriteRenderer>().enabled = true;
    }
    /// <summary>
    /// Lets other code re-aim the bullet after changing its rotation following Start.
    /// </summary>
    public void CalculateMoveVector()
    {
        MoveVector = UniScrs.QuaternToVector3(transform.localRotation) * 100;
    }
    void _Destroy()
    {
        Destroy(gameObject);
    }
    
    
    GameObject BloodObj;
    float ZombDist;
    /// <summary>
    /// Destroy takes effect only at the end of the frame, so this flag stops later trigger events
    /// in the same frame from hitting again.
    /// </summary>
    bool hitEnemy;
    ZombieScr Zombie;
    ZombieBScr ZombieB;

    void OnTriggerEnter2D(Collider2D other)
    {        
        if (other.gameObject.tag != "Heroes" && !hitEnemy)
        {
            // Damage is applied only in single player or on the server. Clients take the else
            // branch and show blood only.
            if (!GameObject.Find("GeneralObj").GetComponent<GeneralScr>().isMultiplayer || GameObject.Find("GeneralObj").GetComponent<GeneralScr>().isServer)
            {
                Zombie = other.transform.parent.gameObject.GetComponent<ZombieScr>();
                Zombie.Invoke("BulletHit", 0);
                Zombie.Hp -= Dmg;

                // Blood spawns at the zombie's x and the bullet's y. Its sorting order is one
                // above the zombie's animation, so it draws in front.
                BloodObj = UniScrs.CreateObject(Zombie.Blood, new Vector3(other.transform.parent.gameObject.transform.position.x, transform.position.y), 0, false);
                BloodObj.GetComponent<SpriteRenderer>().sortingOrder = UniScrs.GetAnimOrder(other.transform.parent.gameObject) + 1;

                BloodObj = UniScrs.CreateObject(Zombie.BloodObj, new Vector3(other.transform.parent.gameObject.transform.position.x, transform.position.y), 0, false);
                BloodObj.GetComponent<PoletScr>()._sprite = Zombie.BloodOnFloor[Random.Range(0, Zombie.BloodOnFloor.Length)];
                BloodObj.GetComponent<PoletScr>().FloorY = other.transform.parent.position.y;
                BloodObj.GetComponent<SpriteRenderer>().sortingOrder = UniScrs.GetAnimOrder(other.transform.parent.gameObject) + 1;
                // Side is +1 when the zombie is right of the bullet and -1 otherwise. It tells
                // PoletScr which way the floor blood goes.
                BloodObj.GetComponent<PoletScr>().Side = other.transform.parent.position.x > transform.position.x ? 1 : -1;
                BloodObj.GetComponent<PoletScr>().BloodFloor = Zombie.BloodFloor;
                BloodObj.GetComponent<SpriteRenderer>().sprite = Zombie.BloodSprs[UnityEngine.Random.Range(0, Zombie.BloodSprs.Length)];
                if (GetComponent<SpriteRenderer>().sprite == BulletsSprites[5])
                {
                    Zombies = GameObject.Find("GeneralObj").GetComponent<GeneralScr>().FindedZombies;
                    for (int i = 0; i < Zombies.Length; i++)
                    {
                        if (Zombies[i] != null)
                        {
                            ZombDist = UniScrs.SqrtDistance2(Zombies[i].position, transform.position);
                            // Splash damage skips the zombie that was hit directly. It deals Dmg/2
                            // to other zombies within 20000. For example, Dmg 10 with CountDmg 5
                            // gives at most 5 extra zombies taking 5 each.
                            if (Zombies[i] != other.transform.parent && ZombDist < 20000)
                            {
                                if (CountDmg <= 0)
                                    break;
                                CountDmg--;
                                Zombies[i].GetComponent<ZombieScr>().Hp -= Dmg / 2;
                                Zombies[i].GetComponent<ZombieScr>().BulletHit();
                            }
                        }
                    }
                }
            }
            else
            {
                // The client-side branch. It reads the blood assets from ZombieBScr and changes no
                // hit points.
                ZombieB = other.transform.parent.gameObject.GetComponent<ZombieBScr>();

                BloodObj = UniScrs.CreateObject(ZombieB.Blood, new Vector3(other.transform.parent.gameObject.transform.position.x, transform.position.y), 0, false);
                BloodObj.GetComponent<SpriteRenderer>().sortingOrder = UniScrs.GetAnimOrder(other.transform.parent.gameObject) + 1;

                BloodObj = UniScrs.CreateObject(ZombieB.BloodObj, new Vector3(other.transform.parent.gameObject.transform.position.x, transform.position.y), 0, false);
                BloodObj.GetComponent<PoletScr>()._sprite = ZombieB.BloodOnFloor[Random.Range(0, ZombieB.BloodOnFloor.Length)];
                BloodObj.GetComponent<PoletScr>().FloorY = other.transform.parent.position.y;
                BloodObj.GetComponent<SpriteRenderer>().sortingOrder = UniScrs.GetAnimOrder(other.transform.parent.gameObject) + 1;
                BloodObj.GetComponent<PoletScr>().Side = other.transform.parent.position.x > transform.position.x ? 1 : -1;
                BloodObj.GetComponent<PoletScr>().BloodFloor = ZombieB.BloodFloor;
                BloodObj.GetComponent<SpriteRenderer>().sprite = ZombieB.BloodSprs[UnityEngine.Random.Range(0, ZombieB.BloodSprs.Length)];
            }
            // The explosion effect, camera shake and sound run for this sprite in both the server
            // and client branches.
            if (GetComponent<SpriteRenderer>().sprite == BulletsSprites[5])
            {
                UniScrs.CreateObject(BoomObj, transform.position, 0, false);
                GameObject.Find("Main Camera").GetComponent<CameraMove>().Shake(10);
                if (generalobj.GetComponent<GeneralScr>().isSound)
                    EazyTools.SoundManager.SoundManager.PlaySound(generalobj.GetComponent<GeneralScr>().Sounds[9]);
            }
            hitEnemy = true;
            Destroy(gameObject);
        }
        else if (IsHeal)
        {
            // Healing is reached only when the first test fails, meaning a Heroes-tagged collider
            // or a bullet that already hit. It applies only to the BulletsSprites[0] sprite, and
            // only to heroes whose Hp is above 0 and below MaxHp.
            if (GetComponent<SpriteRenderer>().sprite == BulletsSprites[0])
            {
                // Against Hero1BObj, the bullet spawns the effect and is destroyed, but this code
                // changes no Hp.
                if (IsOwn)
                {
                    if (other.gameObject.name.Contains("Hero1BObj") && other.gameObject.GetComponent<HeroBScr>().Hp < other.gameObject.GetComponent<HeroBScr>().MaxHp && other.gameObject.GetComponent<HeroBScr>().Hp > 0)
                    {
                        UniScrs.CreateObject(DopObjs[0], transform.position, 0, false);
                        Destroy(gameObject);
                    }
                }
                else
                    if (other.gameObject.name.Contains("Hero1Obj") && other.gameObject.GetComponent<HeroScr>().Hp < other.gameObject.GetComponent<HeroScr>().MaxHp && other.gameObject.GetComponent<HeroScr>().Hp > 0)
                    {
                        UniScrs.CreateObject(DopObjs[0], transform.position, 0, false);
                        // Adds one point, then caps it at MaxHp.
                        other.gameObject.GetComponent<HeroScr>().Hp++;
                        if (other.gameObject.GetComponent<HeroScr>().Hp > other.gameObject.GetComponent<HeroScr>().MaxHp)
                            other.gameObject.GetComponent<HeroScr>().Hp = other.gameObject.GetComponent<HeroScr>().MaxHp;
                        Destroy(gameObject);
                    }
            }
        }
    }

    /// <summary>
    /// The step is Speed*30 per second. MoveTowards never goes past position + MoveVector in one
    /// frame.
    /// </summary>
    public override void UpdateMe()    
    {        
        transform.position = Vector3.MoveTowards(transform.position, transform.position + MoveVector, Speed * Time.deltaTime * 30);    
    }
}
