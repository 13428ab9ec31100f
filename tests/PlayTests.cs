/*
 * Plays single-player levels through the test harness and checks the rules of play: waves and
 * rewards, zombie attacks and deaths, movement limits, weapon clips and reloads, explosive splash,
 * building, the bot, pausing, bought spells and spawn limits. Each test starts a level, drives it
 * with axis, tap and frame commands, and waits with `FramesUntil` or a fixed number of frames. It
 * then reads hero, manager, `General` and `PlayerPrefs` values. Purchases are set in `PlayerPrefs`
 * before `StartLevel`, so the level reads them when it loads.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
	/// <summary>
	/// Looked up by tag on each use, so destroyed zombies drop out of the array.
	/// </summary>
	static GameObject[] Zombies => GameObject.FindGameObjectsWithTag("Zombies");

	[Fact]
	public void A_level_runs_its_waves_from_the_file_to_the_win_window_and_pays_diamonds()
	{
		// The level starts with 5 diamonds, and the final total is checked against that.
		StartLevel(("Almazes", 5));
		Assert.NotNull(Find("Hero1Obj"));
		Assert.NotNull(Find("BotObj"));
		// Before a wave starts, `WaveTx` shows a number; it switches to "Wave N" once the wave
		// begins.
		Assert.Equal("1", Text("WaveTx"));
		FramesUntil(() => Text("WaveTx") == "Wave 1", 90);
		FramesUntil(() => Text("ZombiesTx") == "3/3", 300);
		// A Horizontal2 axis of −1 makes the hero shoot to the left, so zombies die without
		// further input.
		Do("axis Horizontal2 -1");
		FramesUntil(() => Manager.CurrentWave == 2, 3000);
		Assert.Equal("5", Text("WaveTx"));
		FramesUntil(() => Text("WaveTx") == "Wave 2", 400);
		FramesUntil(() => Manager.CurrentWave == 3 && Manager.TimeToWave == 0, 4000);
		Do("axis Horizontal2 1");
		FramesUntil(() => Find("WindowWinObj(Clone)") != null, 4000);

		int kills = Manager.KilledZombies;
		Assert.Equal(17, kills);
		// Integer division: 17 kills give 17 / 30 = 0, so the reward is 100 and the stored total
		// becomes 105.
		int diamonds = kills / 30 * 1 + 100;
		Do("frames 80");
		Assert.Equal(kills.ToString(), Text("KillsTx"));
		Assert.Equal(diamonds.ToString(), Text("AlmazTx"));
		Assert.Equal(5 + diamonds, PlayerPrefs.GetInt("Almazes"));
	}

	[Fact]
	public void A_zombie_walks_to_the_nearest_hero_and_its_attack_event_hurts_and_pushes()
	{
		StartLevel();
		Object.Destroy(Find("BotObj"));
		FramesUntil(() => Zombies.Length > 0, 200);
		GameObject zombie = Zombies[0];
		// `SqrtDistance2` is compared before and after the first hit to show the zombie closed in
		// on the hero.
		float start = UniScrs.SqrtDistance2(zombie.transform.position, Hero.transform.position);
		FramesUntil(() => Hero.Hp < Hero.MaxHp, 2000);
		Assert.True(UniScrs.SqrtDistance2(zombie.transform.position, Hero.transform.position) < start);
		Assert.Equal(95, Hero.Hp);
		Assert.NotEqual(Vector3.zero, Hero.DmgPowerGet);
		Assert.Equal(0.2f, Hero.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.G, 3);
		Do("frames 2");
		Assert.Equal(95, Find("HeroHpObj").GetComponent<HpRectangleScr>().Hp);
		// The fill width for Hp 95 is 285, which fits 3 units per point of Hp.
		Assert.Equal(285, Find("HpFillObj").GetComponent<RectTransform>().sizeDelta.x, 1);
	}

	[Fact]
	public void A_killed_zombie_leaves_a_corpse_money_and_blood_painted_on_the_floor()
	{
		StartLevel();
		FramesUntil(() => Zombies.Length > 0, 200);
		GameObject zombie = Zombies[0];
		Vector3 at = zombie.transform.position;
		// Putting the hero 300 units to the right of the zombie and shooting left makes the kill
		// quick.
		Hero.transform.position = at + new Vector3(300, 0);
		Do("axis Horizontal2 -1");
		FramesUntil(() => zombie == null, 600);
		Assert.NotNull(Find("ZombieDieObj1(Clone)"));
		Assert.True(General.Money >= 10);
		Do("axis Horizontal2 0", "frames 120");
		Transform floor = Find("BloodFloor").transform;
		// Blood counts as present if any pixel of any `BloodFloor` child texture has red and alpha
		// above 0.5.
		Assert.Contains(Enumerable.Range(0, floor.childCount).SelectMany(i => floor.GetChild(i).GetComponent<SpriteRenderer>().sprite.texture.GetPixels()),
			c => c.r > 0.5f && c.a > 0.5f);
	}
}

public class PlayRulesTests : GameTest
{
	static HeroScr Bot => Find("BotObj").GetComponent<HeroScr>();
	/// <summary>
	/// Bullets are matched by clone name among all live objects, so any bullet alive in that frame
	/// is counted.
	/// </summary>
	static GameObject[] Bullets => Engine.LiveObjects().Where(g => g.name == "BulletObj(Clone)").ToArray();

	/// <summary>
	/// Builds a 30-entry comma list of 0 and 1 flags; for example, `Spells(1)` gives "0,1,0,...".
	/// </summary>
	static string Spells(params int[] bought) =>
		string.Join(",", Enumerable.Range(0, 30).Select(i => bought.Contains(i) ? 1 : 0));

	[Fact]
	public void When_every_hero_is_down_the_lose_window_counts_kills_and_diamonds_with_the_wave_bonus()
	{
		Launch(("Almazes", 3));
		UniScrs.PlayerPrefsIntArraySet("SpellsArray", Enumerable.Range(0, 30).Select(i => i == 10 ? 1 : 0).ToArray());
		PlayerPrefs.Save();
		// The second `Launch` restarts the game so it loads the spell array saved after the first
		// one.
		Launch(("Almazes", 3));
		Do("tap SingleBt", "frames 3", "tap PlayBt", "frames 3");
		FramesUntil(() => Manager.TimeToWave <= 0, 120);
		Hero.Hp = 0;
		Do("frames 2");
		Assert.True(Hero.isDie);
		Assert.Equal("Die", UniScrs.GetAnimName(Hero.gameObject));
		Do("frames 70");
		// With the bot still standing, one downed hero does not end the level.
		Assert.Null(Find("WindowFailedObj(Clone)"));
		Bot.Hp = 0;
		FramesUntil(() => Find("WindowFailedObj(Clone)") != null, 70);
		Do("frames 60");
		Assert.Equal("1", Text("AlmazTx"));
		Assert.Equal("= 1", Find("WindowFailedObj(Clone)").transform.GetChild(2).GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.True(Find("WindowFailedObj(Clone)").transform.GetChild(1).GetChild(0).gameObject.activeSelf);
		// The 1 diamond earned is added to the starting 3.
		Assert.Equal(4, PlayerPrefs.GetInt("Almazes"));
	}

	[Fact]
	public void Downed_heroes_stand_up_between_waves()
	{
		StartLevel();
		// A positive `TimeToWave` puts the level between waves, where a downed hero is revived to
		// full Hp within one frame.
		Manager.TimeToWave = 5;
		Hero.Hp = 0;
		Do("frames 1");
		Assert.False(Hero.isDie);
		Assert.Equal(Hero.MaxHp, Hero.Hp);
	}

	[Fact]
	public void The_hero_walks_clamped_to_the_map_and_slower_among_zombies()
	{
		StartLevel();
		Do("axis Horizontal 1", "frames 10");
		// Starting from x 669, ten frames at walk speed 4 move the hero 40 units.
		Assert.Equal(669 + 40, Hero.transform.position.x, 1);
		Assert.Equal("Walk", UniScrs.GetAnimName(Hero.gameObject));
		Do("axis Horizontal -1", "axis Vertical -1", "frames 600");
		// Holding left and down long enough stops the hero at the map's corner, (−1040, −350).
		Assert.Equal(-1040, Hero.transform.position.x, 1);
		Assert.Equal(-350, Hero.transform.position.y, 1);
		Assert.True(UniScrs.GetAnimFlipX(Hero.gameObject));
		Do("axis Horizontal 0", "axis Vertical 0", "frames 1");
		Assert.Equal("Stand", UniScrs.GetAnimName(Hero.gameObject));

		GameObject zombie = Object.Instantiate(Find("SpawnPoint1").GetComponent<SpawnPointScr>().SpawnObjects[0].ObjToSpawn, Hero.transform.position, Quaternion.identity);
		Do("frames 2");
		float x = Hero.transform.position.x;
		Do("axis Horizontal 1", "frames 1");
		// With a zombie on top of the hero, one frame moves the hero only 2 units instead of 4.
		Assert.Equal(x + 2, Hero.transform.position.x, 1);
	}

	[Fact]
	public void The_revolver_fires_its_clip_then_reloads_in_two_seconds_without_using_ammo()
	{
		StartLevel();
		Do("axis Horizontal2 -1", "frames 2");
		Assert.True(UniScrs.GetAnimFlipX(Hero.gameObject));
		// One shot from a full revolver clip of 12 leaves 11, and the 99 in reserve are untouched.
		Assert.Equal("11/99", Text("AmmoTx"));
		Assert.Single(Bullets);
		// Shooting left turns the bullet to 180 degrees.
		Assert.Equal(180, Bullets[0].transform.localRotation.eulerAngles.z, 1);
		Do("frames 330");
		Assert.Equal("0/99", Text("AmmoTx"));
		Assert.True(Hero.Reloading);
		Do("axis Horizontal2 0", "frames 125");
		// Reloading refills the clip to 12 within 125 frames, and the reserve stays at 99.
		Assert.Equal("12/99", Text("AmmoTx"));
	}

	[Fact]
	public void The_shotgun_fires_three_bullets_and_its_reload_takes_from_the_ammo()
	{
		StartLevel();
		Hero.Weapon = 3;
		Do("axis Horizontal2 1", "frames 2");
		Assert.Equal(3, Bullets.Length);
		// The shotgun's three bullets sit at 0, 10 and 350 degrees, which is straight ahead and 10
		// degrees to each side.
		Assert.Equal(new[] { 0f, 10f, 350f }, Bullets.Select(b => b.transform.localRotation.eulerAngles.z).OrderBy(z => z).Select(z => (float)System.Math.Round(z)));
		Assert.Equal("6/40", Text("AmmoTx"));
		Do("frames 200", "axis Horizontal2 0", "frames 130");
		// The reload filled the clip to 7 and took those 7 from the ammo: 40 − 7 = 33.
		Assert.Equal("7/33", Text("AmmoTx"));
	}

	[Fact]
	public void Shot_damage_grows_with_the_weapon_level()
	{
		Launch();
		// Level 2 for weapon 0 yields bullets with `Dmg` 2.
		UniScrs.PlayerPrefsIntArraySet("WeaponsLevelsArray", Enumerable.Range(0, 20).Select(i => i == 0 ? 2 : 0).ToArray());
		PlayerPrefs.Save();
		StartLevel();
		Do("axis Horizontal2 1", "frames 2");
		Assert.Equal(2f, Bullets[0].GetComponent<BulletScr>().Dmg);
	}

	[Fact]
	public void Changing_weapon_steps_through_the_bought_weapons_back_to_the_revolver()
	{
		Launch();
		// Buying spell 1 adds weapon 2, the Uzi, to the cycle. A second tap returns to weapon 1.
		PlayerPrefs.SetString("SpellsArray", Spells(1));
		PlayerPrefs.Save();
		StartLevel();
		Do("tap ChangeWeaponBt", "frames 1");
		Assert.Equal(2, Hero.Weapon);
		Assert.Equal("Uzi", UniScrs.GetSkin(Hero.gameObject));
		Assert.Equal("20/100", Text("AmmoTx"));
		Assert.Equal("Uzi", Find("WeaponImg").GetComponent<Image>().sprite.name);
		Do("tap ChangeWeaponBt", "frames 1");
		Assert.Equal(1, Hero.Weapon);
		Assert.NotEqual(0, Find("WeaponImg").GetComponent<Image>().sprite.texture.width);

		// With nothing bought, changing weapon keeps weapon 1.
		PlayerPrefs.SetString("SpellsArray", Spells());
		StartLevel();
		Do("tap ChangeWeaponBt", "frames 1");
		Assert.Equal(1, Hero.Weapon);
	}

	[Fact]
	public void An_explosive_bullet_hurts_the_zombie_it_hits_once_and_splashes_the_ones_near()
	{
		StartLevel();
		Object.Destroy(Find("BotObj"));
		GameObject prefab = Find("SpawnPoint1").GetComponent<SpawnPointScr>().SpawnObjects[0].ObjToSpawn;
		ZombieScr hit = Object.Instantiate(prefab, new Vector3(2000, -230), Quaternion.identity).GetComponent<ZombieScr>();
		ZombieScr near = Object.Instantiate(prefab, new Vector3(2100, -230), Quaternion.identity).GetComponent<ZombieScr>();
		Do("frames 1");
		float hp = hit.Hp;
		// The bullet starts 70 units above the zombie. Sprite 5 is the one the test treats as
		// explosive.
		BulletScr bullet = Object.Instantiate(Hero.Bullets[0], hit.transform.position + new Vector3(0, 70), Quaternion.identity).GetComponent<BulletScr>();
		bullet.Dmg = 4;
		bullet.GetComponent<SpriteRenderer>().sprite = bullet.BulletsSprites[5];
		Do("frames 2");
		Assert.Equal(hp - 4, hit.Hp);
		// The zombie that is hit loses the full 4, and the neighbour 100 units away loses 2.
		Assert.Equal(hp - 2, near.Hp);
	}

	[Fact]
	public void Building_places_the_chosen_item_red_previews_wait_and_cancel_drops_it()
	{
		Launch();
		PlayerPrefs.SetString("SpellsArray", Spells(5));
		PlayerPrefs.Save();
		StartLevel();
		Do("tap ShopBt", "frames 1");
		// Spell 5 makes a build button appear in the shop. Choosing it hides the shop, shows OK
		// and Cancel, and attaches a preview as the hero's first child.
		Assert.Contains("ConstrBt(Clone)", Do("scene"));
		Do("tap ConstrBt(Clone)", "frames 2");
		Assert.False(Find("ShopWindow").activeSelf);
		Assert.Contains("ConstructOkBt ConstructCancelBt", Do("scene"));
		Assert.DoesNotContain("ShopBt", Do("scene"));
		Assert.Equal("ConstructObj1(Clone)", Hero.transform.GetChild(0).name);

		// An item placed under the preview turns it red (`_TypeColor` 1), and OK then places
		// nothing, so only one item exists.
		Object.Instantiate(Hero.ItemsToCreate[1], Hero.transform.GetChild(0).position, Quaternion.identity);
		Do("frames 2");
		Assert.Equal(1, Hero.transform.GetChild(0).GetComponent<SpriteRenderer>().material.GetInt("_TypeColor"));
		Do("tap ConstructOkBt", "frames 1");
		Assert.Single(GameObject.FindGameObjectsWithTag("Items"));

		Do("tap ConstructCancelBt", "frames 1");
		Assert.Equal(0, Hero.transform.childCount);
		Assert.Contains("ShopBt", Do("scene"));
		// Cancel removes the preview and leaves 4 in `BuyArray2[0]`.
		Assert.Equal(4, General.BuyArray2[0]);

		Do("tap ShopBt", "frames 1", "tap ConstrBt(Clone)", "frames 2", "axis Horizontal 1", "frames 30", "axis Horizontal 0", "frames 2", "tap ConstructOkBt", "frames 1");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Items").Length);
		// After walking clear, OK places the item, drops `BuyArray2[0]` from 4 to 3 and removes
		// the preview.
		Assert.Equal(3, General.BuyArray2[0]);
		Assert.Equal(0, Hero.transform.childCount);
	}

	[Fact]
	public void Zombies_hit_items_until_they_break()
	{
		StartLevel();
		Object.Destroy(Find("BotObj"));
		GameObject item = Object.Instantiate(Hero.ItemsToCreate[0], new Vector3(300, -225), Quaternion.identity);
		Do("frames 1");
		FramesUntil(() => item.GetComponent<ItemScr>().Hp < 10, 1500);
		// Once its Hp drops below 10, the item is tinted (1, 0.2, 0.2).
		Assert.Equal(new Color(1, 0.2f, 0.2f), item.GetComponent<SpriteRenderer>().color);
		FramesUntil(() => item == null, 300);
	}

	[Fact]
	public void The_bot_follows_the_hero_shoots_zombies_in_front_and_buys_weapons_from_its_money()
	{
		StartLevel();
		Do("axis Horizontal 1", "frames 150", "axis Horizontal 0", "frames 200");
		// The bot stays within a `SqrtDistance2` of 50000 of the hero after following it.
		Assert.True(UniScrs.SqrtDistance2(Bot.transform.position, Hero.transform.position) <= 50000 + 1);

		General.Money2 = 300;
		Do("frames 190");
		Assert.Equal(2, Bot.Weapon);
		// With 300 money, the bot buys the Uzi and keeps 90, spending 210.
		Assert.Equal(90, General.Money2);
		Assert.Equal("Uzi", UniScrs.GetSkin(Bot.gameObject));

		GameObject zombie = Object.Instantiate(Find("SpawnPoint1").GetComponent<SpawnPointScr>().SpawnObjects[0].ObjToSpawn, Bot.transform.position + new Vector3(-300, 0), Quaternion.identity);
		Do("frames 2");
		// A zombie 300 units to the left makes the bot face left and fire.
		Assert.False(Bot.IsRight);
		Assert.NotEmpty(Bullets);
		Vector3 near = Bot.transform.position;
		zombie.transform.position = near + new Vector3(-100, 0);
		Do("frames 5");
		// When the zombie is 100 units away, the bot moves right, away from it.
		Assert.True(Bot.transform.position.x > near.x);
	}

	[Fact]
	public void Pause_continue_restart_and_back_to_the_levels_with_money_and_fps_shown()
	{
		StartLevel();
		Do("frames 200");
		Assert.Equal("60", Find("FpsTx").GetComponent<Text>().text);
		General.Money = 35;
		Do("frames 1");
		Assert.Equal("35", Text("MoneyTx"));
		Do("tap PauseBt", "frames 1");
		Assert.True(General.isPaused);
		Do("tap ContinueBt", "frames 2");
		Assert.False(General.isPaused);
		GameObject hero = Find("Hero1Obj");
		Do("tap PauseBt", "frames 1", "tap RestartBt", "frames 2");
		Assert.Equal("Game_level", Scene);
		Assert.True(hero == null);
		// Restart reloads the scene: the old hero object is destroyed and `Money` goes back to 0.
		Assert.Equal(0, General.Money);
		Do("tap PauseBt", "frames 1", "tap LevelsBackBt", "frames 2");
		Assert.Equal("Levels_level", Scene);
		Do("tap PlayBt", "frames 3", "tap PauseBt", "frames 1", "tap ExitBt");
		// Exit does not close the engine itself; it only sets `QuitRequested`.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void Bought_spells_change_play()
	{
		Launch();
		PlayerPrefs.SetString("SpellsArray", Spells(4, 8, 11, 15));
		StartLevel();
		// Spells 4, 8, 11 and 15 together give walk speed 4 × 1.7, 120 max Hp and 75 starting
		// money. A zombie hit then costs 4 Hp instead of the 5 seen without spells.
		Assert.Equal(4 * 1.7f, Hero.WalkSpeed, 3);
		Assert.Equal(120, Hero.MaxHp);
		Assert.Equal(75, General.Money);
		Object.Destroy(Find("BotObj"));
		FramesUntil(() => Hero.Hp < Hero.MaxHp, 2000);
		Assert.Equal(116, Hero.Hp);
	}

	[Fact]
	public void Spawning_keeps_to_the_wave_difficulty_and_the_weights()
	{
		StartLevel();
		Object.Destroy(Find("BotObj"));
		// Wave 0's difficulty is capped at 2, and the second spawn entry is given no chance.
		// Spawning therefore stops at two `ZombieObj1` clones, with `CurrentDifficul` at the cap.
		Manager.MaxDifficul[0] = 2;
		Manager.Zomb2ToSpawn[0] = 3;
		SpawnPointScr point = Find("SpawnPoint1").GetComponent<SpawnPointScr>();
		point.SpawnObjects[1].Chance = 0;
		Do("frames 400");
		Assert.Equal(new[] { "ZombieObj1(Clone)", "ZombieObj1(Clone)" }, GameObject.FindGameObjectsWithTag("Zombies").Select(z => z.name));
		Assert.Equal(2, point.CurrentDifficul);
		Assert.Equal(6, point.ZombiesNow);
	}
}
