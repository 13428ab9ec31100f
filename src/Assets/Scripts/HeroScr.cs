/*
 * Drives one player-controlled or bot hero: it moves it from joystick input, picks and fires
 * weapons, keeps clip and reserve ammo, and handles death and revival. Start reads the shared
 * GeneralScr spell and purchase arrays once and adjusts health, speed and ammo from them. Each
 * Update moves the hero, works out how crowded it is by zombies, and starts a fire chain. The
 * chain runs Shoot, then ShootCheck through Invoke every ReloadTime. Shoot spends ammo through
 * CheckAmmo, which schedules Reload when a clip is empty. In multiplayer each shot is also sent
 * out as a small byte package.
 */
using CnControls;
using EazyTools.SoundManager;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HeroScr : MonoBehaviour
{
    /// <summary>
    /// Skeleton asset applied through UniScrs.AnimAssetInit in Start, only on a multiplayer client
    /// that is not the server.
    /// </summary>
    public SkeletonDataAsset newScin;
    

    /// <summary>
    /// Units moved per frame at full stick deflection; Update adds it to the position without any
    /// time scaling and divides it by ZombiesToSlowSpeed.
    /// </summary>
    public float WalkSpeed = 4;
    public float ReloadTime = 0.5f;
    /// <summary>
    /// Current weapon as a 1-based number from 1 to 6; every per-weapon array below is read at
    /// Weapon - 1.
    /// </summary>
    public int Weapon = 1;
    public bool IsRight = true;
    bool StartShoot = false;
    public float Hp;
    public float MaxHp = 100;
    public bool isBot;
    public GameObject ChangeWeaponObj;
    public GameObject[] Bullets;
    public GameObject[] Effects;
    public Vector3 DmgPowerGet;
    public bool isHeroShooting;
    /// <summary>
    /// The per-weapon arrays that follow are parallel tables in the same order, so a weapon's
    /// animation, skin name, fire interval, damage and muzzle effect offsets all share one index.
    /// </summary>
    public string[] AnimName = { "Shoot_Revolver", "Shoot_Revolver", "Shoot_Drobovik", "Shoot_Avtomat", "Shoot_RPD", "Shoot_Granatamet" };
    public string[] WeaponsName = { "Revolver", "Uzi", "Drobovik", "Avtomat", "RPD", "Granatamet" };
    public float[] WeaponsTimeReload = { 0.5f, 0.3f, 0.5f, 0.22f, 0.15f, 0.7f };
    public float[] WeaponsDmg = { 1, 1, 1, 0.9f, 0.8f, 10 };
    public float[] EffectDeltaX = { 70, 48, 105, 85, 130, 80 };
    public float[] EffectDeltaY = { 64, 72, 68, 68, 63, 70 };

    /// <summary>
    /// WeaponAmmo is the reserve and WeaponClipAmmo the loaded clip; Reload moves at most one
    /// clip's worth from the reserve into the clip.
    /// </summary>
    public int[] WeaponAmmo = { 99, 100, 40, 200, 300, 10 };
    public int[] WeaponMaxAmmo = { 99, 100, 40, 200, 300, 10 };
    int[] WeaponClipAmmo = { 12, 20, 7, 30, 100, 10 };
    int[] WeaponClipMaxAmmo = { 12, 20, 7, 30, 100, 10 };

    GameObject General;
    GameObject _Camera;
    GeneralScr _GeneralScr;
    BluetoothWritePackage WritePackage;

    public bool isDie;

    public bool isShooting;

    HpInObjectScr HpBar;
    public GameObject[] ConstructObjects;
    public GameObject ConstructObject;
    public GameObject[] ItemsToCreate;

    public int ConstructIndex = -1;
    GameManagerScr _GameManagerScr;

    public GameObject[] DopObjects;

    /// <summary>
    /// Threshold compared with the UniScrs.SqrtDistance2 result in Update; each zombie under it
    /// adds one to the speed divisor.
    /// </summary>
    float DistanceToSlowSpeed = 2000;
    bool IsSeeEnemy;

    Vector3 ContsrDelta;
    /// <summary>
    /// Divisor for walk speed and walk animation speed, rebuilt each frame as 1 plus the number of
    /// nearby zombies.
    /// </summary>
    float ZombiesToSlowSpeed;

    /// <summary>
    /// True while a Reload is pending; it blocks Shoot, ChangeWeapon and a second Reload being
    /// scheduled from CheckWeaponImageObj.
    /// </summary>
    public bool Reloading;
    /// <summary>
    /// Weapon number actually fired by the last Shoot; it can differ from Weapon when the revolver
    /// rolls the alternative shot.
    /// </summary>
    int FakeWeapon;
    /// <summary>
    /// MaxHp is raised before Hp is filled from it, so the spell bonus also counts for the starting
    /// health and for the bar.
    /// </summary>
    void Start()
    {
        
        ChangeWeaponObj = GameObject.Find("ChangeWeaponBt");
        General = GameObject.Find("GeneralObj");
        _GeneralScr = General.GetComponent<GeneralScr>();
        if (_GeneralScr.SpellsArray[15] == 1)
        {
            MaxHp = 120;
        }
        Hp = MaxHp;
        DmgPowerGet = new Vector3();
        _GameManagerScr = GameObject.Find("GameManager").GetComponent<GameManagerScr>();
        if (_GeneralScr.isMultiplayer && (!_GeneralScr.isServer))
        {
            // The client swaps the skeleton asset before the first animation call is made on this
            // object.
            UniScrs.AnimAssetInit(gameObject, newScin);
        }

        // Reused buffer for network packages built in Shoot.
        WritePackage = new BluetoothWritePackage(10);
        _Camera = GameObject.Find("Main Camera");
        HpBar = GetComponent<HpInObjectScr>();
        // Bots get no health bar; Update also skips SetHp for them.
        if (!isBot)
        {
            HpBar.InitHp(MaxHp, Hp);
        }
        

        // Fills the ammo and weapon image widgets for the starting weapon.
        CheckWeaponImageObj();

        // Starts the self-rescheduling RegenerateHP chain, whose first tick comes one second in.
        if (_GeneralScr.SpellsArray[0] == 1)
        {
            Invoke("RegenerateHP", 1);
        }
        if (_GeneralScr.SpellsArray[1] == 1)
        {
            _GeneralScr.BuyArray[0] = 1;
        }
        if (_GeneralScr.SpellsArray[4] == 1)
        {
            WalkSpeed *= 1.7f;
        }
        if (_GeneralScr.SpellsArray[5] == 1)
        {
            _GeneralScr.BuyArray2[0] = 4;
        }
        // Doubling the maximum also refills the reserve to it, so a reserve of 40 starts at 80.
        if (_GeneralScr.SpellsArray[6] == 1)
        {
            WeaponMaxAmmo[2] = WeaponMaxAmmo[2] *2;
            WeaponAmmo[2] = WeaponMaxAmmo[2];
        }
        if (_GeneralScr.SpellsArray[7] == 1)
        {
            WeaponMaxAmmo[3] = WeaponMaxAmmo[3]*2;
            WeaponAmmo[3] = WeaponMaxAmmo[3];
        }

    }


    /// <summary>
    /// Reschedules itself first, so it ticks every 2 seconds for as long as the component lives,
    /// and each tick adds one percent of MaxHp: with MaxHp 120 that is 1.2 health per tick, capped
    /// at MaxHp.
    /// </summary>
    void RegenerateHP() {
        Invoke("RegenerateHP", 2);
        Hp += MaxHp / 100;
        if (Hp > MaxHp)
        {
            Hp = MaxHp;
        }
    }

    /// <summary>
    /// Spawns the chosen construct prefab 200 units in front of the hero's facing, or -200 when the
    /// animation is flipped. It then parents the construct to the hero so it moves along with it.
    /// The instance is kept in ConstructObject.
    /// </summary>
    public void SetConstruct(int Index) {
        ConstructIndex = Index;
        ConstructObject = Instantiate(ConstructObjects[Index], transform.position, new Quaternion());
        ConstructObject.transform.position = transform.position + new Vector3(200*(UniScrs.GetAnimFlipX(gameObject)?-1:1), 0);
        ConstructObject.transform.parent = gameObject.transform;

    }

    /// <summary>
    /// Order matters: knockback and zombie crowding are applied before input movement. The position
    /// is clamped after all movement. Enemy sight is worked out before the shooting decision that
    /// depends on it.
    /// </summary>
    void Update()
    {
        if (!isBot)
        {
            HpBar.SetHp(Hp);
        }
        // Knockback set from outside through DmgPowerGet is applied each frame and decays by a
        // factor of 1.1: 10 becomes about 9.09, then about 8.26, and so on toward zero.
        transform.position += DmgPowerGet;
        DmgPowerGet /= 1.1f;

        ZombiesToSlowSpeed = 1;

        // When SpellsArray[3] is 1 the crowd check is skipped, so the divisor stays 1; otherwise
        // two close zombies give a divisor of 3, and WalkSpeed 4 moves at most about 1.33 per
        // frame.
        if (_GeneralScr.SpellsArray[3] != 1)
        {
            for (int i = 0; i < _GeneralScr.FindedZombies.Length; i++)
            {

                if (_GeneralScr.FindedZombies[i] != null && UniScrs.SqrtDistance2(transform.position, _GeneralScr.FindedZombies[i].transform.position) < DistanceToSlowSpeed)
                {
                    ZombiesToSlowSpeed += 1;
                }
            }
        }




            // In multiplayer, movement keeps working even while the game is paused.
            if (!isDie && (_GeneralScr.isMultiplayer || !_GeneralScr.isPaused) )
        {
            if (!isBot)
            {
                transform.position += new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical")) * WalkSpeed/ZombiesToSlowSpeed;
            }
        }
        // Death is detected once, when Hp first reaches zero or below, and it plays the
        // non-looping Die animation.
        if (!isDie && Hp <= 0)
        {
            isDie = true;
            UniScrs.SetAnim(gameObject, "Die", false, 1);
            if (_GeneralScr.SpellsArray[16] == 1)
            {
                UniScrs.CreateObject(DopObjects[0], transform.position);
            }
        }
        
        // Horizontal bounds are fixed at -1040 to 3000, while vertical bounds come from the map
        // limits in GeneralScr.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -1040, 3000), Mathf.Clamp(transform.position.y, _GeneralScr.MapYMin, _GeneralScr.MapYMax));

        if (!isDie)
        {
            // The second stick sets facing and, past a 0.3 dead zone, holds the fire trigger;
            // because isHeroShooting is cleared here on every living frame that fails the test, a
            // bot's fire chain stops after each shot.
            if (CnInputManager.GetAxis("Horizontal2") != 0 && !isBot)
            {
                UniScrs.SetAnimFlipX(gameObject, CnInputManager.GetAxis("Horizontal2") > 0 ? false : true);
                IsRight = CnInputManager.GetAxis("Horizontal2") > 0 ? true : false;
            }
            if (Mathf.Abs(CnInputManager.GetAxis("Horizontal2")) > 0.3f && !isBot)
            {
                isHeroShooting = true;
            }
            else
            {
                isHeroShooting = false;
            }
            if (!isBot)
            {
                Vector2 MoveAxis = new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
                // Only Stand switches to Walk and only Walk returns to Stand, so a shooting
                // animation in progress is not cut off by movement.
                if (MoveAxis.magnitude > 0)
                {
                    if (UniScrs.GetAnimName(gameObject) == "Stand")
                    {
                        UniScrs.SetAnim(gameObject, "Walk", true, 1);
                    }
                    // Animation playback speed follows stick deflection and crowd slowdown, for
                    // example full deflection with WalkSpeed 4 and divisor 1 gives a scale of 2.
                    UniScrs.SetAnimTimeScale(gameObject, new Vector2(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical")).magnitude * WalkSpeed / 2/ZombiesToSlowSpeed);
                    // Facing follows the movement stick only when the aiming stick is idle.
                    if (CnInputManager.GetAxis("Horizontal2") == 0 && !isBot)
                    {
                        UniScrs.SetAnimFlipX(gameObject, CnInputManager.GetAxis("Horizontal") > 0 ? false : true);
                        IsRight = CnInputManager.GetAxis("Horizontal") > 0 ? true : false;
                    }
                }
                else
                {
                    if (UniScrs.GetAnimName(gameObject) == "Walk")
                    {
                        UniScrs.SetAnim(gameObject, "Stand", true, 1);
                    }
                }
            }
        }



        IsSeeEnemy = false;
        for (int i = 0; i < _GeneralScr.FindedZombies.Length; i++)
        {
            // A zombie counts as seen when it is within 68*68*100 by SqrtDistance2 and lies on the
            // side the hero faces; the first match ends the search.
            if (_GeneralScr.FindedZombies[i] != null && UniScrs.SqrtDistance2(_GeneralScr.FindedZombies[i].position, transform.position) < 68 * 68 * 100)
            {
                if ((_GeneralScr.FindedZombies[i].position.x < transform.position.x && !IsRight) || (_GeneralScr.FindedZombies[i].position.x > transform.position.x && IsRight))
                {
                    IsSeeEnemy = true;
                    break;
                }

            }
        }

        // StartShoot keeps a single fire chain alive: the first Shoot fires immediately and
        // ShootCheck takes over after ReloadTime. Bots fire on seeing an enemy and respect the
        // pause flag, while a human fires from the trigger.
        if (isBot)
        {
            if (!StartShoot && IsSeeEnemy && !isDie&&!_GeneralScr.isPaused)
            {
                StartShoot = true;
                Shoot();
                Invoke("ShootCheck", ReloadTime);
            }

        }
        else
        {
            if (!StartShoot && isHeroShooting && !isDie)
            {
                StartShoot = true;
                Shoot();
                Invoke("ShootCheck", ReloadTime);
            }
        }
        // Any finished non-looping animation, such as a shot, returns to a looping Stand and
        // clears isShooting.
        if (!isDie && UniScrs.isAnimComplete(gameObject))
        {
            UniScrs.SetAnim(gameObject, "Stand", true, 1);
            isShooting = false;
        }

        // A dead hero comes back with full health as soon as the wave timer is running and the
        // game is neither defeated nor won.
        if (isDie)
        {
            if (_GameManagerScr.TimeToWave > 0 && !_GameManagerScr.isDef && !_GameManagerScr.isWin)
            {
                isDie = false;
                Hp = MaxHp;
            }
        }


    }

    /// <summary>
    /// Continues the chain every ReloadTime while the trigger is held; once released it clears
    /// StartShoot so that Update can start a new chain.
    /// </summary>
    void ShootCheck() {
        if (isHeroShooting)
        {
            Invoke("ShootCheck", ReloadTime);
            Shoot();
        }
        else
        {
            StartShoot = false;
        }
    }

    /// <summary>
    /// Ignored while reloading. The loop stops at the first weapon number, from the current one
    /// upward, whose BuyArray entry is positive, and the weapon after it is chosen. From Weapon 3
    /// with BuyArray[2] &gt; 0 the result is 4. If the search runs to 7 the increment gives 8,
    /// which wraps to 1.
    /// </summary>
    public void ChangeWeapon() {
        if (!Reloading)
        {
            if (_GeneralScr.isSound)
            {
                SoundManager.PlaySound(_GeneralScr.Sounds[25], 1, true);
            }
            for (int i = Weapon; i <= WeaponsName.Length + 1; i++)
            {
                Weapon = i;
                // Mathf.Min keeps the BuyArray index at 5 or less when i goes past the weapon
                // count.
                if (_GeneralScr.BuyArray[Mathf.Min(Weapon - 1, WeaponsName.Length - 1)] > 0)
                {
                    break;
                }
            }
            Weapon++;
            if (Weapon > WeaponsName.Length)
            {
                Weapon = 1;
            }
            // Fire interval, skin and UI all follow the newly chosen weapon.
            ReloadTime = WeaponsTimeReload[Weapon - 1];
            UniScrs.SetSkin(gameObject, WeaponsName[Weapon - 1]);
            CheckWeaponImageObj();
        }
    }

    /// <summary>
    /// Takes one round from the clip and returns true if the clip has any. An empty clip returns
    /// false, and when the reserve still has ammo it also flags Reloading and schedules Reload in 2
    /// seconds.
    /// </summary>
    bool CheckAmmo() {
        if (WeaponClipAmmo[Weapon - 1] > 0)
        {
            WeaponClipAmmo[Weapon - 1]--;
            return true;
        }
        else
        {
            if (WeaponAmmo[Weapon - 1] > 0)
            {
                Reloading = true;
                Invoke("Reload", 2);
                
                return false;
            }
            
            return false;
        }

    }
    /// <summary>
    /// Public trigger hooks that set the same flag the second stick sets in Update.
    /// </summary>
    public void ShootStart() {
        isHeroShooting = true;
    }
    public void ShootEnd()
    {
        isHeroShooting = false;
    }

    /// <summary>
    /// Refreshes the clip/reserve text and weapon sprite for a human hero, then schedules a reload
    /// when the clip is empty and the reserve is not. The reload takes 2 seconds, or 1 when
    /// SpellsArray[18] is 1.
    /// </summary>
    public void CheckWeaponImageObj() {
        
        if (!isBot)
        {
            ChangeWeaponObj.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = WeaponClipAmmo[Weapon - 1].ToString() + "/" + WeaponAmmo[Weapon - 1].ToString();
            ChangeWeaponObj.transform.GetChild(0).GetComponent<Image>().sprite = _GeneralScr.WeaponsSprites[Weapon - 1];
        }
        if (WeaponClipAmmo[Weapon - 1] == 0 && WeaponAmmo[Weapon - 1] > 0 && !Reloading) {
            Reloading = true;
            Invoke("Reload", 2 - (_GeneralScr.SpellsArray[18]==1?1:0) );
        }
        
    }

    /// <summary>
    /// Refills the clip with the smaller of the reserve and the clip size. The revolver never takes
    /// from its reserve. Weapon 2 doesn't either when SpellsArray[2] is 1, and bots never spend
    /// reserve ammo. With 200 in reserve and a clip of 30, weapon 4 goes to clip 30 and reserve
    /// 170.
    /// </summary>
    void Reload() {
        SoundReload();
        if (Weapon == 1)
        {
            Reloading = false;
            int AmmoGet = Mathf.Min(WeaponAmmo[Weapon - 1], WeaponClipMaxAmmo[Weapon - 1]);
            WeaponClipAmmo[Weapon - 1] += AmmoGet;
        }
        else
        {
            Reloading = false;
            int AmmoGet = Mathf.Min(WeaponAmmo[Weapon - 1], WeaponClipMaxAmmo[Weapon - 1]);
            if (!(Weapon == 2 && _GeneralScr.SpellsArray[2]==1))
            {
                if (!isBot)
                {
                    WeaponAmmo[Weapon - 1] -= AmmoGet;
                }
            }
            WeaponClipAmmo[Weapon - 1] += AmmoGet;

        }
        // Updates the counters, and it would schedule another reload if the clip were still empty
        // with reserve left.
        CheckWeaponImageObj();
    }

    void SoundReload() {
        if (_GeneralScr.isSound)
        {
            SoundManager.PlaySound(_GeneralScr.Sounds[21]);
        }
    }

    /// <summary>
    /// Fires only when the hero is alive and not reloading, and only while the game is unpaused or
    /// multiplayer. A round must be available in the clip.
    /// </summary>
    void Shoot()
    {
        
        if (!isDie && !Reloading&&(_GeneralScr.isMultiplayer||!_GeneralScr.isPaused))
        {
            if (CheckAmmo())
            {
                UniScrs.SetAnim(gameObject, AnimName[Weapon - 1], false, 1);
                GameObject BulletObj = null;
                isShooting = true;
                CheckWeaponImageObj();
                // With SpellsArray[12] set, a revolver shot has a UniScrs.RandomChance(2) roll to
                // fire as weapon 6 instead. It uses that weapon's damage, sprite and effect, but
                // still spends a revolver round.
                FakeWeapon = Weapon;
                if (_GeneralScr.SpellsArray[12]==1 && Weapon==1 && UniScrs.RandomChance(2))
                {
                    FakeWeapon = 6;
                }
                switch (FakeWeapon)
                {
                    case 1:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        // Damage is base plus base times level times coefficient: base 0.9 at
                        // level 2 with coefficient 0.5 gives 0.9 + 0.9 * 2 * 0.5 = 1.8.
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] +WeaponsDmg[FakeWeapon - 1]* _GeneralScr.WeaponsLevelsArray[FakeWeapon-1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon-1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        // The muzzle effect is parented to the hero so it moves along with the
                        // hero.
                        UniScrs.CreateObject(Effects[0], transform.position + new Vector3(EffectDeltaX[FakeWeapon - 1] * (IsRight ? 1 : -1), EffectDeltaY[FakeWeapon - 1], 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (!isBot)
                        {
                            _Camera.GetComponent<CameraMove>().Shake(2);
                        }
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[5]);
                        }
                        // Only this revolver branch sets IsOwn, plus IsHeal when SpellsArray[17]
                        // is 1.
                        BulletObj.GetComponent<BulletScr>().IsOwn = true;
                        if (_GeneralScr.SpellsArray[17] == 1)
                        {
                            BulletObj.GetComponent<BulletScr>().IsHeal = true;
                        }
                        break;
                    case 2:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        UniScrs.CreateObject(Effects[1], transform.position + new Vector3(EffectDeltaX[FakeWeapon - 1] * (IsRight ? 1 : -1), EffectDeltaY[FakeWeapon - 1], 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (!isBot)
                        {
                            _Camera.GetComponent<CameraMove>().Shake(2);
                        }
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[7]);
                        }
                        break;
                    // Three pellets at 0, +10 and -10 degrees; BulletObj ends as the last one, so
                    // the network package below carries the -10 degree rotation.
                    case 3:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];

                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(10, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(-10, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        UniScrs.CreateObject(Effects[2], transform.position + new Vector3(EffectDeltaX[FakeWeapon - 1] * (IsRight ? 1 : -1), EffectDeltaY[FakeWeapon - 1], 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (!isBot)
                        {
                            _Camera.GetComponent<CameraMove>().Shake(5);
                        }
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[3]);
                        }
                        break;
                    case 4:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        UniScrs.CreateObject(Effects[3], transform.position + new Vector3(EffectDeltaX[FakeWeapon - 1] * (IsRight ? 1 : -1), EffectDeltaY[FakeWeapon - 1], 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (!isBot)
                        {
                            _Camera.GetComponent<CameraMove>().Shake(3);
                        }
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[2]);
                        }
                        break;
                    case 5:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        // This weapon's bullet has its VisibleOnTime set to 0.1.
                        BulletObj.GetComponent<BulletScr>().VisibleOnTime = 0.1f;
                        UniScrs.CreateObject(Effects[4], transform.position + new Vector3(EffectDeltaX[FakeWeapon - 1] * (IsRight ? 1 : -1), EffectDeltaY[FakeWeapon - 1], 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (!isBot)
                        {
                            _Camera.GetComponent<CameraMove>().Shake(4);
                        }
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[6]);
                        }
                        break;
                    case 6:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1] + WeaponsDmg[FakeWeapon - 1] * _GeneralScr.WeaponsLevelsArray[FakeWeapon - 1] * _GeneralScr.WeaponsDmgKoefArray[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        UniScrs.CreateObject(Effects[5], transform.position + new Vector3(EffectDeltaX[FakeWeapon - 1] * (IsRight ? 1 : -1), EffectDeltaY[FakeWeapon - 1], 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (!isBot)
                        {
                            _Camera.GetComponent<CameraMove>().Shake(5);
                        }
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[8]);
                        }
                        break;
                    default:
                        BulletObj = Instantiate(Bullets[0], transform.position + new Vector3(55 * (IsRight ? 1 : -1), 67, 0), new Quaternion());
                        BulletObj.transform.localRotation = UniScrs.AngleFlipX(0, !IsRight);
                        BulletObj.GetComponent<BulletScr>().Dmg = WeaponsDmg[FakeWeapon - 1];
                        BulletObj.GetComponent<SpriteRenderer>().sprite = BulletObj.GetComponent<BulletScr>().BulletsSprites[FakeWeapon - 1];
                        UniScrs.CreateObject(Effects[0], transform.position + new Vector3(70 * (IsRight ? 1 : -1), 64, 0), 0, !IsRight).transform.SetParent(gameObject.transform);
                        if (_GeneralScr.isSound)
                        {
                            SoundManager.PlaySound(_GeneralScr.Sounds[5]);
                        }
                        break;
                }
                // The package holds the byte 2, the fired weapon number and the bullet's z
                // rotation passed through UniScrs.UShortIncreaseConflict with 255, and is sent
                // with false as the second argument.
                if (_GeneralScr.isMultiplayer)
                {
                    WritePackage.StartPackage();
                    WritePackage.AddBytes((byte)2);
                    WritePackage.AddBytes((byte)FakeWeapon);
                    WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)BulletObj.transform.localRotation.eulerAngles.z, 255));
                    WritePackage.EndPackage();
                    _GeneralScr.GoogleSendMess(WritePackage.Array, false);
                }
            }
            
        }
    }
    /// <summary>
    /// Tints the skeleton red for 0.3 seconds; ReturnColor restores white.
    /// </summary>
    public void ZombieHit() {
        UniScrs.SetAnimColor(gameObject, 1, 0.2f, 0.2f, 1);
        isMig = true;
        Invoke("ReturnColor",0.3f);
    }

    /// <summary>
    /// Set during the red tint and cleared by ReturnColor.
    /// </summary>
    bool isMig;
    void ReturnColor() {
        isMig = false;
        UniScrs.SetAnimColor(gameObject, 1, 1, 1, 1);
    }
}
