// The build settings (the scene list) and the menu scenes, made in code with the objects the scripts
// look up by name or tag, the fields they read and the buttons' onClick listeners.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static World;

public static class Scenes
{
	/// <summary>
	/// Index i of a level gives its text index 70 + i and its cost 50 * i in LevelsLevel.
	/// </summary>
	public static readonly string[] Levels = { "Game_level", "Game_level2", "Game_level3", "Game_level4", "Game_level5" };

	public static void Register()
	{
		// The scene names map to builder methods. All five game levels share Play.GameLevel.
		Engine.AddScene("Main_level", MainLevel);
		Engine.AddScene("Levels_level", LevelsLevel);
		Engine.AddScene("Hero_level", HeroLevel);
		Engine.AddScene("Multipl_level", MultiplLevel);
		Engine.AddScene("MultiplClient_level", MultiplClientLevel);
		foreach (string level in Levels)
			Engine.AddScene(level, Play.GameLevel);
	}

	static void MainLevel()
	{
		Transform canvas = Canvas().transform;
		GameObject rateUs = UI("RateUsObj", canvas).Off();
		// RateUsScr is added before the stars because their listeners call rate.
		RateUsScr rate = rateUs.Set<RateUsScr>(r =>
		{
			r.UrlToOpen = "market://details?id=com.zombie.waves";
			r.StarImgs = new[] { Blank("StarOff"), Blank("StarOn") };
		});
		// The lambda parameter k is each star's own number, so Star3 calls ClickStar("3").
		rate.Stars = Enumerable.Range(1, 5).Select(k => Button("Star" + k, rateUs.transform, () => rate.ClickStar(k.ToString()))).ToArray();
		Button("RateOkBt", rateUs.transform, rate.ClickOk);
		Button("SingleBt", canvas, () => General.LoadScene("Levels_level"));
		Button("MultiplayerBt", canvas, () => General.LoadScene("Multipl_level"));
		Button("ExitBt", canvas, () => General.GameExit());

		GameObject deviceBt = Button("DeviceBt", null);
		Text("DeviceNameTx", deviceBt.transform);
		deviceBt.GetComponent<Button>().onClick.AddListener(deviceBt.Set<DeviceBt>().Click);
		// The device button exists only as a prefab held by GBtScr.
		Obj("GBtObj", null).Set<GBtScr>(g => g.DeviceObj = Prefab(deviceBt));

		// GeneralObj holds the prefabs the play scenes use, built here once. World.General finds
		// it by name on each access.
		GameObject general = Obj("GeneralObj", null);
		general.Set<AdmobMediator>(a => a.AdsId = new string[0]);
		general.Set<AdmobMediatorInterst>(a => a.AdsId = new string[0]);
		general.Set<GeneralScr>(g =>
		{
			g.CenterXY = new Vector2(-2000, -1000);
			// There are 28 silent clips. Indices 0 and 1 last 60 seconds and all others 0.5
			// seconds.
			g.Sounds = Enumerable.Range(0, 28).Select(i => Silent("Sound" + i, i == 0 || i == 1 ? 60 : 0.5f)).ToArray();
			g.WeaponsSprites = Play.WeaponNames.Select(n => Blank(n)).ToArray();
			g.ParticlesObj = new[] { Effect("BuildDustObj"), Effect("SparkleObj", 1, true) };
			g.Particle = Effect("AlmazParticleObj", 1, true);
			g.RateUsObj = rateUs;
			g.PauseObj = Play.PauseWindow();
			g.DisconnectWindowObj = Play.ResultsWindow("WindowDisconnectObj");
			g.LoaderObj = WaitServerWindow();
			g.ErrorConnectionObj = Window("WindowErrorConnectionObj");
			g.PlayerLeftObj = Window("WindowPlayerLeftObj");
			g.HeroObjToCreate = Play.Hero();
			// Bot reads HeroObjToCreate, so the hero must be assigned first inside this lambda.
			g.BotObj = Play.Bot(g.HeroObjToCreate);
			g.ZombiesB = Play.Mirrors();
		});
	}

	// A message window that a tap on its OK button closes.
	static GameObject Window(string name)
	{
		// WindowScr is added before the OK button binds its WindowDestroy.
		GameObject window = UI(name, null);
		Text("MessageTx", window.transform);
		Button("WindowOkBt", window.transform, window.Set<WindowScr>().WindowDestroy);
		return Prefab(window);
	}

	static GameObject WaitServerWindow()
	{
		// The window is tagged Loader and has six wait images and a hidden error text.
		GameObject window = UI("WaitServerCreateObj", null).Tagged("Loader");
		window.Set<WaitToConnectScr>();
		for (int i = 0; i < 6; i++)
			Image("WaitImg" + i, window.transform);
		Text("ErrorTx", window.transform, "Bluetooth failed").gameObject.Off();
		// Cancel looks up GBtObj at click time, then closes the window.
		Button("WaitCancelBt", window.transform, () => GameObject.Find("GBtObj").GetComponent<GBtScr>().GBt_CancelBT(), window.Set<WindowScr>().WindowDestroy);
		return Prefab(window);
	}

	static void LevelsLevel()
	{
		Transform canvas = Canvas().transform;
		Text("LevelsTx", canvas);
		Text("LevelsTitle1Tx", canvas).gameObject.Set<ini_get>();
		GameObject levelsBt = Button("LevelsBt", canvas);
		Image("LockImg", levelsBt.transform);
		Text("LevelCostTx", levelsBt.transform);
		Image("LevelAlmazImg", levelsBt.transform);
		Image("FullVersionImg", levelsBt.transform);
		LevelsBtScr levels = levelsBt.Set<LevelsBtScr>(l =>
		{
			l.Particle = Effect("BuyParticleObj", 1, true);
			// For i = 0 this gives Game_level, text 70, cost 0, sprite Level1. For i = 4 it gives
			// Game_level5, text 74, cost 200, sprite Level5.
			l.LevelList = Levels.Select((name, i) => new LevelStruct { LevelName = name, LangTextIndex = 70 + i, Cost = 50 * i, LevelSprite = Blank("Level" + (i + 1)) }).ToArray();
		});
		levelsBt.GetComponent<Button>().onClick.AddListener(levels.Buy);
		Button("LeftArrowBt", canvas, levels.LeftArrow);
		Button("RightArrowBt", canvas, levels.RightArrow);
		// Play sends the level to the joiner first, then loads it.
		Button("PlayBt", canvas, () => General.SendGameLevelToClient(), () => General.LoadGameLevelScene());
		Button("HeroBt", canvas, () => General.LoadScene("Hero_level"));
		// Back disconnects first, then returns to Main_level.
		Button("BackBt", canvas, () => General.FullDisconnect(), () => General.LoadScene("Main_level"));
		Button("IapNoAdsBt", canvas, () => General.Purchase());
		Button("IapAlmazesBt", canvas, () => General.Purchase2());
		Button("VideoAdsBt", canvas, () => General.WatchVideoAd());
		Image("AlmazImg", canvas);

		// The weapons window starts hidden, and plain SetActive calls open and close it.
		GameObject weaponsWindow = UI("WeaponsWindow", canvas).Off();
		GameObject weaponsBt = Button("WeaponsBt", canvas, () => weaponsWindow.SetActive(true));
		Image("WeaponsIconImg", weaponsBt.transform);
		Text("WeaponsBtTx", weaponsBt.transform);
		Image("WeaponsLockImg", weaponsBt.transform);
		weaponsBt.Set<WeaponsBtScr>();
		Button("WeaponsCloseBt", weaponsWindow.transform, () => weaponsWindow.SetActive(false));
		Transform rows = UI("WeaponsList", weaponsWindow.transform).transform;
		// The six rows follow WeaponNames. StartCost runs 20, 40 … 120, and each row has five star
		// images and its own buy button.
		for (int i = 0; i < 6; i++)
		{
			GameObject row = UI("WeaponRow" + i, rows);
			Image("WeaponFrameImg", row.transform);
			// WeaponImg goes inside the row's first child, WeaponFrameImg.
			Image("WeaponImg", row.transform.GetChild(0));
			for (int star = 1; star <= 5; star++)
				Image("StarImg" + star, row.transform);
			GameObject buy = Button("WeaponBuyBt" + i, row.transform);
			Text("WeaponCostTx", buy.transform);
			buy.GetComponent<Button>().onClick.AddListener(buy.Set<WeaponUpgrBuyScr>().Buy);
			int type = i;
			row.Set<WeaponUpgrScr>(w =>
			{
				w.TypeWeapon = type;
				w.StartCost = 20 * (type + 1);
				w.StarOn = Blank("StarOn");
				w.StarOff = Blank("StarOff");
				w.WeaponSprite = Blank(Play.WeaponNames[type]);
				w.Particle = Effect("UpgradeParticleObj", 1, true);
			});
		}
	}

	static void HeroLevel()
	{
		Transform canvas = Canvas().transform;
		GameObject descr = Image("DescrImg", canvas);
		Text("DescrTx", descr.transform);
		GameObject ok = Button("OkSpellBt", canvas);
		// OK starts non-interactable.
		ok.GetComponent<Button>().interactable = false;
		OkSpellBtScr okScr = ok.Set<OkSpellBtScr>(o =>
		{
			o.Particle = Effect("SpellParticleObj", 1, true);
			o.BuySo = Silent("BuySpell");
		});
		ok.GetComponent<Button>().onClick.AddListener(okScr.Buy);
		Button("BackBt", canvas, () => General.LoadScene("Levels_level"));

		Transform panel = UI("SpellsPanel", canvas).transform;
		Transform pages = UI("SpellsPages", panel).transform;
		Transform tabs = UI("SpellsTabs", panel).transform;
		// There are two pages of ten spells. Only page 1 starts visible, and only its tab starts
		// toggled on.
		for (int page = 0; page < 2; page++)
		{
			GameObject pageObj = UI("SpellsPage" + (page + 1), pages);
			if (page > 0)
				pageObj.Off();
			GameObject tab = Button("SpellsTab" + (page + 1) + "Bt", tabs);
			ButtonToggle toggle = tab.Set<ButtonToggle>(t => t.ToggleOn = page == 0);
			tab.GetComponent<Button>().onClick.AddListener(toggle.ToggleClick);
			// Spell indices run 0 to 19 across both pages, costing 10 + 5 * index: 10 up to 105.
			// Each spell holds the OK button.
			for (int i = page * 10; i < page * 10 + 10; i++)
			{
				GameObject spell = Button("Spell" + i, pageObj.transform).Tagged("Spells");
				Text("SpellCostTx", spell.transform);
				Image("SpellAlmazImg", spell.transform);
				Image("SpellFrameImg", spell.transform).Off();
				Image("SpellBoughtImg", spell.transform).Off();
				int index = i;
				SpellScr scr = spell.Set<SpellScr>(s =>
				{
					s.Index = index;
					s.Cost = 10 + 5 * index;
					s.OkSpellObj = ok;
				});
				spell.GetComponent<Button>().onClick.AddListener(scr.SelectSpell);
			}
		}
	}

	static void MultiplLevel()
	{
		Transform canvas = Canvas().transform;
		Button("BluetoothOnBt", canvas, () => General.BluetoothOn());
		Button("BluetoothOffBt", canvas, () => General.BluetoothOff());
		Button("CreateGameBt", canvas, () => General.CreateServer());
		Button("JoinGameBt", canvas, () => General.CreateClient());
		Button("BackBt", canvas, () => General.LoadScene("Main_level"));
	}

	static void MultiplClientLevel()
	{
		Transform canvas = Canvas().transform;
		// The device list lives in Content, under Viewport, under the scroll view.
		GameObject view = UI("BT Scroll View", canvas);
		UI("Content", UI("Viewport", view.transform).transform);
		GameObject refreshObj = Image("RefreshObj", canvas);
		refreshObj.GetComponent<Image>().enabled = false;
		GameObject loader = UI("ConnectLoaderObj", null).Tagged("Loader");
		Text("ConnectingTx", loader.transform, "Connecting");
		GameObject refreshBt = Button("RefreshBt", canvas);
		RefreshBtScr refresh = refreshBt.Set<RefreshBtScr>(r => r.LoaderObj = Prefab(loader));
		// A refresh click first hides the refresh image, then runs ButtonClick.
		refreshBt.GetComponent<Button>().onClick.AddListener(() => refreshObj.GetComponent<Image>().enabled = false);
		refreshBt.GetComponent<Button>().onClick.AddListener(refresh.ButtonClick);
		Button("BackBt", canvas, () => General.FullDisconnect(), () => General.LoadScene("Multipl_level"));
	}
}
