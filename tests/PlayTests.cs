using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
	static void StartLevel(params (string key, int value)[] saved)
	{
		Launch(saved);
		Do("tap SingleBt", "frames 3", "tap PlayBt", "frames 3");
	}

	static HeroScr Hero => Find("Hero1Obj").GetComponent<HeroScr>();
	static GameManagerScr Manager => Find("GameManager").GetComponent<GameManagerScr>();
	static GameObject[] Zombies => GameObject.FindGameObjectsWithTag("Zombies");

	static void FramesUntil(System.Func<bool> done, int limit)
	{
		for (int i = 0; i < limit && !done(); i++)
			Host.Frames(1);
		Assert.True(done(), "not reached in " + limit + " frames");
	}

	[Fact]
	public void A_level_runs_its_waves_from_the_file_to_the_win_window_and_pays_diamonds()
	{
		StartLevel(("Almazes", 5));
		Assert.NotNull(Find("Hero1Obj"));
		Assert.NotNull(Find("BotObj"));
		Assert.Equal("1", Text("WaveTx"));
		FramesUntil(() => Text("WaveTx") == "Wave 1", 90);
		FramesUntil(() => Text("ZombiesTx") == "3/3", 300);
		Do("axis Horizontal2 -1");
		FramesUntil(() => Manager.CurrentWave == 2, 3000);
		Assert.Equal("5", Text("WaveTx"));
		FramesUntil(() => Text("WaveTx") == "Wave 2", 400);
		FramesUntil(() => Manager.CurrentWave == 3 && Manager.TimeToWave == 0, 4000);
		Do("axis Horizontal2 1");
		FramesUntil(() => Find("WindowWinObj(Clone)") != null, 4000);

		int kills = Manager.KilledZombies;
		Assert.Equal(17, kills);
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
		float start = UniScrs.SqrtDistance2(zombie.transform.position, Hero.transform.position);
		FramesUntil(() => Hero.Hp < Hero.MaxHp, 2000);
		Assert.True(UniScrs.SqrtDistance2(zombie.transform.position, Hero.transform.position) < start);
		Assert.Equal(95, Hero.Hp);
		Assert.NotEqual(Vector3.zero, Hero.DmgPowerGet);
		Assert.Equal(0.2f, Hero.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.G, 3);
		Do("frames 2");
		Assert.Equal(95, Find("HeroHpObj").GetComponent<HpRectangleScr>().Hp);
		Assert.Equal(285, Find("HpFillObj").GetComponent<RectTransform>().sizeDelta.x, 1);
	}

	[Fact]
	public void A_killed_zombie_leaves_a_corpse_money_and_blood_painted_on_the_floor()
	{
		StartLevel();
		FramesUntil(() => Zombies.Length > 0, 200);
		GameObject zombie = Zombies[0];
		Vector3 at = zombie.transform.position;
		Hero.transform.position = at + new Vector3(300, 0);
		Do("axis Horizontal2 -1");
		FramesUntil(() => zombie == null, 600);
		Assert.NotNull(Find("ZombieDieObj1(Clone)"));
		Assert.True(General.Money >= 10);
		Do("axis Horizontal2 0", "frames 120");
		Transform floor = Find("BloodFloor").transform;
		Assert.Contains(Enumerable.Range(0, floor.childCount).SelectMany(i => floor.GetChild(i).GetComponent<SpriteRenderer>().sprite.texture.GetPixels()),
			c => c.r > 0.5f && c.a > 0.5f);
	}
}
