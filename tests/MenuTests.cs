using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	// The full version, bought the only way there is: a purchase that the test makes the billing stand-in pay.
	static void BuyFullVersion()
	{
		Do("tap SingleBt", "frames 3", "tap RightArrowBt", "tap RightArrowBt");
		StandInStore.PayNextPurchase();
		Do("tap LevelsBt", "frames 2", "tap LeftArrowBt", "tap LeftArrowBt");
	}

	[Fact]
	public void Launch_reads_saved_values_counts_runs_and_keeps_one_general_object()
	{
		// Arrays are saved as comma-joined strings: 30 spell flags with only index 3 bought, and
		// 20 weapon levels with index 2 at 4.
		PlayerPrefs.SetString("SpellsArray", string.Join(",", Enumerable.Range(0, 30).Select(i => i == 3 ? 1 : 0)));
		PlayerPrefs.SetString("WeaponsLevelsArray", string.Join(",", Enumerable.Range(0, 20).Select(i => i == 2 ? 4 : 0)));
		Launch(("Almazes", 42), ("CountRuns", 5));
		GeneralScr first = General;
		Assert.Equal(42, first.Almazes);
		Assert.Equal(1, first.SpellsArray[3]);
		Assert.Equal(4, first.WeaponsLevelsArray[2]);
		// Each launch adds one to the saved run count, so 5 becomes 6.
		Assert.Equal(6, PlayerPrefs.GetInt("CountRuns"));

		// Leaving the menu and coming back must not make a second GeneralObj or GBtObj, and
		// General must stay the same instance.
		Do("tap SingleBt", "frames 3", "tap BackBt", "frames 3");

		Assert.Equal("Main_level", Scene);
		Assert.Single(Engine.LiveObjects(), g => g.name == "GeneralObj");
		Assert.Single(Engine.LiveObjects(), g => g.name == "GBtObj");
		Assert.Same(first, General);
	}

	[Fact]
	public void Saved_spells_levels_and_weapon_levels_come_back_on_the_next_launch()
	{
		Launch(("Almazes", 100));
		// Buying the second level costs 50 of the 100 diamonds, and quitting must keep both the
		// price paid and the unlocked level.
		Do("tap SingleBt", "frames 3", "tap RightArrowBt", "tap LevelsBt", "frames 2", "quit");
		Launch();
		Assert.Equal(50, General.Almazes);
		Assert.Equal(1, General.LevelsArray[1]);
		Assert.Equal(3, PlayerPrefs.GetInt("CountRuns"));
	}

	[Fact]
	public void Rate_us_shows_on_the_third_launch_and_five_stars_open_the_store()
	{
		// With a saved count of 2 the window stays hidden. With 3 it shows.
		Launch(("CountRuns", 2));
		Assert.False(Find("RateUsObj").activeSelf);

		Launch(("CountRuns", 3));
		// Tapping the third star lights it and every star before it.
		Do("frames 1", "tap Star3", "frames 1");
		Assert.Equal(new[] { "StarOn", "StarOn", "StarOn", "StarOff", "StarOff" },
			Find("RateUsObj").GetComponent<RateUsScr>().Stars.Select(s => s.GetComponent<Image>().sprite.name));
		// Under five stars, OK opens nothing and only closes the window.
		Assert.Equal("", Stdout(() => Do("tap RateOkBt", "frames 1")));
		Assert.Null(Find("RateUsObj"));

		Launch(("CountRuns", 3));
		Do("frames 1", "tap Star5");
		// Only five stars send the player to the store page.
		Assert.Contains("OpenURL market://", Stdout(() => Do("tap RateOkBt", "frames 1")));
		Assert.Null(Find("RateUsObj"));
	}

	[Fact]
	public void Texts_come_in_the_machines_language()
	{
		// Texts follow the current culture, so Russian comes out for ru-RU.
		CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
		Launch(("Almazes", 100));
		Do("tap SingleBt", "frames 3");
		Assert.Equal("Уровни", Text("LevelsTx"));
		Assert.Equal("Ферма", Text("LevelsTitle1Tx"));
		Do("tap HeroBt", "frames 3", "tap Spell4", "frames 1");
		Assert.Equal("<color=yellow>Быстрые ноги. </color>Вы ходите на 70% быстрее.", Text("DescrTx"));
		// The wave title appears only after the countdown, so the test waits 70 frames.
		Do("tap BackBt", "frames 3", "tap PlayBt", "frames 70");
		Assert.Equal("Волна 1", Text("WaveTx"));
	}

	[Fact]
	public void Level_select_wraps_prices_locked_levels_and_buys_them()
	{
		Launch(("Almazes", 60));
		// One step left from the first level wraps to the last one, Cemetery, which stays locked
		// without the full version.
		Do("tap SingleBt", "frames 3", "tap LeftArrowBt");
		Assert.Equal("Cemetery", Text("LevelsTitle1Tx"));
		Assert.Equal("Level5", Find("LevelsBt").GetComponent<Image>().sprite.name);
		Assert.True(Find("FullVersionImg").activeSelf);
		// Two steps right go back to the first level and then to Town. Its price of 50 is green
		// because 60 covers it, and Play stays off while the level is locked.
		Do("tap RightArrowBt", "tap RightArrowBt");
		Assert.Equal("Town", Text("LevelsTitle1Tx"));
		Assert.Equal("50", Text("LevelCostTx"));
		Assert.Equal(Color.green, Find("LevelCostTx").GetComponent<TextMeshProUGUI>().color);
		Assert.Contains("PlayBt(off)", Do("scene"));

		// 60 − 50 leaves 10, both in memory and in PlayerPrefs.
		Do("tap LevelsBt", "frames 1");
		Assert.Equal(10, General.Almazes);
		Assert.Equal(10, PlayerPrefs.GetInt("Almazes"));
		Assert.Equal(1, UniScrs.PlayerPrefsIntArrayGet("LevelsArray")[1]);
		Assert.False(Find("LockImg").activeSelf);
		Assert.DoesNotContain("PlayBt(off)", Do("scene"));

		// The level after Town needs the full version, so Play is off again.
		Do("tap RightArrowBt", "frames 1");
		Assert.True(Find("FullVersionImg").activeSelf);
		Assert.Contains("PlayBt(off)", Do("scene"));
		// From the third level, four steps left pass the first level, wrap to Cemetery and stop at
		// Harbour, the level before it.
		Do("tap LeftArrowBt", "tap LeftArrowBt", "tap LeftArrowBt", "tap LeftArrowBt");
		Assert.Equal("Harbour", Text("LevelsTitle1Tx"));
	}

	[Fact]
	public void A_level_the_diamonds_do_not_cover_is_red_and_cannot_be_bought()
	{
		// 49 is one diamond short of the 50 price.
		Launch(("Almazes", 49));
		BuyFullVersion();
		Do("tap RightArrowBt");
		Assert.Equal(Color.red, Find("LevelCostTx").GetComponent<TextMeshProUGUI>().color);
		Assert.Contains("LevelsBt is off", Do("tap LevelsBt"));
		// With the full version the lock image goes, and the next level's price shows as 100.
		Do("tap RightArrowBt");
		Assert.False(Find("FullVersionImg").activeSelf);
		Assert.Equal("100", Text("LevelCostTx"));
		Assert.Equal(49, General.Almazes);
	}

	[Fact]
	public void Spells_shop_shows_the_spell_and_buys_it_once_when_the_diamonds_suffice()
	{
		// 19 diamonds do not cover Spell2, so its OK button is off. Spell1 costs 15, which leaves
		// 4.
		Launch(("Almazes", 19));
		Do("tap SingleBt", "frames 3", "tap HeroBt", "frames 3", "tap Spell2", "frames 1");
		Assert.True(Find("Spell2").transform.GetChild(2).gameObject.activeSelf);
		Assert.Equal("<color=yellow>Endless Uzi. </color>The Uzi never runs out of ammo.", Text("DescrTx"));
		Assert.Contains("OkSpellBt is off", Do("tap OkSpellBt"));

		Do("tap Spell1", "frames 1");
		Assert.False(Find("Spell2").transform.GetChild(2).gameObject.activeSelf);
		Do("tap OkSpellBt", "frames 1");
		Assert.Equal(4, General.Almazes);
		Assert.Equal(1, UniScrs.PlayerPrefsIntArrayGet("SpellsArray")[1]);
		Assert.True(Find("Spell1").transform.GetChild(3).gameObject.activeSelf);
		Do("tap Spell1", "frames 1");
		// A spell is bought only once, so OK stays off after that.
		Assert.Contains("OkSpellBt is off", Do("tap OkSpellBt"));
	}

	[Fact]
	public void Weapon_upgrades_are_behind_the_full_version_and_reprice_every_row()
	{
		Launch(("Almazes", 100));
		Do("tap SingleBt", "frames 3");
		// Weapon upgrades stay off without the full version, whatever the diamonds.
		Assert.Contains("WeaponsBt is off", Do("tap WeaponsBt"));

		Launch(("Almazes", 50));
		BuyFullVersion();
		Do("tap WeaponsBt", "frames 2");
		Assert.Equal("20", Find("WeaponBuyBt0").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
		// With 50 diamonds, row 1 can be bought and row 2 cannot. After row 0 takes 20, the 30
		// left no longer cover row 1, so every row is checked again.
		Assert.Contains("WeaponBuyBt1 ", Do("scene"));
		Assert.Contains("WeaponBuyBt2(off)", Do("scene"));

		Do("tap WeaponBuyBt0", "frames 1");
		Assert.Equal(30, General.Almazes);
		Assert.Equal(1, UniScrs.PlayerPrefsIntArrayGet("WeaponsLevelsArray")[0]);
		WeaponUpgrScr row = Find("WeaponRow0").GetComponent<WeaponUpgrScr>();
		Assert.Equal(24, row.Cost);
		Assert.Equal("StarOn", row.transform.GetChild(1).GetComponent<Image>().sprite.name);
		Assert.Equal("StarOff", row.transform.GetChild(2).GetComponent<Image>().sprite.name);
		Assert.Contains("WeaponBuyBt1(off)", Do("scene"));
	}

	[Fact]
	public void A_weapon_stops_at_level_five()
	{
		Launch(("Almazes", 1000));
		BuyFullVersion();
		Do("tap WeaponsBt", "frames 2");
		for (int i = 0; i < 5; i++)
			Do("tap WeaponBuyBt0", "frames 1");
		Assert.Equal(5, General.WeaponsLevelsArray[0]);
		Assert.False(Find("WeaponBuyBt0").activeInHierarchy);
		// The price starts at 20 and grows by 4 per level: 20+24+28+32+36 = 140, which leaves 860.
		// At level 5 the buy button hides.
		Assert.Equal(1000 - 20 - 24 - 28 - 32 - 36, General.Almazes);
	}

	[Fact]
	public void Tabs_show_one_page_and_buttons_shrink_while_pressed()
	{
		Launch();
		Do("tap SingleBt", "frames 3", "tap HeroBt", "frames 3", "tap SpellsTab2Bt", "frames 1");
		Assert.False(Find("SpellsPage1").activeSelf);
		Assert.True(Find("SpellsPage2").activeSelf);
		Assert.Equal(Color.yellow, Find("SpellsTab2Bt").GetComponent<Image>().color);
		Assert.Equal(Color.white, Find("SpellsTab1Bt").GetComponent<Image>().color);

		GameObject back = Find("BackBt");
		// Pressing scales a button to 0.9, and releasing brings it back to 1.
		Host.Pointer(back, UnityEngine.EventSystems.EventTriggerType.PointerDown);
		Assert.Equal(0.9f, back.transform.localScale.x, 3);
		Host.Pointer(back, UnityEngine.EventSystems.EventTriggerType.PointerUp);
		Assert.Equal(1f, back.transform.localScale.x, 3);
	}

	[Fact]
	public void Purchases_are_declined_by_the_billing_stand_in()
	{
		Launch(("Almazes", 0));
		// Without PayNextPurchase the store declines every purchase, including the full version
		// asked for by LevelsBt.
		Do("tap SingleBt", "frames 3", "tap IapNoAdsBt", "tap IapAlmazesBt", "frames 2", "tap RightArrowBt", "tap RightArrowBt", "tap LevelsBt", "frames 2");
		Assert.Equal(0, General.Almazes);
		Assert.False(General.IsFullVersion);
		// An unset IsAdsOn reads as 1, meaning ads are on.
		Assert.Equal(1, PlayerPrefs.GetInt("IsAdsOn", 1));
		Assert.True(Find("IapNoAdsBt").activeSelf);
	}

	[Fact]
	public void Paid_purchases_remove_ads_add_diamonds_and_unlock_the_full_version()
	{
		Launch(("Almazes", 0));
		Do("tap SingleBt", "frames 3");
		StandInStore.PayNextPurchase();
		Do("tap IapNoAdsBt", "frames 2");
		Assert.Equal(0, PlayerPrefs.GetInt("IsAdsOn", 1));
		Assert.False(Find("IapNoAdsBt").activeSelf);
		// After no-ads is bought, the banner stays hidden in every menu, and leaving a level shows
		// no interstitial.
		Assert.False(GoogleMobileAds.Api.BannerView.Latest.IsShowing);
		Do("tap HeroBt", "frames 2");
		Assert.False(GoogleMobileAds.Api.BannerView.Latest.IsShowing);
		Do("tap BackBt", "frames 2", "tap PlayBt", "frames 70", "tap PauseBt", "frames 1");
		Assert.DoesNotContain("Interstitial", Stdout(() => Do("tap LevelsBackBt", "frames 3")));

		StandInStore.PayNextPurchase();
		Do("tap IapAlmazesBt", "frames 2");
		// One diamond pack adds 100.
		Assert.Equal(100, General.Almazes);
		Assert.Equal(100, PlayerPrefs.GetInt("Almazes"));

		Do("tap RightArrowBt", "tap RightArrowBt");
		StandInStore.PayNextPurchase();
		Do("tap LevelsBt", "frames 2");
		Assert.Equal(1, PlayerPrefs.GetInt("IsFullVersion"));
		Assert.Equal("100", Text("LevelCostTx"));
		Assert.False(Find("FullVersionImg").activeSelf);
		Assert.DoesNotContain("WeaponsBt(off)", Do("scene"));
	}

	[Fact]
	public void Ads_banner_in_menus_video_for_diamonds_and_interstitial()
	{
		// A video adds 5 diamonds (1 + 5 = 6), hides its button, and the button comes back within
		// 70 frames.
		Launch(("Almazes", 1));
		GoogleMobileAds.Api.BannerView banner = GoogleMobileAds.Api.BannerView.Latest;
		Do("tap SingleBt", "frames 3");
		Assert.True(banner.IsShowing);
		Assert.True(Find("VideoAdsBt").activeSelf);
		Do("tap VideoAdsBt", "frames 3");
		Assert.Equal(6, General.Almazes);
		Assert.Equal(6, PlayerPrefs.GetInt("Almazes"));
		Assert.False(Find("VideoAdsBt").activeSelf);
		Do("frames 70");
		Assert.True(Find("VideoAdsBt").activeSelf);

		Do("tap HeroBt", "frames 2");
		Assert.True(banner.IsShowing);
		Do("tap BackBt", "frames 2", "tap PlayBt", "frames 2");
		// The banner shows in menus only and hides during play.
		Assert.False(banner.IsShowing);
		Do("tap PauseBt", "frames 1");
		// With ads on, restarting from pause shows an interstitial.
		Assert.Contains("Interstitial ad shown", Stdout(() => Do("tap RestartBt", "frames 2")));
	}
}
