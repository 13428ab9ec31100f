/*
 * Drives a computer-controlled hero each frame and spends its GeneralScr.Money2 on weapon upgrades
 * every three seconds. Moving scans the shared GeneralScr.FindedZombies array for the nearest
 * zombie inside a sighting threshold. It then either moves relative to a very close zombie, lines
 * up vertically with a visible one, or follows Hero1Obj when no zombie is in sight. CheckMoney
 * reschedules itself with Invoke, so it keeps running for the object's lifetime. Both parts read
 * and write the HeroScr on the same GameObject.
 */
using UnityEngine;
using Spine.Unity;

public class BotControlScr : MonoBehaviour
{
    GameObject HeroObj;
    GeneralScr _GeneralScr;
    Transform NearestZombie;
    float Distance;
    /// <summary>
    /// Sighting threshold. It is compared against UniScrs.SqrtDistance2 results, not against raw
    /// Unity distances.
    /// </summary>
    float DistanceToSeeZombie = 462400f;
    Vector3 TargetPoint;
    Vector3 MyVector3;

    void Start()
    {
        HeroObj = GameObject.Find("Hero1Obj");
        _GeneralScr = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
        // The first upgrade check runs three seconds after Start. After that, CheckMoney keeps
        // itself going.
        Invoke("CheckMoney", 3);
    }
    public void CheckMoney()
    {
        // These ifs run in sequence, so one call can buy several tiers. For example, with Weapon 1
        // and Money2 700, it pays 210 (490 left, weapon 2), then pays 480 (10 left, weapon 3),
        // then stops.
        if (GetComponent<HeroScr>().Weapon == 1 && _GeneralScr.Money2 >= 210)
        {
            _GeneralScr.Money2 -= 210;
            GetComponent<HeroScr>().Weapon = 2;
            // Weapon numbers start at 1, but WeaponsTimeReload and WeaponsName start at 0, hence
            // the "- 1".
            GetComponent<HeroScr>().ReloadTime = GetComponent<HeroScr>().WeaponsTimeReload[GetComponent<HeroScr>().Weapon - 1];
            UniScrs.SetSkin(gameObject, GetComponent<HeroScr>().WeaponsName[GetComponent<HeroScr>().Weapon - 1]);
            if (_GeneralScr.isSound)
                EazyTools.SoundManager.SoundManager.PlaySound(_GeneralScr.Sounds[18], 1f, true);
        }
        if (GetComponent<HeroScr>().Weapon == 2 && _GeneralScr.Money2 >= 480)
        {
            _GeneralScr.Money2 -= 480;
            GetComponent<HeroScr>().Weapon = 3;
            GetComponent<HeroScr>().ReloadTime = GetComponent<HeroScr>().WeaponsTimeReload[GetComponent<HeroScr>().Weapon - 1];
            UniScrs.SetSkin(gameObject, GetComponent<HeroScr>().WeaponsName[GetComponent<HeroScr>().Weapon - 1]);
            if (_GeneralScr.isSound)
                EazyTools.SoundManager.SoundManager.PlaySound(_GeneralScr.Sounds[18], 1f, true);
        }
        if (GetComponent<HeroScr>().Weapon == 3 && _GeneralScr.Money2 >= 1050)
        {
            _GeneralScr.Money2 -= 1050;
            GetComponent<HeroScr>().Weapon = 4;
            GetComponent<HeroScr>().ReloadTime = GetComponent<HeroScr>().WeaponsTimeReload[GetComponent<HeroScr>().Weapon - 1];
            UniScrs.SetSkin(gameObject, GetComponent<HeroScr>().WeaponsName[GetComponent<HeroScr>().Weapon - 1]);
            if (_GeneralScr.isSound)
                EazyTools.SoundManager.SoundManager.PlaySound(_GeneralScr.Sounds[18], 1f, true);
        }
        if (GetComponent<HeroScr>().Weapon == 4 && _GeneralScr.Money2 >= 2040)
        {
            _GeneralScr.Money2 -= 2040;
            GetComponent<HeroScr>().Weapon = 5;
            GetComponent<HeroScr>().ReloadTime = GetComponent<HeroScr>().WeaponsTimeReload[GetComponent<HeroScr>().Weapon - 1];
            UniScrs.SetSkin(gameObject, GetComponent<HeroScr>().WeaponsName[GetComponent<HeroScr>().Weapon - 1]);
            if (_GeneralScr.isSound)
                EazyTools.SoundManager.SoundManager.PlaySound(_GeneralScr.Sounds[18], 1f, true);
        }
        // Schedules the next check three seconds later, giving a repeating loop with no Update
        // cost.
        Invoke("CheckMoney", 3);
    }    

    void Update()
    {
        Moving();
    }

    /// <summary>
    /// Does nothing once the hero is dead. Otherwise it picks a target, sets facing and movement,
    /// and finally clamps the position to the map bounds.
    /// </summary>
    public void Moving()
    {
        if (!GetComponent<HeroScr>().isDie)
        {
            NearestZombie = null;
            // The start value 999999 is above DistanceToSeeZombie. So after the loop, Distance >=
            // DistanceToSeeZombie holds exactly when no zombie was chosen.
            Distance = 999999;
            for (int i = 0; i < _GeneralScr.FindedZombies.Length; i++)
            {
                // A zombie is accepted only if it is non-null, under the sighting threshold, and
                // closer than the best one found so far. Null slots in the shared array are
                // skipped.
                if (_GeneralScr.FindedZombies[i] != null && UniScrs.SqrtDistance2(_GeneralScr.FindedZombies[i].position, transform.position) < DistanceToSeeZombie && UniScrs.SqrtDistance2(_GeneralScr.FindedZombies[i].position, transform.position) < Distance)
                {
                    Distance = UniScrs.SqrtDistance2(_GeneralScr.FindedZombies[i].position, transform.position);
                    NearestZombie = _GeneralScr.FindedZombies[i];
                }
            }
            // Distance can only fall below 20000 if a zombie was chosen, so NearestZombie is
            // non-null inside this branch.
            if (Distance < 20000)
            {
                MyVector3 = transform.position - NearestZombie.position;
                MyVector3 *= 1000;
                // Keeps the hero's own z, so the move stays in its drawing plane.
                MyVector3.z = transform.position.z;
                transform.position = Vector3.MoveTowards(transform.position, MyVector3, 100 * Time.deltaTime);
                if (UniScrs.GetAnimName(gameObject) == "Stand")
                    UniScrs.SetAnim(gameObject, "Walk", true);
            }
            else
            {
                // With no zombie in sight, the hero turns toward Hero1Obj only while farther than
                // 50000 from it. Otherwise it faces the nearest zombie. The flip and IsRight are
                // always set to opposite values.
                if (NearestZombie == null || Distance >= DistanceToSeeZombie)
                {
                    if (UniScrs.SqrtDistance2(HeroObj.transform.position, transform.position) > 50000)
                    {
                        UniScrs.SetAnimFlipX(gameObject, HeroObj.transform.position.x > transform.position.x ? false : true);
                        GetComponent<HeroScr>().IsRight = HeroObj.transform.position.x > transform.position.x ? true : false;
                    }
                }
                else if (Distance < DistanceToSeeZombie)
                {
                    UniScrs.SetAnimFlipX(gameObject, NearestZombie.position.x > transform.position.x ? false : true);
                    GetComponent<HeroScr>().IsRight = NearestZombie.position.x > transform.position.x ? true : false;
                }
                // Follows Hero1Obj at speed 150 only when it is far away and no zombie is in
                // sight. With a zombie in sight it moves only along y. Otherwise it switches Walk
                // back to Stand.
                if (UniScrs.SqrtDistance2(HeroObj.transform.position, transform.position) > 50000 && Distance >= DistanceToSeeZombie)
                {
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(HeroObj.transform.position.x, HeroObj.transform.position.y, transform.position.z), 150 * Time.deltaTime);
                    if (UniScrs.GetAnimName(gameObject) == "Stand")                    
                        UniScrs.SetAnim(gameObject, "Walk", true);                    
                }
                else if (Distance < DistanceToSeeZombie)
                {
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, NearestZombie.position.y, transform.position.z), 150 * Time.deltaTime);
                    if (UniScrs.GetAnimName(gameObject) == "Stand")
                        UniScrs.SetAnim(gameObject, "Walk", true);
                }
                else
                {
                    if (UniScrs.GetAnimName(gameObject) == "Walk")                    
                        UniScrs.SetAnim(gameObject, "Stand", true);                    
                }
            }
            // Clamps x to -1040..3000 and y to the map limits. The two-argument Vector3
            // constructor sets z to 0.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -1040, 3000), Mathf.Clamp(transform.position.y, _GeneralScr.MapYMin, _GeneralScr.MapYMax));
        }
    }
    
}
