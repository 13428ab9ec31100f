// The play scenes (Game_level .. Game_level5) and the prefabs of play: the hero and the bot, bullets,
// effects, build previews and items, zombies with their corpses, blood and money, the windows, and
// the mirrors that the joiner of a linked game makes from the host's messages (GeneralScr.ZombiesB).
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static World;

public static class Play
{
	/// <summary>
	/// The order of these names is the weapon index everywhere. It picks bullet sprites ("Bullet" +
	/// name), shot effects ("Shot" + name), the weapon sprites in GeneralScr and the six weapon
	/// rows of Levels_level.
	/// </summary>
	public static readonly string[] WeaponNames = { "Revolver", "Uzi", "Drobovik", "Avtomat", "RPD", "Granatamet" };

	/// <summary>
	/// Sets the layer and a trigger box. With offsetY at half the height the box sits on the pivot:
	/// height 150 with offset 75 spans 0 to 150. It returns the same object so calls can chain.
	/// </summary>
	static GameObject Collider(GameObject go, int layer, float width, float height, float offsetY = 0)
	{
		go.layer = layer;
		go.Set<BoxCollider2D>(c =>
		{
			c.size = new Vector2(width, height);
			c.offset = new Vector2(0, offsetY);
			c.isTrigger = true;
		});
		return go;
	}

	/// <summary>
	/// Makes an unparented object that plays the named animation from the given data. Corpses pass
	/// loop false so their Die animation runs once.
	/// </summary>
	static GameObject Spine(string name, SkeletonDataAsset data, string animation, bool loop = true)
	{
		GameObject go = Obj(name, null);
		go.Set<SkeletonAnimation>(s =>
		{
			s.skeletonDataAsset = data;
			s.AnimationName = animation;
			s.loop = loop;
		});
		go.Set<MeshRenderer>();
		return go;
	}

	static GameObject Sprite(string name, int layer = 0)
	{
		GameObject go = Obj(name, null);
		go.layer = layer;
		go.Set<SpriteRenderer>(r => r.sprite = Blank(name));
		return go;
	}

	/// <summary>
	/// The bullet sits on the Bullets layer, which by the collision matrix touches only ZombieHit
	/// and Heroes. BulletsSprites has one entry per WeaponNames entry, in the same order.
	/// </summary>
	static GameObject Bullet()
	{
		GameObject bullet = Collider(Sprite("BulletObj", Bullets), Bullets, 20, 10);
		bullet.Set<BulletScr>(b =>
		{
			b.BulletsSprites = WeaponNames.Select(n => Blank("Bullet" + n)).ToArray();
			b.BoomObj = Effect("BoomObj");
			b.DopObjs = new[] { Effect("HealObj") };
		});
		return Prefab(bullet);
	}

	static GameObject Item(int type)
	{
		// Tagged sets the layer to Items, and Collider sets it again to the same value. The box is
		// 80x60, lifted 30 so it stands on the pivot.
		GameObject item = Collider(Sprite("ItemObj" + type, Items).Tagged("Items", Items), Items, 80, 60, 30);
		item.Set<ItemScr>(i =>
		{
			i.TypeItem = (byte)type;
			// Hit points grow with the type: type 1 gets 10 and type 3 gets 30.
			i.Hp = 10 * type;
		});
		item.Set<IDScr>();
		item.Set<SetOrder>();
		return Prefab(item);
	}

	static GameObject Construct(int type)
	{
		// The preview is on the Preview layer, so its trigger meets items, zombies and heroes. It
		// has no tag.
		GameObject preview = Collider(Sprite("ConstructObj" + type, Preview), Preview, 80, 60, 30);
		preview.Set<PlacedBlock>();
		return Prefab(preview);
	}

	public static GameObject Hero()
	{
		// The prefab is named Hero1Obj, the name that CameraMove, ConstrBtScr and the
		// ChangeWeaponBt listener look up.
		GameObject hero = Collider(Spine("Hero1Obj", HeroData("HeroData"), "Stand"), Heroes, 60, 150, 75).Tagged("Heroes", Heroes);
		hero.Set<HeroScr>(h =>
		{
			h.newScin = HeroData("Hero2Data");
			// One bullet prefab serves every weapon. Effects holds one 0.1-second shot effect per
			// weapon, indexed like WeaponNames.
			h.Bullets = new[] { Bullet() };
			h.Effects = WeaponNames.Select(n => Effect("Shot" + n, 0.1f)).ToArray();
			h.ConstructObjects = new[] { Construct(1), Construct(2), Construct(3) };
			h.ItemsToCreate = new[] { Item(1), Item(2), Item(3) };
			h.DopObjects = new[] { Effect("RevengeBoomObj") };
		});
		hero.Set<HpInObjectScr>(h =>
		{
			// HeroHpObj is the bar that GameLevel builds on the canvas.
			h.HpObjectStr = "HeroHpObj";
			h.HpRectStr = "";
		});
		return Prefab(hero);
	}

	public static GameObject Bot(GameObject hero)
	{
		GameObject bot = Collider(Spine("BotObj", HeroData("BotData"), "Stand"), Heroes, 60, 150, 75).Tagged("Heroes", Heroes);
		// The bot takes the arrays and skin of the given hero's HeroScr by reference, so both
		// prefabs point at the same objects. The hero must already carry HeroScr, as Hero() gives
		// it. The bot gets no ConstructObjects or ItemsToCreate.
		HeroScr heroScr = hero.GetComponent<HeroScr>();
		bot.Set<HeroScr>(h =>
		{
			h.isBot = true;
			h.newScin = heroScr.newScin;
			h.Bullets = heroScr.Bullets;
			h.Effects = heroScr.Effects;
			h.DopObjects = heroScr.DopObjects;
		});
		bot.Set<BotControlScr>();
		return Prefab(bot);
	}

	// GeneralScr.ZombiesB: zombie mirrors and their corpses by type, the other hero, item mirrors.
	public static GameObject[] Mirrors()
	{
		// Only slots 0 to 6 and 11 to 13 are filled, and the rest stay null. Type 1 zombie and
		// corpse go to 0 and 1, the other hero to 2, type 2 to 3 and 4, type 3 to 5 and 6, and
		// items 1 to 3 to 11 to 13.
		var mirrors = new GameObject[63];
		for (int type = 1; type <= 3; type++)
		{
			// Unlike ZombiePrefab, the mirror has no root collider and no stats. It has only the
			// ZombieHit box that bullets meet, plus the looks and drops that ZombieBScr plays.
			GameObject zombie = Spine("ZombieB" + type, ZombieData("ZombieData"), "Idle").Tagged("Zombies", Zombies);
			Collider(Obj("HitBox", zombie.transform), ZombieHit, 60, 140, 70);
			zombie.Set<ZombieBScr>(b =>
			{
				b.TypeZombie = (byte)type;
				b.IdleAnim = "Idle";
				b.WalkAnim = "Walk";
				b.AttackAnim = "Attack";
				b.ShootAnim = "Shoot";
				b.SpellAnim = "Spell";
				b.RandomScins = new[] { "Skin1", "Skin2", "Skin3" };
				b.MoneyObj = MoneyFly();
				b.Blood = Effect("BloodSplashObj", 0.3f);
				b.BloodObj = BloodDrop();
				b.BloodSprs = new[] { Blank("BloodDrop") };
				b.BloodOnFloor = BloodOnFloor();
			});
			zombie.Set<IDScr>();
			// Each index table maps a type to its slot: type 2 puts its zombie at 3, its corpse at
			// 4 and its item at 10 + 2 = 12.
			mirrors[new[] { 0, 3, 5 }[type - 1]] = Prefab(zombie);
			mirrors[new[] { 1, 4, 6 }[type - 1]] = Corpse(type);
			mirrors[10 + type] = Item(type);
		}
		// The other hero matches Hero() in data and box, but it carries HeroBScr. Its name,
		// Hero1BObj, keeps it out of lookups of "Hero1Obj".
		GameObject other = Collider(Spine("Hero1BObj", HeroData("HeroData"), "Stand"), Heroes, 60, 150, 75).Tagged("Heroes", Heroes);
		other.Set<HeroBScr>();
		mirrors[2] = Prefab(other);
		return mirrors;
	}

	static GameObject MoneyFly()
	{
		GameObject money = Sprite("MoneyFlyObj");
		money.Set<MoneyFlyScr>();
		return Prefab(money);
	}

	static GameObject BloodDrop()
	{
		GameObject drop = Sprite("BloodDropObj");
		// The drop falls under the -981 gravity that DefineLayers sets. On layer 0 the matrix
		// gives it no collisions.
		drop.Set<Rigidbody2D>(r => r.gravityScale = 1);
		drop.Set<PoletScr>();
		return Prefab(drop);
	}

	/// <summary>
	/// Unlike Blank, these two sprites are visible: 16 px bright red and 12 px dark red. Each call
	/// makes new textures.
	/// </summary>
	static Sprite[] BloodOnFloor() => new[] { Filled("BloodOnFloor1", 16, Color.red), Filled("BloodOnFloor2", 12, new Color(0.6f, 0, 0)) };

	static GameObject Corpse(int type)
	{
		GameObject corpse = Spine("ZombieDieObj" + type, ZombieData("ZombieData"), "Die", false);
		corpse.Set<ZombieDieScr>();
		return Prefab(corpse);
	}

	/// <summary>
	/// One row of zombie stats. Difficul goes to SpawnObject, Big to isBig and Skins to
	/// isHaveScines.
	/// </summary>
	class Zombie
	{
		public float Hp, Speed, Dmg;
		public int Cost, Difficul;
		public bool Big, Skins;
	}

	/// <summary>
	/// Rows are indexed by type - 1. Only type 1 has random skins, and only type 3 is big.
	/// </summary>
	static readonly Zombie[] ZombieTypes =
	{
		new Zombie { Hp = 6, Speed = 2, Dmg = 5, Cost = 10, Difficul = 1, Skins = true },
		new Zombie { Hp = 4, Speed = 4, Dmg = 3, Cost = 15, Difficul = 2 },
		new Zombie { Hp = 20, Speed = 1.5f, Dmg = 10, Cost = 40, Difficul = 4, Big = true },
	};

	static GameObject ZombiePrefab(int type)
	{
		// Type must be 1 to 3, or the array index throws.
		Zombie z = ZombieTypes[type - 1];
		GameObject zombie = Spine("ZombieObj" + type, ZombieData("ZombieData"), "Idle").Tagged("Zombies", Zombies);
		// The root circle sits on the Zombies layer and meets other zombies and items, which
		// MovingAvoidObject steers around by tag. Bullets meet the HitBox child instead.
		zombie.Set<CircleCollider2D>(c =>
		{
			c.radius = 15;
			c.isTrigger = true;
		});
		Collider(Obj("HitBox", zombie.transform), ZombieHit, 60, 140, 70);
		zombie.Set<MovingAvoidObject>(m => m.Colliders = new[] { "Zombies", "Items" });
		zombie.Set<ZombieScr>(s =>
		{
			s.TypeZombie = (byte)type;
			s.MaxHp = z.Hp;
			s.WalkSpeed = z.Speed;
			s.Dmg = z.Dmg;
			// DmgPower is the same for every type.
			s.DmgPower = 8;
			s.Cost = z.Cost;
			s.isBig = z.Big;
			s.isHaveScines = z.Skins;
			s.RandomScins = new[] { "Skin1", "Skin2", "Skin3" };
			s.IdleAnim = "Idle";
			s.WalkAnim = "Walk";
			s.AttackAnim = "Attack";
			s.ShootAnim = "Shoot";
			s.SpellAnim = "Spell";
			// Each call builds its own corpse, blood, money and effect prefabs, so the three types
			// share none of them.
			s.ZombieDie = Corpse(type);
			s.Blood = Effect("BloodSplashObj", 0.3f);
			s.BloodObj = BloodDrop();
			s.BloodSprs = new[] { Blank("BloodDrop") };
			s.BloodOnFloor = BloodOnFloor();
			s.MoneyObj = MoneyFly();
			s.DopObjs = new[] { Effect("ZombieDopObj") };
		});
		zombie.Set<IDScr>();
		return Prefab(zombie);
	}

	static GameObject WindowButtons(GameObject window)
	{
		// The two listeners run in order: the ad call first, then the level restart.
		Button("RestartBt", window.transform, () => General.ShowInterAd(), () => General.RestartLevelClient());
		return window;
	}

	public static GameObject PauseWindow()
	{
		GameObject window = UI("WindowPauseObj", null);
		GameObject kills = Text("KillsTx", window.transform).gameObject;
		kills.Set<CounterScr>();
		window.Set<GetChilds>(c => c.Childs = new[] { kills });
		// Set<WindowScr>() runs before Button is made, so the window gains WindowScr and Continue
		// is bound to its WindowDestroy.
		Button("ContinueBt", window.transform, window.Set<WindowScr>().WindowDestroy);
		WindowButtons(window);
		Button("LevelsBackBt", window.transform, () => General.LoadSceneClientServer());
		Button("ExitBt", window.transform, () => General.GameExit());
		return Prefab(window);
	}

	// The win, lose and disconnect windows: kills and diamonds counting up, the wave bonus, the level bonus.
	public static GameObject ResultsWindow(string name)
	{
		GameObject window = UI(name, null);
		Transform t = window.transform;
		GameObject kills = Text("KillsTx", t).gameObject;
		GameObject almazes = Text("AlmazTx", t).gameObject;
		// The wave bonus image is a child of the diamond text and starts hidden.
		Image("WaveBonusImg", almazes.transform).Off();
		GameObject waveBonus = Text("WaveBonusTx", t).gameObject;
		kills.Set<CounterScr>();
		almazes.Set<CounterScr>();
		// The order of Childs is kills, diamonds, wave bonus.
		window.Set<GetChilds>(c => c.Childs = new[] { kills, almazes, waveBonus });
		WindowButtons(window);
		// This gives two blocks, LevelBonus4 and LevelBonus5, each with an image and a text.
		for (int i = 4; i <= 5; i++)
		{
			GameObject bonus = UI("LevelBonus" + i, t);
			Image("LevelBonusImg", bonus.transform);
			Text("LevelBonusTx", bonus.transform);
		}
		Button("LevelsBackBt", t, () => General.ShowInterAd(), () => General.LoadSceneClientServer());
		return Prefab(window);
	}

	/// <summary>
	/// Every entry of Scenes.Levels builds its scene here, so all five levels get the same objects.
	/// The zombie prefabs and spawn points come before GameManager, which is handed the spawn
	/// points.
	/// </summary>
	public static void GameLevel()
	{
		Obj("UpdateManagerObj", null).Set<UpdateManager>();
		Obj("SpineOptimizerObj", null).Set<SpineOptimize>();
		Obj("Main Camera", null).Set<CameraMove>();
		Transform bloodFloor = UI("BloodFloor", null).At(1030, -225).transform;
		((RectTransform)bloodFloor).sizeDelta = new Vector2(4240, 350);
		bloodFloor.gameObject.Set<PaintTest>(p => p.TileX = 8);

		GameObject[] zombies = { ZombiePrefab(1), ZombiePrefab(2), ZombiePrefab(3) };
		// Two points, SpawnPoint1 at x 0 and SpawnPoint2 at x 1400, both at y -225, the height of
		// BloodFloor.
		GameObject[] spawnPoints = new[] { 0f, 1400f }.Select((x, i) => Obj("SpawnPoint" + (i + 1), null).At(x, -225)).ToArray();
		foreach (GameObject point in spawnPoints)
			point.Set<SpawnPointScr>(s =>
			{
				s.TagSpawnObjects = "Zombies";
				// Five entries clamp their index with Min(i, 2). i = 0..4 gives types 1, 2, 3, 3,
				// 3 with Difficul 1, 2, 4, 4, 4. Both points share the same three prefabs.
				s.SpawnObjects = Enumerable.Range(0, 5).Select(i => new SpawnObject(zombies[System.Math.Min(i, 2)], 0, ZombieTypes[System.Math.Min(i, 2)].Difficul, 1)).ToArray();
			});
		Obj("GameManager", null).Set<GameManagerScr>(m =>
		{
			m.SpawnPoints = spawnPoints;
			m.WinObj = ResultsWindow("WindowWinObj");
			m.FailedObj = ResultsWindow("WindowFailedObj");
		});

		Transform canvas = Canvas().transform;
		Text("WaveTx", canvas);
		Text("ZombiesTx", canvas);
		GameObject hp = UI("HeroHpObj", canvas);
		((RectTransform)UI("HpFillObj", hp.transform).transform).sizeDelta = new Vector2(300, 20);
		hp.Set<HpRectangleScr>();
		// The hero is found at each click, not when the scene is built.
		GameObject change = Button("ChangeWeaponBt", canvas, () => GameObject.Find("Hero1Obj").GetComponent<HeroScr>().ChangeWeapon());
		Image("WeaponImg", change.transform);
		Text("AmmoTx", change.transform);
		Button("PauseBt", canvas, () => General.Pause());
		GameObject money = UI("MoneyObj", canvas);
		Text("MoneyTx", money.transform);
		money.Set<MoneyScr>();
		// FpsTx uses the legacy Text component, not TextMeshPro.
		UI("FpsTx", canvas, typeof(Text)).Set<ShowFps>();

		// The shop window is tagged Windows and starts hidden.
		GameObject shopWindow = UI("ShopWindow", canvas).Tagged("Windows").Off();
		Transform content = UI("ShopContent", UI("ShopPanel", shopWindow.transform).transform).transform;
		Text("ShopTitleTx", content, "Build");
		// The build button is unparented and becomes a prefab. OpenShopScr gets it as
		// ConstructButtons, and its click goes to ConstrBtScr.Click.
		GameObject itemBt = Button("ConstrBt", null);
		Image("ConstrImg", itemBt.transform);
		itemBt.GetComponent<Button>().onClick.AddListener(itemBt.Set<ConstrBtScr>().Click);
		Prefab(itemBt);
		GameObject shopBt = Button("ShopBt", canvas);
		// OK and cancel start hidden. ConstrBtScr.Click shows them once a build is chosen.
		GameObject okBt = Button("ConstructOkBt", canvas).Off();
		GameObject cancelBt = Button("ConstructCancelBt", canvas).Off();
		// Each of the three buttons gets its own OpenShopScr with the same references, so
		// ConstrBtScr works with whichever one it finds first. The shop button opens the window,
		// then creates the build buttons, in that order.
		foreach (GameObject bt in new[] { shopBt, okBt, cancelBt })
		{
			OpenShopScr shop = bt.Set<OpenShopScr>(s =>
			{
				s.ShopWindow = shopWindow;
				s.ConstructBt = shopBt;
				s.ConstructOkBt = okBt;
				s.ConstructCancelBt = cancelBt;
				s.ConstructButtons = new[] { itemBt };
			});
			if (bt == shopBt)
			{
				bt.GetComponent<Button>().onClick.AddListener(shop.OpenShopWindow);
				bt.GetComponent<Button>().onClick.AddListener(shop.ConstructCreateButtons);
			}
			else
				bt.GetComponent<Button>().onClick.AddListener(bt == okBt ? shop.ConstructOk : shop.ConstructCancel);
		}
	}
}
