/*
 * Keeps one persistent controller across scene loads that holds saved progress (spells, unlocked
 * levels, weapon levels, gems in PlayerPrefs), drives banner, interstitial and rewarded ads,
 * handles Unity IAP purchases, picks background music and runs the two-player sync over the GBtScr
 * transport. Start wires the transport callback, loads saved state, builds the banner, subscribes
 * OnSceneLoaded and starts two timers; Update then polls connection, ads, pause state and music
 * every frame. Every 0.1 s Sending writes the local hero into a byte package; on the server the
 * package also carries every zombie and item. Each package starts with a type byte that
 * OnRealTimeMessageReceived switches on (1 server snapshot, 2 remote shot, 3 client hero, 4 item
 * drop, 5 wave state, 6 scene change), and positions travel as offsets from CenterXY. The reader
 * must consume fields in exactly the order the writer added them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;
using System.Linq;
using EazyTools.SoundManager;

    /// <summary>
    /// Implements IStoreListener so Unity IAP reports initialisation, purchases and failures back
    /// to this component, which was passed to UnityPurchasing.Initialize in Start.
    /// </summary>
    public class GeneralScr : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Start replaces this with the component on the object named "GBtObj", so any value set in
        /// the inspector is overwritten.
        /// </summary>
        public GBtScr _GBtScr;
        public float MapYMin = -350;
        public float MapYMax = -100;

        /// <summary>
        /// Purchase counters for the current match; OnSceneLoaded zeroes both arrays on every
        /// game-scene load, looping over BuyArray.Length, so BuyArray2 must be at least as long as
        /// BuyArray.
        /// </summary>
        public int[] BuyArray = new int[20];
        public int[] BuyArray2 = new int[20];
        /// <summary>
        /// Kept out of serialization so the inspector cannot supply values; Start passes the
        /// initial length 30 to the PlayerPrefs init and then replaces the array with the saved
        /// one. Entries equal to 1 count as owned: index 10 adds the wave number to disconnect
        /// gems, 11 gives starting money, 16 and 17 are sent to the peer as spell bits.
        /// </summary>
        [NonSerialized]
        public int[] SpellsArray = new int[30];
        /// <summary>
        /// Replaced in Start by the saved array of 10 entries; in multiplayer the Play button is
        /// enabled when LevelIndex is 0 or its entry here is 1.
        /// </summary>
        public int[] LevelsArray = new int[10];
        /// <summary>
        /// Saved weapon upgrade levels; only the first six entries are written into each hero
        /// packet, one byte each.
        /// </summary>
        public int[] WeaponsLevelsArray = new int[20];
        /// <summary>
        /// Per-weapon damage gain per upgrade level, indexed by weapon number minus one. Remote
        /// bullet damage is base + base * level * koef, e.g. base 10, level 2, koef 0.5 gives 10 +
        /// 10*2*0.5 = 20.
        /// </summary>
        public float[] WeaponsDmgKoefArray = new float[] { 0.5f, 0.4f, 0.4f, 0.3f, 0.3f, 0.3f };
        public bool isSound = true;
        /// <summary>
        /// After Start this is always "ru" or "en" and is used as the section name for language
        /// lookups.
        /// </summary>
        public string lang_os = "en";
        /// <summary>
        /// Read from PlayerPrefs in Start (default on) and turned off permanently by the no-ads or
        /// full-version purchase.
        /// </summary>
        private bool IsAdsOn = true;

        private const string UUID = "0acc9c7c-48e1-41d2-acaa-610d1a7b085e";
    public bool isServer;
    public bool isMultiplayer;
    public bool isChooseMultiplayer;
    public GameObject WindowObj;
    public GameObject HeroObj;
    public GameObject HeroObjToCreate;
    /// <summary>
    /// Origin subtracted from positions before sending and added back on receipt, so packets carry
    /// offsets rather than world coordinates.
    /// </summary>
    public Vector2 CenterXY;
    /// <summary>
    /// Last local hero offset from CenterXY, recomputed in both send methods before it is written.
    /// </summary>
    public Vector2 Hero1XY;
    /// <summary>
    /// Refreshed every frame in game scenes by Update; SendMess serializes these lists and the
    /// receive handler matches incoming IDs against them.
    /// </summary>
    public Transform[] FindedZombies;
    public GameObject[] FindedItems;
    /// <summary>
    /// Prefab table for everything spawned from network data: index 2 is the remote hero, and the
    /// zombie and item switches map type numbers to fixed indexes here.
    /// </summary>
    public GameObject[] ZombiesB;

    /// <summary>
    /// Large package for the 0.1 s state stream; the mini package below is used only for the short
    /// scene-change message.
    /// </summary>
    private BluetoothWritePackage WritePackage;
    private BluetoothReadPackage ReadPackage;
    private BluetoothWritePackage WriteMiniPackage;
    private BluetoothReadPackage ReadMiniPackage;
    /// <summary>
    /// Network ID counter; reset to 0 on each game-scene load and advanced by GetID.
    /// </summary>
    public ushort ID;
    /// <summary>
    /// Scratch buffer filled by HeroRecieved; the same array object is handed to the remote hero's
    /// HeroBScr, so later reads update its values in place.
    /// </summary>
    byte[] GetWeaponsLevelsArray = new byte[20];
    /// <summary>
    /// Remote player's avatar, created from the first hero packet and updated by the following
    /// ones.
    /// </summary>
    public GameObject HeroB;
    /// <summary>
    /// Both reset to 0 when a game scene loads; Money starts at 75 instead when spell 11 is owned,
    /// and a scene-change message also zeroes it.
    /// </summary>
    public float Money = 0;
    public float Money2 = 0;
    public Sprite[] WeaponsSprites;
    //Sounds
    public AudioClip[] Sounds;
    /// <summary>
    /// Set only when Awake finds this to be the sole instance of the type.
    /// </summary>
    bool first = false;
    public GameObject[] ParticlesObj;
    public GameObject PauseObj;
    /// <summary>
    /// In game scenes Update recomputes this each frame from whether the pause window clone exists;
    /// OnPeersDisconnected also sets it.
    /// </summary>
    public bool isPaused;
    public int SpellIndex;
    /// <summary>
    /// Gem balance mirrored to the "Almazes" PlayerPrefs key after every change (+100 per gem
    /// purchase, +5 per rewarded ad, match reward on disconnect).
    /// </summary>
    public int Almazes;
    /// <summary>
    /// Localised strings loaded from the "lang" resource and read by section lang_os and a key such
    /// as "val50".
    /// </summary>
    public IniParser2 language;
    GameManagerScr _GameManagerScr;
    public GameObject Particle;
    public GameObject RateUsObj;

    /// <summary>
    /// Launch counter read and written back in Start; the rate prompt appears on the launch that
    /// reads 3.
    /// </summary>
    public int CountRuns;

    public GameObject DisconnectWindowObj;
    public GameObject LoaderObj;
    public GameObject ErrorConnectionObj;
    public GameObject PlayerLeftObj;

    /// <summary>
    /// Both mediators are taken from this same GameObject in Start, so they must sit on it beside
    /// this component.
    /// </summary>
    private AdmobMediator _AdmobMediator;
    private AdmobMediatorInterst _AdmobMediatorInterst;

    /// <summary>
    /// Built once in Start and reused for the first banner load and every 20-second reload.
    /// </summary>
    AdRequest request;
    private GameObject RewardAdBt;
    /// <summary>
    /// Zero-based selected level. It travels as LevelIndex + 1 in message 6 so that 0 can mean "go
    /// to the level menu".
    /// </summary>
    public int LevelIndex = 0;

    public bool IsFullVersion = false;

    /// <summary>
    /// Singleton guard: the object is marked to survive scene loads and then destroyed again if
    /// another instance already exists.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);

        // The count includes this instance, so 1 means it is the first; when a copy carried over
        // from an earlier scene exists the count is 2 and this one is destroyed.
        if(FindObjectsOfType(GetType()).Length == 1) 
        {
            first = true;
        }

        if(!first) 
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Created in Start even when ads are off, because OnSceneLoaded calls Hide on it for every
    /// scene.
    /// </summary>
    BannerView bannerView;
        /// <summary>
        /// Order matters here: the transport listener and saved flags are set before the banner
        /// decision, the arrays and language before any scene uses them, and the packages are
        /// allocated before the Sending timer sends its first package.
        /// </summary>
        void Start()
        {
            _AdmobMediator = GetComponent<AdmobMediator>();
            _AdmobMediatorInterst = GetComponent<AdmobMediatorInterst>();

            Application.targetFrameRate = 60;
            _GBtScr = GameObject.Find("GBtObj").GetComponent<GBtScr>();
            // Every byte array the transport receives is routed to OnRealTimeMessageReceived.
            _GBtScr.GBt_SetRecieveListener(OnRealTimeMessageReceived);
            // Defaults make a fresh install show ads and not be the full version.
            IsAdsOn = PlayerPrefs.GetInt("IsAdsOn", 1) == 1;
            IsFullVersion = PlayerPrefs.GetInt("IsFullVersion", 0) == 1;
            bannerView = new BannerView("ca-app-pub-0000000000000000/0000000000", AdSize.Banner, AdPosition.Top);
            request = new AdRequest.Builder().Build();
            
            if (IsAdsOn)
            {
                // The banner is loaded but hidden at once; OnSceneLoaded shows it only in the menu
                // scenes.
                bannerView.LoadAd(request);
                bannerView.Hide();
            }


            // Init runs before Get for each key, and the array read back replaces the field, so
            // the saved data, not the inspector, decides contents and length.
            UniScrs.PlayerPrefsIntArrayInit("SpellsArray", SpellsArray.Length);
            SpellsArray = UniScrs.PlayerPrefsIntArrayGet("SpellsArray");

            UniScrs.PlayerPrefsIntArrayInit("LevelsArray", 10);
            LevelsArray = UniScrs.PlayerPrefsIntArrayGet("LevelsArray");

            UniScrs.PlayerPrefsIntArrayInit("WeaponsLevelsArray", 20);
            WeaponsLevelsArray = UniScrs.PlayerPrefsIntArrayGet("WeaponsLevelsArray");

            // GetLanguage returns "Error" when the Android call fails, which, like every value
            // other than "ru", ends up as "en".
            lang_os = GetLanguage();
            if (lang_os == "ru")
            {
                lang_os = "ru"; 
            }
            else
            {
                lang_os = "en";
            }

            // In the Windows editor the language is forced to "ru" regardless of the device
            // locale.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                lang_os = "ru";
            }

            language = new IniParser2("lang");
            Almazes = PlayerPrefs.GetInt("Almazes", 0);
            // Subscribed in Start, so the handler runs for scenes loaded after this point; because
            // the object persists, it stays subscribed for the rest of the session.
            SceneManager.sceneLoaded += OnSceneLoaded;

            // Ten calls per second starting immediately; Sending itself does nothing outside a
            // multiplayer game scene.
            InvokeRepeating("Sending", 0f, 0.1f);

            // 2048 bytes hold the hero header plus every zombie and item record; 64 bytes is
            // enough for the two-byte scene message.
            WritePackage = new BluetoothWritePackage(1024 * 2);
            ReadPackage = new BluetoothReadPackage();

            WriteMiniPackage = new BluetoothWritePackage(64);
            ReadMiniPackage = new BluetoothReadPackage();

        // Trace: first launch reads default 1 and stores 2, second reads 2 and stores 3, third
        // reads 3 and shows the rate prompt; later launches skip it.
        CountRuns = PlayerPrefs.GetInt("CountRuns", 1);

        if (CountRuns == 3)
        {
            RateUsObj.SetActive(true);
        }

        CountRuns++;

        PlayerPrefs.SetInt("CountRuns", CountRuns);

        // Reloads the banner every 20 seconds after an initial 20-second delay; LoadBanner checks
        // IsAdsOn each time.
        InvokeRepeating("LoadBanner", 20f, 20f);


            //IAP
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // Non-consumable no-ads product; shop1 below is consumable so gems can be bought
        // repeatedly, and shop2 is a non-consumable full-version unlock.
        builder.AddProduct("no_ads_id", ProductType.NonConsumable, new IDs
        {
            { "no_ads", "GooglePlay" },
        });

        builder.AddProduct("shop1_id", ProductType.Consumable, new IDs
        {
            { "shop1", "GooglePlay" },
        });

        builder.AddProduct("shop2_id", ProductType.NonConsumable, new IDs
        {
            { "shop2", "GooglePlay" },
        });

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Needs OnInitialized to have run first, because _controller is only assigned there.
    /// </summary>
    public void Purchase()
    {
        _controller.InitiatePurchase("no_ads_id");
    }

    public void Purchase2()
    {
        _controller.InitiatePurchase("shop1_id");
    }

    public void Purchase3()
    {
        _controller.InitiatePurchase("shop2_id");
    }

    /// <summary>
    /// Store controller handed over by Unity IAP once initialisation succeeds.
    /// </summary>
    IStoreController _controller;

    public void OnInitialized(IStoreController controller, IExtensionProvider provider)
    {
        _controller = controller;
    }

    public void RestorePurchase()
    {
    }

        /// <summary>
        /// Each product id is checked in its own block, the reward is saved with PlayerPrefs.Save,
        /// and Complete is returned so the store treats the purchase as finished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {

            // Ordinal comparison: the id must match the string registered in Start exactly,
            // including case.
            if(string.Equals(args.purchasedProduct.definition.id, "no_ads_id", StringComparison.Ordinal))
            {
                if (isSound)
                {
                    PlaySound(18);
                }

            // Button effects are only shown in the level menu, where the purchase buttons exist;
            // the saved flags below apply in any scene.
            if (SceneManager.GetActiveScene().name == "Levels_level")
            {
                GameObject _Bt = GameObject.Find("IapNoAdsBt");
                if (_Bt != null)
                {
                    GameObject _GOP = Instantiate(ParticlesObj[1], _Bt.transform.position, Quaternion.identity);
                    _GOP.transform.SetParent(GameObject.Find("Canvas").transform);
                    _Bt.SetActive(false);
                }

                bannerView.Hide();
            }

            // Storing 0 makes later launches read IsAdsOn as false in Start and skip loading the
            // banner.
            IsAdsOn = false;
            PlayerPrefs.SetInt("IsAdsOn", 0);
            PlayerPrefs.Save();
            }

            if (string.Equals(args.purchasedProduct.definition.id, "shop1_id", StringComparison.Ordinal))
        {
            if (isSound)
              {
                PlaySound(18);
              }

            if (SceneManager.GetActiveScene().name == "Levels_level")
            {
                GameObject _Bt = GameObject.Find("IapAlmazesBt");
                // Plays the particle effect at the gem purchase button and parents it to the
                // Canvas so it renders in the UI.
                GameObject _GOP = Instantiate(ParticlesObj[1], _Bt.transform.position, Quaternion.identity);
                _GOP.transform.SetParent(GameObject.Find("Canvas").transform);
            }

            // Adds 100 gems, e.g. a balance of 20 becomes 120, and saves it immediately.
            Almazes += 100;
            PlayerPrefs.SetInt("Almazes", Almazes);
            PlayerPrefs.Save();
        }

            // Declared outside the scene check so the second check further down can refresh the
            // same two buttons.
            GameObject _Bt1 = null;
            GameObject _Bt2 = null;

            if (string.Equals(args.purchasedProduct.definition.id, "shop2_id", StringComparison.Ordinal))
            {
            if (isSound)
              {
                PlaySound(18);
              }

            if (SceneManager.GetActiveScene().name == "Levels_level")
            {
                _Bt1 = GameObject.Find("LevelsBt");
                _Bt2 = GameObject.Find("WeaponsBt");
                GameObject _GOP = Instantiate(ParticlesObj[1], _Bt1.transform.position, Quaternion.identity);
                _GOP.transform.SetParent(GameObject.Find("Canvas").transform);
                GameObject _GOP2 = Instantiate(ParticlesObj[1], _Bt2.transform.position, Quaternion.identity);
                _GOP2.transform.SetParent(GameObject.Find("Canvas").transform);
            }

                // The full-version purchase also removes ads, so it sets both flags and hides the
                // banner.
                IsFullVersion = true;
                PlayerPrefs.SetInt("IsFullVersion", 1);

                if (bannerView != null)
                {
                    bannerView.Hide();
                }
                
                IsAdsOn = false;
                PlayerPrefs.SetInt("IsAdsOn", 0);
                PlayerPrefs.Save();
            
           

            // The two menu buttons are refreshed only after IsFullVersion is stored, so they run
            // with the new value.
            if (SceneManager.GetActiveScene().name == "Levels_level")
            {
                _Bt1.GetComponent<LevelsBtScr>().Refresh();
                _Bt2.GetComponent<WeaponsBtScr>().Refresh();
            }
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnInitializeFailed(InitializationFailureReason reason)
        {
         
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
         
        }

        //РЕКЛАМА
        public void LoadBanner()
        {
            if (IsAdsOn)
            {
                bannerView.LoadAd(request);
            }
        }

        /// <summary>
        /// Plays the click sound, then opens the given URL in the system handler.
        /// </summary>
        public void UrlOwnAd(string _url)
        {
            if (isSound)
            {
                PlaySound(25);
            }

            Application.OpenURL(_url);
        }

        public void WatchVideoAd()
        {
            ShowRewardedAd();
        }

        /// <summary>
        /// Shows the rewarded video only when the mediator reports one is loaded; otherwise the
        /// call does nothing and nothing is queued.
        /// </summary>
        public void ShowRewardedAd()
        {
            if (_AdmobMediator.isLoaded())
            {
                _AdmobMediator.ShowAd();
            }
        }

        /// <summary>
        /// Unlike the rewarded video, the interstitial is also gated by IsAdsOn, so it never
        /// appears after a no-ads or full-version purchase.
        /// </summary>
        public void ShowInterAd()
        {
            if (IsAdsOn)
            {
                if (_AdmobMediatorInterst.isLoaded())
                {
                    _AdmobMediatorInterst.ShowAd();
                }
            }
        }

        /// <summary>
        /// Runs on every scene load: the banner is hidden first and then shown again only in
        /// Multipl_level, Levels_level and Hero_level when ads are on.
        /// </summary>
        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            bannerView.Hide();

            // Contains matches every game scene (Game_level, Game_level2 to Game_level5).
            if (scene.name.Contains("Game_level"))
            {
                // Spawns the local hero at a fixed position; removing "(Clone)" lets later lookups
                // by the prefab's name find it, as the Find for "Hero1Obj" below does.
                GameObject _GO = Instantiate(HeroObjToCreate, new Vector3(669, -230, 0), Quaternion.identity);
                _GO.name = _GO.name.Replace("(Clone)", "");

                // Restarting the ID counter means network IDs issued by GetID begin at 1 again in
                // each match.
                ID = 0;
                Money = 0;
                Money2 = 0;
                if(SpellsArray[11] == 1)
                {
                    Money = 75;
                }
                _GameManagerScr = GameObject.Find("GameManager").GetComponent<GameManagerScr>();
                HeroObj = GameObject.Find("Hero1Obj");

                for (int i=0;i< BuyArray.Length;i++)
                {
                    BuyArray[i] = 0;
                    BuyArray2[i] = 0;
                }

                isPaused = false;

                // Single player gets a bot near the hero: integer Random.Range excludes its upper
                // bound, so the offset is x in [-200, 199] and y in [-100, 99].
                if(!isMultiplayer)
                {
                    GameObject _GO2 = Instantiate(BotObj, HeroObj.transform.position + new Vector3(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-100, 100)), Quaternion.identity);
                    _GO2.name = _GO2.name.Replace("(Clone)", "");
                }
            }

            if (scene.name == "Multipl_level")
            {
                if (IsAdsOn)
                {
                    bannerView.Show();
                }
            }

            if (scene.name == "Levels_level")
            {
                if (IsAdsOn == false)
                {
                    GameObject _Bt = GameObject.Find("IapNoAdsBt");
                    if (_Bt != null)
                    {
                        _Bt.SetActive(false);
                    }
                }
                else
                {
                    bannerView.Show();
                }

                // Cached here and reused by Update each frame while this scene is active.
                RewardAdBt = GameObject.Find("VideoAdsBt");

                if (_AdmobMediator.isLoaded())
                {
                    
                    RewardAdBt.SetActive(true);
                }
                else
                {
                    RewardAdBt.SetActive(false);
                }

                // Multiplayer uses label "val51" instead of "val50", and only the server keeps the
                // Play button, so only the host can start a level.
                if(isMultiplayer)
                {
                    TMP_Text _LevelsTx = GameObject.Find("LevelsTx").GetComponent<TextMeshProUGUI>();
                    _LevelsTx.text = language.GetSetting(lang_os, "val51");
                    // PlayBt is looked up only in multiplayer, which is the only case in which
                    // Update reads it.
                    PlayBt = GameObject.Find("PlayBt");
                    if(!isServer)
                    {
                        PlayBt.SetActive(false);
                    }
                } else
                {
                    TMP_Text _LevelsTx = GameObject.Find("LevelsTx").GetComponent<TextMeshProUGUI>();
                    _LevelsTx.text = language.GetSetting(lang_os, "val50");
                }


               
            }

            if (scene.name == "Hero_level")
            {
                if (IsAdsOn)
                {
                    bannerView.Show();
                }
            }
        }

    /// <summary>
    /// Per-frame polling of the connection, ad state, game object lists, the multiplayer Play
    /// button and music.
    /// </summary>
    private void Update()
    {
        // Called every frame while the transport is disconnected; OnPeersDisconnected's own checks
        // keep it from opening a second window.
        if(!_GBtScr.isConnected)
        {
            OnPeersDisconnected();
        }
    
        if (SceneManager.GetActiveScene().name == "Levels_level")
        {
            // Mirrors the rewarded-ad availability onto the button each frame in the level menu.
            if (_AdmobMediator.isLoaded())
            {

                RewardAdBt.SetActive(true);
            }
            else
            {
                RewardAdBt.SetActive(false);
            }

            // A finished rewarded video adds 5 gems, saves them, shows a particle at the gem icon
            // and plays the reward sound 0.2 s later.
            if(_AdmobMediator.isRewarded())
            {
                Almazes += 5;
                PlayerPrefs.SetInt("Almazes", Almazes);
                PlayerPrefs.Save();

                GameObject _GO = Instantiate(Particle, GameObject.Find("AlmazImg").transform.position, Quaternion.identity);
                _GO.transform.SetParent(GameObject.Find("Canvas").transform);
                Invoke("PlaySound_18", 0.2f);
            }
        }

            if (SceneManager.GetActiveScene().name.Contains("Game_level"))
        {
            // These lists are the snapshot SendMess serializes and the receive handler matches IDs
            // against.
            FindedZombies = UniScrs.FindTransformsWithTag("Zombies");
            FindedItems = GameObject.FindGameObjectsWithTag("Items");
            // Pause state follows whether the pause window clone exists, so closing that window
            // unpauses without any other call.
            isPaused = GameObject.Find("WindowPauseObj(Clone)") != null;
            
        }

        // Reset each frame so the receive handler applies at most one full server snapshot per
        // frame; any further type-1 packets in that frame are skipped whole.
        isNewFrame = true;
        if (SceneManager.GetActiveScene().name == "Levels_level" && isMultiplayer)
        {
            if(PlayBt.activeSelf)
            {
                // Level 0 is always playable; later levels need their LevelsArray entry to be 1.
                if (LevelsArray[LevelIndex] == 1 || LevelIndex == 0)
                {
                    PlayBt.GetComponent<Button>().interactable = true;
                }
                else
                {
                    PlayBt.GetComponent<Button>().interactable = false;
                }
            }
            

            // Shows the player-left window when signed in to the platform's social service and no
            // object tagged "Loader" exists.
            if (isMultiplayer && Social.localUser.authenticated && UniScrs.CountObjectsWithTag("Loader") == 0)
            {
                GameObject _GO5 = UniScrs.CreateUIObject(PlayerLeftObj, new Vector3(), 0, new Vector3());
            }
        }

            // Game scenes play track 0 once the wave countdown reaches 0 and track 1 otherwise;
            // tracks 26 and 27 are left alone while playing, and music is only restarted when none
            // of these is playing, so the every-frame check does not restart the loop.
            if (isSound)
            {
            if (SceneManager.GetActiveScene().name.Contains("Game_level") && GameObject.Find("GameManager").GetComponent<GameManagerScr>().TimeToWave <= 0)
            {
                if (!SoundManager.isMusicPlaying(Sounds[0]) && !SoundManager.isMusicPlaying(Sounds[26]) && !SoundManager.isMusicPlaying(Sounds[27]))
                {
                    SoundManager.StopAllMusic();
                    SoundManager.PlayMusic(Sounds[0], 1, true, true);
                }
            }
            else
            {

                if (!SoundManager.isMusicPlaying(Sounds[1]) && !SoundManager.isMusicPlaying(Sounds[26]) && !SoundManager.isMusicPlaying(Sounds[27]))
                {
                    SoundManager.StopAllMusic();
                    SoundManager.PlayMusic(Sounds[1], 1, true, true);
                }
            }
            }
            else
            {
                // With sound off, all music is stopped every frame.
                SoundManager.StopAllMusic();
            }
       
      

    }

        /// <summary>
        /// Runs every 0.1 s from InvokeRepeating: the server sends the full snapshot (type 1), the
        /// client sends only its own hero (type 3).
        /// </summary>
        void Sending()
    {
        if(SceneManager.GetActiveScene().name.Contains("Game_level") && isMultiplayer)
        {
            if (isServer)
            {
                SendMess();
            }

            if (!isServer)
            {
                SendMessFromClient();
            }
        }
    }

    /// <summary>
    /// Layout after type byte 3: x and y, weapon byte, state bits, spell bits, MaxHp, Hp, then six
    /// weapon levels; HeroRecieved reads exactly this sequence.
    /// </summary>
    public void SendMessFromClient()
    {
        // Position becomes an offset from CenterXY before the cast to ushort.
        Hero1XY = new Vector2(HeroObj.transform.position.x, HeroObj.transform.position.y) - CenterXY;

        WritePackage.StartPackage();
        WritePackage.AddBytes((byte)3);
        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)Hero1XY.x, 255));
        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)Hero1XY.y, 255));
        WritePackage.AddBytes((byte)HeroObj.GetComponent<HeroScr>().Weapon);

        // Eight flags packed into one byte: index 0 is facing left, 1 shooting, 2 dead. The
        // receiver rebuilds a BitArray from the byte and reads the same indexes.
        System.Collections.BitArray bits = new System.Collections.BitArray(new bool[] { !HeroObj.GetComponent<HeroScr>().IsRight, HeroObj.GetComponent<HeroScr>().isShooting, HeroObj.GetComponent<HeroScr>().isDie, false, false, false, false, false });
        WritePackage.AddBytes(UniScrs.ConvertToByte(bits));

        // Index 0 is spell 16 and index 1 is spell 17; the receiver stores them as the remote
        // hero's Spells[0] and Spells[1].
        System.Collections.BitArray BitsSpells = new System.Collections.BitArray(new bool[] { SpellsArray[16] == 1, SpellsArray[17] == 1, false, false, false, false, false, false });
        WritePackage.AddBytes(UniScrs.ConvertToByte(BitsSpells));

        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)HeroObj.GetComponent<HeroScr>().MaxHp, 255));
        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)HeroObj.GetComponent<HeroScr>().Hp, 255));
        WritePackage.AddBytes((byte)WeaponsLevelsArray[0]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[1]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[2]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[3]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[4]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[5]);
        WritePackage.EndPackage();
        GoogleSendMess(WritePackage.Array);
    }


    /// <summary>
    /// Component cache reused across the zombie loop in SendMess instead of a local per iteration.
    /// </summary>
    ZombieScr FindedZombies_ZombieScr;

    /// <summary>
    /// Server snapshot: the same hero header as the client packet but with type 1, then a zombie
    /// count and records, then an item count and records; the receive branch for type 1 reads the
    /// three sections in this order.
    /// </summary>
    public void SendMess()
    {
        Hero1XY = new Vector2(HeroObj.transform.position.x, HeroObj.transform.position.y) - CenterXY;

        WritePackage.StartPackage();
        WritePackage.AddBytes((byte)1);
        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)Hero1XY.x, 255));
        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)Hero1XY.y, 255));
        WritePackage.AddBytes((byte)HeroObj.GetComponent<HeroScr>().Weapon);

        System.Collections.BitArray bits = new System.Collections.BitArray(new bool[] { !HeroObj.GetComponent<HeroScr>().IsRight, HeroObj.GetComponent<HeroScr>().isShooting, HeroObj.GetComponent<HeroScr>().isDie, false, false, false, false, false });
        WritePackage.AddBytes(UniScrs.ConvertToByte(bits));

        System.Collections.BitArray BitsSpells = new System.Collections.BitArray(new bool[] { SpellsArray[16] == 1, SpellsArray[17] == 1, false, false, false, false, false, false });
        WritePackage.AddBytes(UniScrs.ConvertToByte(BitsSpells));

        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)HeroObj.GetComponent<HeroScr>().MaxHp, 255));
        WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)HeroObj.GetComponent<HeroScr>().Hp, 255));

        WritePackage.AddBytes((byte)WeaponsLevelsArray[0]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[1]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[2]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[3]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[4]);
        WritePackage.AddBytes((byte)WeaponsLevelsArray[5]);

        // The count is written as one byte and the receiver loops that many times over the
        // records.
        WritePackage.AddBytes((byte)FindedZombies.Length);
        for (int i = 0; i < FindedZombies.Length; i++)
        {
            FindedZombies_ZombieScr = FindedZombies[i].GetComponent<ZombieScr>();
            // Zombie record: ID, x, y as ushorts, a flag byte, Dmg, DmgPower, AttackDistance,
            // Cost, TypeZombie and ScinIndex as bytes. Coordinates here are plain ushort casts,
            // unlike the hero and item coordinates, but the receiver reads all of them with
            // ReadUShort.
            WritePackage.AddBytes((FindedZombies[i].GetComponent<IDScr>().ID));
            WritePackage.AddBytes((ushort)SetCenterPosition(FindedZombies[i].position).x);
            WritePackage.AddBytes((ushort)SetCenterPosition(FindedZombies[i].position).y);

            // Flags: 0 sprite flipped, 1 attack animation playing, 2 isMig, 3 spell animation
            // playing; the receiver reads the same indexes.
            System.Collections.BitArray Zomb_bits = new System.Collections.BitArray(new bool[] { UniScrs.GetAnimFlipX(FindedZombies[i].gameObject), UniScrs.isAnimName(FindedZombies[i].gameObject, FindedZombies_ZombieScr.AttackAnim), FindedZombies_ZombieScr.isMig, UniScrs.isAnimName(FindedZombies[i].gameObject, FindedZombies_ZombieScr.SpellAnim), false, false, false, false });
            WritePackage.AddBytes(UniScrs.ConvertToByte(Zomb_bits));

            WritePackage.AddBytes((byte)FindedZombies_ZombieScr.Dmg);
            WritePackage.AddBytes((byte)FindedZombies_ZombieScr.DmgPower);
            WritePackage.AddBytes((byte)FindedZombies_ZombieScr.AttackDistance);
            WritePackage.AddBytes((byte)FindedZombies_ZombieScr.Cost);
            WritePackage.AddBytes(FindedZombies_ZombieScr.TypeZombie);
            WritePackage.AddBytes((byte)FindedZombies_ZombieScr.ScinIndex);
        }

        // Item record: ID, TypeItem, x and y, then Hp as one byte, matching the receiver's read
        // order.
        WritePackage.AddBytes((byte)FindedItems.Length);

        for (int i = 0; i < FindedItems.Length; i++)
        {
            WritePackage.AddBytes((FindedItems[i].GetComponent<IDScr>().ID));
            WritePackage.AddBytes(FindedItems[i].GetComponent<ItemScr>().TypeItem);
            WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)SetCenterPosition(FindedItems[i].transform.position).x,255));
            WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)SetCenterPosition(FindedItems[i].transform.position).y,255));
            WritePackage.AddBytes((byte)FindedItems[i].GetComponent<ItemScr>().Hp);
        }  

        WritePackage.EndPackage();
        GoogleSendMess(WritePackage.Array,false);
        }

    /// <summary>
    /// Marks this side as host, shows the loader and asks the transport to create the server.
    /// </summary>
    void GoogleCreateServer()
    {
        isMultiplayer = true;
        isServer = true;
        _LoaderObj = UniScrs.CreateUIObject(LoaderObj, new Vector3(), 0, new Vector3());
        _GBtScr.GBt_ServerCreate();
    }

    /// <summary>
    /// Marks this side as client and opens the client connection scene with the click sound.
    /// </summary>
    void GoogleClient()
    {
        isMultiplayer = true;
        isServer = false;
        LoadScene("MultiplClient_level");
    }

    void GoogleRandomConnect()
    {
        isMultiplayer = true;
        _LoaderObj = UniScrs.CreateUIObject(LoaderObj, new Vector3(), 0, new Vector3());
    }

    /// <summary>
    /// Hands the bytes straight to the transport.
    /// </summary>
    public void GoogleSendMess(byte[] mess, bool isSafeSending = true)
    {
        _GBtScr.GBt_SendMessage(mess);
    }

    /// <summary>
    /// Routed through the GeneralScr on the object named "GeneralObj", by method name via Invoke,
    /// rather than running on this instance.
    /// </summary>
    public void RunGoogleCreate()
    {
        GameObject GeneralObj = GameObject.Find("GeneralObj");
        GeneralObj.GetComponent<GeneralScr>().Invoke("GoogleCreateServer", 0f);
    }

    public void RunGoogleConnect()
    {
        GameObject GeneralObj = GameObject.Find("GeneralObj");
        GeneralObj.GetComponent<GeneralScr>().Invoke("GoogleClient", 0f);
    }

    public void RunGoogleRandomConnect()
    {
        GameObject GeneralObj = GameObject.Find("GeneralObj");
        GeneralObj.GetComponent<GeneralScr>().Invoke("GoogleRandomConnect", 0f);
    }

    public void LeaveRoom()
    {
    }

    /// <summary>
    /// The transport is only asked to disconnect outside the Windows editor and while in
    /// multiplayer; the flags are cleared on the GeneralObj instance in every case.
    /// </summary>
    public void FullDisconnect()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
         if(isMultiplayer)
            {
                _GBtScr.Disconnect();
            }
        }

        GeneralScr GeneralObj = GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
        GeneralObj.isServer = false;
        GeneralObj.isMultiplayer = false;
    }

    public void OnRoomSetupProgress(float percent)
    {
        LogText("\n Load room"+percent);
    }

    /// <summary>
    /// On success the level menu loads; on failure every "Loader" object is removed and the error
    /// window is shown.
    /// </summary>
    public void OnRoomConnected(bool success)
    {
        if (success)
        {
            LogText("\nRoom connected");
            SceneManager.LoadScene("Levels_level");
        }
        else
        {
            LogText("\nRoom fail connect");
            UniScrs.DestroyObjectWithTag("Loader");
            UniScrs.CreateUIObject(ErrorConnectionObj, new Vector3(), 0, new Vector3());
        }
    }

    public void OnLeftRoom()
    {
        LogText("\nOnLeftRoom");
    }

    /// <summary>
    /// Acts only in a multiplayer game scene that is not paused and has no disconnect window yet:
    /// it shows the end window and awards floor(kills / 30) gems, plus the current wave number if
    /// spell 10 is owned. E.g. 95 kills at wave 4 with spell 10 gives 3 + 4 = 7 gems.
    /// </summary>
    public void OnPeersDisconnected()
    {
        if (SceneManager.GetActiveScene().name.Contains("Game_level") && isPaused == false && isMultiplayer && GameObject.Find("WindowDisconnectObj(Clone)") == null)
        {
            GameManagerScr GameManagerScr1 = GameObject.Find("GameManager").GetComponent<GameManagerScr>();
            GameObject _GO2 = UniScrs.CreateUIObject(DisconnectWindowObj, new Vector3(), 0, new Vector3());
            _GO2.GetComponent<GetChilds>().Childs[0].GetComponent<CounterScr>().TargetNumber = GameManagerScr1.KilledZombies;
            GameManagerScr1.AlmazesCollected = Mathf.Floor(GameManagerScr1.KilledZombies / 30);
            _GO2.GetComponent<GetChilds>().Childs[1].GetComponent<CounterScr>().TargetNumber = GameManagerScr1.AlmazesCollected + (SpellsArray[10] == 1 ? GameManagerScr1.CurrentWave : 0);
            Almazes += (int)GameManagerScr1.AlmazesCollected + (SpellsArray[10] == 1 ? GameManagerScr1.CurrentWave : 0);

            if (SpellsArray[10] == 1)
            {
                _GO2.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                TMP_Text _LevelsTx = _GO2.GetComponent<GetChilds>().Childs[2].GetComponent<TextMeshProUGUI>();
                _LevelsTx.text = "= " + GameManagerScr1.CurrentWave;
            }


            // Setting isPaused, together with the window check above, keeps the reward from being
            // granted again on the following frames.
            isPaused = true;

            PlayerPrefs.SetInt("Almazes", Almazes);
            PlayerPrefs.Save();
        }

        LogText("\nOnPeersDisconnected");
    }

    public void LogText(string _text)
    {
    }

    /// <summary>
    /// Ignored while the transport is disconnected. The first byte selects the message type; types
    /// 1 to 5 apply only in game scenes, and type 6 changes scene from anywhere.
    /// </summary>
    public void OnRealTimeMessageReceived(byte[] data)
    {
        if (_GBtScr.isConnected)
        {

            byte b = 0;
        GameObject zombie = null;

        ReadPackage.StartRead(data);
        b = ReadPackage.ReadByte();
        _GBtScr.GBt_Debug("ReadByte " + b);
        //hero

        if (b == 1)
        {
                if (SceneManager.GetActiveScene().name.Contains("Game_level"))
                {
                    // Only the first snapshot per frame is applied; isNewFrame is set again by the
                    // next Update.
                    if (isNewFrame)
                    {
                        isNewFrame = false;

                        // Consumes the hero header, leaving the read position at the zombie count.
                        HeroRecieved();

                        int sum = ReadPackage.ReadByte();

                        // Collects every zombie ID in this snapshot for the removal pass after the
                        // loop.
                        ushort[] IDs = new ushort[sum];

                        for(int i=0; i<sum;i++)
                    {
                        ushort _ID = ReadPackage.ReadUShort();
                        ushort x = ReadPackage.ReadUShort();
                        ushort y = ReadPackage.ReadUShort();
                        System.Collections.BitArray bits = new System.Collections.BitArray(new byte[] { ReadPackage.ReadByte() });
                        float _dmg = ReadPackage.ReadByte();
                        float _dmgPower = ReadPackage.ReadByte();
                        float AttackDistance = ReadPackage.ReadByte();
                        byte Cost = ReadPackage.ReadByte();
                        byte TypeZombie = ReadPackage.ReadByte();
                        byte _scinIndex = ReadPackage.ReadByte();
                        zombie = null;

                            // Matches the incoming ID against zombies found this frame; a null
                            // result means the zombie is new on this side.
                            if (FindedZombies.Length > 0)
                            {
                                 zombie = GetObjectWithID(_ID, FindedZombies);
                            }

                            if ( FindedZombies.Length > 0 && zombie != null)
                        {
                            _Zombie_ZombieBScr = zombie.GetComponent<ZombieBScr>();
                            // The received position is given as the zombie's target, not set
                            // directly on its transform.
                            _Zombie_ZombieBScr.target = GetCenterPosition(x, y);

                            _Zombie_ZombieBScr.isFlipX = bits[0];

                            // The attack animation starts only when the bit is set and it is not
                            // already playing, so repeated snapshots do not restart it.
                            if (bits[1] && UniScrs.isAnimName(zombie, _Zombie_ZombieBScr.AttackAnim) == false)
                            {
                                UniScrs.SetAnim(zombie, _Zombie_ZombieBScr.AttackAnim, false, 1);
                                if (isSound)
                                {
                                    SoundManager.PlaySound(Sounds[24]);
                                }
                            } 

                            if (bits[3] && UniScrs.isAnimName(zombie, _Zombie_ZombieBScr.SpellAnim) == false)
                            {
                                UniScrs.SetAnim(zombie, _Zombie_ZombieBScr.SpellAnim, false, 1);
                                if (isSound)
                                {
                                    SoundManager.PlaySound(Sounds[24]);
                                }
                            } 

                            // Dmg, DmgPower, AttackDistance, Cost, type and skin from the packet
                            // are only applied here on the matched path; a zombie created below
                            // gets its target but not these values.
                            _Zombie_ZombieBScr.SetMig(bits[2]);

                            _Zombie_ZombieBScr.Dmg = _dmg;
                            _Zombie_ZombieBScr.DmgPower = _dmgPower;
                            _Zombie_ZombieBScr.AttackDistance = AttackDistance;
                            _Zombie_ZombieBScr.Cost = Cost;
                            _Zombie_ZombieBScr.TypeZombie = TypeZombie;
                            _Zombie_ZombieBScr.ScinIndex = _scinIndex;
                        }
                        else
                        {
                            // Creates the missing zombie far off screen at (-50000, -50000) with
                            // its target set to the sent position. TypeZombie picks a fixed
                            // ZombiesB index (e.g. type 2 uses 3, type 6 uses 15, type 16 uses
                            // 39); any unlisted type falls back to index 0. Only types 1, 6 and 16
                            // also apply the sent skin.
                            switch(TypeZombie)
                            {
                                case 1:
                                    zombie = UniScrs.CreateObject(ZombiesB[0], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    UniScrs.SetSkin(zombie, zombie.GetComponent<ZombieBScr>().RandomScins[_scinIndex]);
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 2:
                                    zombie = UniScrs.CreateObject(ZombiesB[3], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 3:
                                    zombie = UniScrs.CreateObject(ZombiesB[5], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 4:
                                    zombie = UniScrs.CreateObject(ZombiesB[7], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 5:
                                    zombie = UniScrs.CreateObject(ZombiesB[9], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 6:
                                    zombie = UniScrs.CreateObject(ZombiesB[15], new Vector3(-50000, -50000), 0, false);
                                    UniScrs.SetSkin(zombie, zombie.GetComponent<ZombieBScr>().RandomScins[_scinIndex]);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 7:
                                    zombie = UniScrs.CreateObject(ZombiesB[17], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 8:
                                    zombie = UniScrs.CreateObject(ZombiesB[19], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 9:
                                    zombie = UniScrs.CreateObject(ZombiesB[21], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 10:
                                    zombie = UniScrs.CreateObject(ZombiesB[23], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 11:
                                    zombie = UniScrs.CreateObject(ZombiesB[26], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 12:
                                    zombie = UniScrs.CreateObject(ZombiesB[27], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 13:
                                    zombie = UniScrs.CreateObject(ZombiesB[28], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 14:
                                    zombie = UniScrs.CreateObject(ZombiesB[29], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 15:
                                    zombie = UniScrs.CreateObject(ZombiesB[30], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                        break;
                                case 16:
                                    zombie = UniScrs.CreateObject(ZombiesB[39], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    UniScrs.SetSkin(zombie, zombie.GetComponent<ZombieBScr>().RandomScins[_scinIndex]);
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 17:
                                    zombie = UniScrs.CreateObject(ZombiesB[40], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 18:
                                    zombie = UniScrs.CreateObject(ZombiesB[41] , new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 19:
                                    zombie = UniScrs.CreateObject(ZombiesB[42], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 20:
                                    zombie = UniScrs.CreateObject(ZombiesB[43], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 21:
                                    zombie = UniScrs.CreateObject(ZombiesB[44], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 22:
                                    zombie = UniScrs.CreateObject(ZombiesB[45], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 23:
                                    zombie = UniScrs.CreateObject(ZombiesB[46], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 24:
                                    zombie = UniScrs.CreateObject(ZombiesB[47], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                case 25:
                                    zombie = UniScrs.CreateObject(ZombiesB[48], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                                default:
                                    zombie = UniScrs.CreateObject(ZombiesB[0], new Vector3(-50000, -50000), 0, false);
                                    zombie.GetComponent<IDScr>().ID = _ID;
                                    zombie.GetComponent<ZombieBScr>().target = GetCenterPosition(x, y);
                                    break;
                            }
                            
                       }

                            IDs[i] = _ID;
                    }

                    bool isFind = false;

                    // Any local zombie whose ID was not in this snapshot has its _Destroy method
                    // invoked, so the client keeps exactly the server's set.
                    for (int i = 0; i < FindedZombies.Length; i++)
                    {
                        isFind = false;
                        for (int ii = 0; ii < IDs.Length; ii++)
                        {
                            if (IDs[ii] == FindedZombies[i].GetComponent<IDScr>().ID)
                            {
                                isFind = true;
                                break;
                            }
                        }

                            if (isFind == false && FindedZombies[i] != null)
                            {
                                FindedZombies[i].GetComponent<ZombieBScr>().Invoke("_Destroy",0);
                            }
                    }

                        //ITEMS


                        int sum2 = ReadPackage.ReadByte();
                        ushort[] IDs_ = new ushort[sum2];

                        for (int i = 0; i < sum2; i++)
                        {
                            ushort _ID = ReadPackage.ReadUShort();
                        byte Type = ReadPackage.ReadByte();
                            ushort x = ReadPackage.ReadUShort();
                            ushort y = ReadPackage.ReadUShort();
                            byte Hp_ = ReadPackage.ReadByte();

                            // Known items are moved straight to the sent position (no target) and
                            // take the sent Hp.
                            if (FindedItems.Length > 0 && CheckID(_ID, FindedItems) == true)
                        {
                            GameObject _GOItem = GetObjectWithID(_ID, FindedItems);
                            _GOItem.transform.position = GetCenterPosition(x, y);
                            _GOItem.GetComponent<ItemScr>().Hp = Hp_;
                        }
                        else
                        {
                                // New items are placed directly at the sent position: types 1 to 4
                                // use ZombiesB 11 to 14, type 5 uses 25, types 6 to 8 use 36 to
                                // 38, types 9 to 12 use 59 to 62, and anything else uses 11.
                                switch (Type)
                                {
                                    case 1:
                                        UniScrs.CreateObject(ZombiesB[11], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 2:
                                        UniScrs.CreateObject(ZombiesB[12], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 3:
                                        UniScrs.CreateObject(ZombiesB[13], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 4:
                                        UniScrs.CreateObject(ZombiesB[14], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 5:
                                        UniScrs.CreateObject(ZombiesB[25], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 6:
                                        UniScrs.CreateObject(ZombiesB[36], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 7:
                                        UniScrs.CreateObject(ZombiesB[37], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 8:
                                        UniScrs.CreateObject(ZombiesB[38], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 9:
                                        UniScrs.CreateObject(ZombiesB[59], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 10:
                                        UniScrs.CreateObject(ZombiesB[60], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 11:
                                        UniScrs.CreateObject(ZombiesB[61], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    case 12:
                                        UniScrs.CreateObject(ZombiesB[62], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                    default:
                                        UniScrs.CreateObject(ZombiesB[11], GetCenterPosition(x, y), 0, false).GetComponent<IDScr>().ID = _ID;
                                        break;
                                }
                            }

                            IDs_[i] = _ID;
                    }

                    bool isFind2 = false;

                    // Items absent from the snapshot are destroyed immediately with Destroy rather
                    // than through a component method.
                    for (int i = 0; i < FindedItems.Length; i++)
                    {
                        isFind2 = false;
                        for (int ii = 0; ii < IDs_.Length; ii++)
                        {
                            if (IDs_[ii] == FindedItems[i].GetComponent<IDScr>().ID)
                            {
                                isFind2 = true;
                                break;
                            }
                        }

                        if (isFind2 == false)
                        {
                            Destroy(FindedItems[i]);
                        }
                    }
                        }
                }
            
            
        }

        // Remote shot: weapon number (1-based) and a rotation in degrees. Bullets spawn at the
        // remote hero plus (55, 67), with x mirrored when facing left, and use the local hero's
        // weapon tables with the remote hero's weapon levels.
        if (b == 2)
        {
                if (SceneManager.GetActiveScene().name.Contains("Game_level"))
                {
                    int WeaponIndex = ReadPackage.ReadByte();
                    int Rotation = ReadPackage.ReadUShort();
                    if (HeroB != null)
                    {
                        if (WeaponIndex != 3)
                        {
                            GameObject _GO1 = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().Bullets[0], HeroB.transform.position + new Vector3(55 * (HeroB.GetComponent<HeroBScr>().IsRight ? 1 : -1), 67f), 0, false);

                            _GO1.transform.localRotation = Quaternion.Euler(0, 0, Rotation);
                            // Worked example: WeaponsDmg 10, remote level 3, koef 0.4 gives 10 +
                            // 10*3*0.4 = 22.
                            _GO1.GetComponent<BulletScr>().Dmg = HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] + HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] * HeroB.GetComponent<HeroBScr>().GetWeaponsLevelsArray[WeaponIndex - 1] * WeaponsDmgKoefArray[WeaponIndex - 1];

                            _GO1.GetComponent<SpriteRenderer>().sprite = _GO1.GetComponent<BulletScr>().BulletsSprites[WeaponIndex - 1];

                            // Spells[1] comes from the sender's spell-17 bit, which makes this
                            // bullet heal.
                            if (HeroB != null && HeroB.GetComponent<HeroBScr>().Spells[1] == true)
                            {
                                _GO1.GetComponent<BulletScr>().IsHeal = true;
                            }

                            // Muzzle effect offset per weapon, mirrored by facing, and parented to
                            // the remote hero so it moves with it.
                            GameObject _GO = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().Effects[WeaponIndex - 1], HeroB.transform.position + new Vector3(HeroObj.GetComponent<HeroScr>().EffectDeltaX[WeaponIndex - 1] * (HeroB.GetComponent<HeroBScr>().IsRight ? 1 : -1), HeroObj.GetComponent<HeroScr>().EffectDeltaY[WeaponIndex - 1]), 0, !HeroB.GetComponent<HeroBScr>().IsRight);
                            _GO.transform.SetParent(HeroB.transform);
                        }
                        else
                        {
                            // Weapon 3 ignores the sent rotation and fires three bullets at 0, 10
                            // and -10 degrees, mirrored by facing.
                            GameObject _GO1 = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().Bullets[0], HeroB.transform.position + new Vector3(55 * (HeroB.GetComponent<HeroBScr>().IsRight ? 1 : -1), 67f), 0, false);
                            _GO1.GetComponent<BulletScr>().Dmg = HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] + HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] * HeroB.GetComponent<HeroBScr>().GetWeaponsLevelsArray[WeaponIndex - 1] * WeaponsDmgKoefArray[WeaponIndex - 1];
                            _GO1.GetComponent<SpriteRenderer>().sprite = _GO1.GetComponent<BulletScr>().BulletsSprites[WeaponIndex - 1];
                            _GO1.transform.localRotation = UniScrs.AngleFlipX(0, !HeroB.GetComponent<HeroBScr>().IsRight);

                            _GO1 = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().Bullets[0], HeroB.transform.position + new Vector3(55 * (HeroB.GetComponent<HeroBScr>().IsRight ? 1 : -1), 67f), 0, false);
                            _GO1.GetComponent<BulletScr>().Dmg = HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] + HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] * HeroB.GetComponent<HeroBScr>().GetWeaponsLevelsArray[WeaponIndex - 1] * WeaponsDmgKoefArray[WeaponIndex - 1];
                            _GO1.GetComponent<SpriteRenderer>().sprite = _GO1.GetComponent<BulletScr>().BulletsSprites[WeaponIndex - 1];
                            _GO1.transform.localRotation = UniScrs.AngleFlipX(10, !HeroB.GetComponent<HeroBScr>().IsRight);

                            _GO1 = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().Bullets[0], HeroB.transform.position + new Vector3(55 * (HeroB.GetComponent<HeroBScr>().IsRight ? 1 : -1), 67f), 0, false);
                            _GO1.GetComponent<BulletScr>().Dmg = HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] + HeroObj.GetComponent<HeroScr>().WeaponsDmg[WeaponIndex - 1] * HeroB.GetComponent<HeroBScr>().GetWeaponsLevelsArray[WeaponIndex - 1] * WeaponsDmgKoefArray[WeaponIndex - 1];
                            _GO1.GetComponent<SpriteRenderer>().sprite = _GO1.GetComponent<BulletScr>().BulletsSprites[WeaponIndex -1];
                            _GO1.transform.localRotation = UniScrs.AngleFlipX(-10, !HeroB.GetComponent<HeroBScr>().IsRight);

                            GameObject _GO = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().Effects[WeaponIndex - 1], HeroB.transform.position + new Vector3(HeroObj.GetComponent<HeroScr>().EffectDeltaX[WeaponIndex - 1] * (HeroB.GetComponent<HeroBScr>().IsRight ? 1 : -1), HeroObj.GetComponent<HeroScr>().EffectDeltaY[WeaponIndex - 1]), 0, !HeroB.GetComponent<HeroBScr>().IsRight);
                            _GO.transform.SetParent(HeroB.transform);
                        }
                    }
                }
             
            
        }

        // Client hero update received by the server; only the hero header follows the type byte.
        if(b== 3)
        {
                if (SceneManager.GetActiveScene().name.Contains("Game_level"))
                {
                    HeroRecieved();
                }
        }

            // Item drop: an index into the hero's ItemsToCreate and a position, with sound 20 and
            // a particle offset by (-30, 50).
            if (b == 4)
            {
                if (SceneManager.GetActiveScene().name.Contains("Game_level"))
                {
                    byte _itemTypeIndex = ReadPackage.ReadByte();
                    ushort _x = ReadPackage.ReadUShort();
                    ushort _y = ReadPackage.ReadUShort();

                    GameObject _GO = UniScrs.CreateObject(HeroObj.GetComponent<HeroScr>().ItemsToCreate[_itemTypeIndex], GetCenterPosition(_x, _y), 0, false);

                    if (isSound)
                    {
                        SoundManager.PlaySound(Sounds[20]);
                    }

                   UniScrs.CreateObject(ParticlesObj[0], GetCenterPosition(_x, _y) + new Vector3(-30, 50), 0, false);
                }
            }

            // Wave state is copied into the game manager; ClientWin is called only once because it
            // is skipped when isWin is already set.
            if (b == 5)
            {
                if (SceneManager.GetActiveScene().name.Contains("Game_level"))
                {
                    byte TimeWave = ReadPackage.ReadByte();
                    byte SumZombies = ReadPackage.ReadByte();
                    byte MaxSumZombies = ReadPackage.ReadByte();
                    byte CurrentWave = ReadPackage.ReadByte();
                    ushort KilledZombies = ReadPackage.ReadUShort();
                    byte IsWin = ReadPackage.ReadByte();
                _GameManagerScr.TimeToWave = TimeWave;
                _GameManagerScr.SumZombies = SumZombies;
                _GameManagerScr.MaxSumZombies = MaxSumZombies;
                _GameManagerScr.CurrentWave = CurrentWave;
                _GameManagerScr.KilledZombies = KilledZombies;

                    if (IsWin == 1 && !_GameManagerScr.isWin)
                    {
                        _GameManagerScr.ClientWin();
                    }
                }
            }

            // Scene change: index 0 loads the level menu, 1 to 5 load Game_level to Game_level5,
            // and LevelIndex becomes index - 1. E.g. a server with LevelIndex 2 sends 3, so the
            // client loads Game_level3 and stores 2. Indexes above 5 load nothing but still reset
            // Money and set LevelIndex.
            if(b == 6)
            {
                byte Index = ReadPackage.ReadByte();
                Money = 0;
                if (Index > 0)
                {
                    LevelIndex = Index - 1;
                }


                switch (Index)
                {
                    case 0:
                        SceneManager.LoadScene("Levels_level");
                        break;
                    case 1:
                        SceneManager.LoadScene("Game_level");
                        break;
                    case 2:
                        SceneManager.LoadScene("Game_level2");
                        break;
                    case 3:
                        SceneManager.LoadScene("Game_level3");
                        break;
                    case 4:
                        SceneManager.LoadScene("Game_level4");
                        break;
                    case 5:
                        SceneManager.LoadScene("Game_level5");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reads the hero header in the writers' order. The first packet only creates the remote hero
    /// at the sent position; later packets update health, target, facing, death, spells and weapon
    /// levels. WeaponIndex is 1-based, so it is used as WeaponIndex - 1.
    /// </summary>
    void HeroRecieved()
    {
        ushort x = ReadPackage.ReadUShort();
        ushort y = ReadPackage.ReadUShort();
        ushort WeaponIndex = ReadPackage.ReadByte();
        System.Collections.BitArray bits = new System.Collections.BitArray(new byte[] { ReadPackage.ReadByte() });
        System.Collections.BitArray bits2 = new System.Collections.BitArray(new byte[] { ReadPackage.ReadByte() });
        ushort _hero1MaxHp = ReadPackage.ReadUShort();
        ushort _hero1Hp = ReadPackage.ReadUShort();
        GetWeaponsLevelsArray[0] = ReadPackage.ReadByte();
        GetWeaponsLevelsArray[1] = ReadPackage.ReadByte();
        GetWeaponsLevelsArray[2] = ReadPackage.ReadByte();
        GetWeaponsLevelsArray[3] = ReadPackage.ReadByte();
        GetWeaponsLevelsArray[4] = ReadPackage.ReadByte();
        GetWeaponsLevelsArray[5] = ReadPackage.ReadByte();

        if (HeroB == null)
        {
           HeroB = UniScrs.CreateObject(ZombiesB[2], GetCenterPosition(x, y), 0, false);
        }
        else
        {
            HeroB.GetComponent<HeroBScr>().MaxHp = _hero1MaxHp;
            HeroB.GetComponent<HeroBScr>().Hp = _hero1Hp;
            HeroB.GetComponent<HeroBScr>().target = GetCenterPosition(x, y);
            // Bit 0 was sent as "facing left", so it is inverted back to IsRight here.
            HeroB.GetComponent<HeroBScr>().IsRight = !bits[0];
            HeroB.GetComponent<HeroBScr>().isDie = bits[2];
            HeroB.GetComponent<HeroBScr>().Spells[0] = bits2[0];
            HeroB.GetComponent<HeroBScr>().Spells[1] = bits2[1];
            // Assigns the shared buffer itself, so later HeroRecieved calls change the remote
            // hero's levels in place.
            HeroB.GetComponent<HeroBScr>().GetWeaponsLevelsArray = GetWeaponsLevelsArray;

            // The shooting bit starts the weapon's animation only when isShooting is false, and
            // this code then sets isShooting to true.
            if (bits[1] == true && HeroB.GetComponent<HeroBScr>().isShooting == false)
            {
                HeroB.GetComponent<HeroBScr>().isShooting = true;
                UniScrs.SetAnim(HeroB, HeroObj.GetComponent<HeroScr>().AnimName[WeaponIndex - 1], false, 1);
            }

            // The weapon skin is switched only when it differs from the current one.
            if (UniScrs.GetSkin(HeroB) != HeroObj.GetComponent<HeroScr>().WeaponsName[WeaponIndex - 1])
            {
                UniScrs.SetSkin((HeroB), HeroObj.GetComponent<HeroScr>().WeaponsName[WeaponIndex - 1]);
            }

            UniScrs.SetAnimFlipX(HeroB, bits[0]);
        }
    }

    /// <summary>
    /// World position to offset from CenterXY: with CenterXY (100, 50), position (350, 200) becomes
    /// (250, 150); z is kept.
    /// </summary>
    Vector3 SetCenterPosition( Vector3 pos)
    {
        return pos - new Vector3(CenterXY.x, CenterXY.y); 
    }

    /// <summary>
    /// Inverse of SetCenterPosition for received ushort coordinates; z is always 0.
    /// </summary>
    Vector3 GetCenterPosition(ushort _x, ushort _y)
    {
        return new Vector3(_x, _y) + new Vector3(CenterXY.x, CenterXY.y); 
    }
    /// <summary>
    /// Linear search by IDScr.ID; true on the first match.
    /// </summary>
    bool CheckID(int ID, Transform[] type)
    {
        for(int i = 0; i < type.Length; i++)
        {
            if(type[i].GetComponent<IDScr>().ID == ID)
            {
                return true;
            }
        }
        return false;
    }

    bool CheckID(int ID, GameObject[] type)
    {
        for (int i = 0; i < type.Length; i++)
        {
            if (type[i].GetComponent<IDScr>().ID == ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first object with the ID, or null when none matches.
    /// </summary>
    GameObject GetObjectWithID(int ID, Transform[] type)
    {
        for (int i = 0; i < type.Length; i++)
        {
            if (type[i].GetComponent<IDScr>().ID == ID)
            {
                return type[i].gameObject;
            }
        }
        return null;
    }

    GameObject GetObjectWithID(int ID, GameObject[] type)
    {
        for (int i = 0; i < type.Length; i++)
        {
            if (type[i].GetComponent<IDScr>().ID == ID)
            {
                return type[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Plays the click sound, then loads the scene by name.
    /// </summary>
    public void LoadScene(string _Scene)
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        SceneManager.LoadScene(_Scene);
    }

    /// <summary>
    /// Reads the scene name from the LevelsBt list at LevelIndex, so it needs a scene that contains
    /// LevelsBt.
    /// </summary>
    public void LoadGameLevelScene()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        LevelsBtScr _LevelBtScr = GameObject.Find("LevelsBt").GetComponent<LevelsBtScr>();
        SceneManager.LoadScene(_LevelBtScr.LevelList[LevelIndex].LevelName);
    }

    /// <summary>
    /// A multiplayer client disconnects and returns to the main menu; a host or single player goes
    /// to the level menu.
    /// </summary>
    public void LoadSceneClient()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        if (isMultiplayer && !isServer)
        {
            FullDisconnect();
            SceneManager.LoadScene("Main_level");
        }
        else
        {
            SceneManager.LoadScene("Levels_level");
        }
    }

    /// <summary>
    /// The host tells the client to go to the level menu before loading it itself; a client
    /// disconnects instead.
    /// </summary>
    public void LoadSceneClientServer()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        if (isMultiplayer)
        {
            if (isServer)
            {
                SendLevelToClient("Levels_level");
                SceneManager.LoadScene("Levels_level");
            }
            else
            {
                FullDisconnect();
                SceneManager.LoadScene("Main_level");
            }
        }
        else
        {
            SceneManager.LoadScene("Levels_level");
        }
    }

    /// <summary>
    /// Sends message 6: "Game_level" adds index 1, "Levels_level" adds index 0, and other names add
    /// no index byte.
    /// </summary>
    public void SendLevelToClient(string LevelName)
    {
        if (isMultiplayer && isServer)
        {
            WriteMiniPackage.StartPackage();
            WriteMiniPackage.AddBytes((byte)6);

            switch(LevelName)
            {
                case "Game_level":
                    WriteMiniPackage.AddBytes((byte)1);
                    break;
                case "Levels_level":
                    WriteMiniPackage.AddBytes((byte)0);
                    break;
                default:
                    break;
            }
            
            WriteMiniPackage.EndPackage();
            GameObject.Find("GeneralObj").GetComponent<GeneralScr>().GoogleSendMess(WriteMiniPackage.Array);
        }
    }

    /// <summary>
    /// Sends LevelIndex + 1, which the receiver turns back into LevelIndex and uses to pick the
    /// scene.
    /// </summary>
    public void SendGameLevelToClient()
    {

        if (isMultiplayer && isServer)
        {
            WriteMiniPackage.StartPackage();
            WriteMiniPackage.AddBytes((byte)6);
            WriteMiniPackage.AddBytes((byte)(LevelIndex + 1));
            WriteMiniPackage.EndPackage();
            GameObject.Find("GeneralObj").GetComponent<GeneralScr>().GoogleSendMess(WriteMiniPackage.Array);
        }
    }

    /// <summary>
    /// Same routing as RunGoogleCreate through the GeneralObj instance.
    /// </summary>
    public void CreateServer()
    {
        GameObject GeneralObj = GameObject.Find("GeneralObj");

        GeneralObj.GetComponent<GeneralScr>().Invoke("GoogleCreateServer", 0f);
        }

    public void CreateClient()
    {
        GameObject GeneralObj = GameObject.Find("GeneralObj");

        GeneralObj.GetComponent<GeneralScr>().Invoke("GoogleClient", 0f);
    }

    /// <summary>
    /// Reloads the active scene by build index with the click sound.
    /// </summary>
    public void RestartLevel()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    /// <summary>
    /// The host first sends its level to the client so both reload the same level.
    /// </summary>
    public void RestartLevelClient()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        if (isMultiplayer && isServer)
        {
            SendGameLevelToClient();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    /// <summary>
    /// Opens the pause window showing the kill count; Update then sees the window and sets
    /// isPaused.
    /// </summary>
    public void Pause()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }

        GameObject _GO = UniScrs.CreateUIObject(PauseObj, new Vector3(), 0, new Vector3());
        _GO.GetComponent<GetChilds>().Childs[0].GetComponent<CounterScr>().TargetNumber = GameObject.Find("GameManager").GetComponent<GameManagerScr>().KilledZombies;
    }

    /// <summary>
    /// Pre-increments, so the first ID after a game-scene load is 1; after 65535 the unchecked
    /// ushort wraps and the next call returns 0.
    /// </summary>
    public ushort GetID()
    {
        ID++;

        return ID;
    }

    public void GameExit()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[25], 1f, true);
        }
        Application.Quit();
    }

    /// <summary>
    /// Asks Android's java.util.Locale for the default language code; any exception, such as on
    /// other platforms, returns "Error", which Start maps to "en".
    /// </summary>
    public static string GetLanguage()
    {
        try
        {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
            return obj_Locale.Call<string>("getLanguage");
        }
        catch (Exception)
        {
            return "Error";
        }
    }


    /// <summary>
    /// Shows the rewarded-video button when the ad event reports a loaded video.
    /// </summary>
    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        RewardAdBt.SetActive(true);
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Forwards Bluetooth on and off requests to the transport component.
    /// </summary>
    public void BluetoothOn()
    {
        _GBtScr.GBt_EnableBluetooth();
    }
    public void BluetoothOff()
    {
        _GBtScr.GBt_DisableBluetooth();
    }

    /// <summary>
    /// Parameterless wrapper so Invoke, which takes only a method name, can play sound 18 after a
    /// delay.
    /// </summary>
    void PlaySound_18()
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[18]);
        }
    }


    /// <summary>
    /// Plays a sound by index into Sounds when sound is on.
    /// </summary>
    public void PlaySound(int index)
    {
        if (isSound)
        {
            SoundManager.PlaySound(Sounds[index]);
        }
    }

    /// <summary>
    /// Bot prefab spawned near the hero in single-player game scenes.
    /// </summary>
    public GameObject BotObj;
    /// <summary>
    /// Gate for applying one server snapshot per frame; Update sets it and the type-1 handler
    /// clears it.
    /// </summary>
    bool isNewFrame;
    private GameObject PlayBt;
    private GameObject _LoaderObj;
    /// <summary>
    /// Component cache for the zombie being updated in the receive loop.
    /// </summary>
    private ZombieBScr _Zombie_ZombieBScr;
    private GameObject Trup;
}
