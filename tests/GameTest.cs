using System;
using System.IO;
using System.Linq;
using CnControls;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh from the host, as a player would; the engine is shared, so the
// tests run one at a time. PlayerPrefs live in a file of the test run's own.
public abstract class GameTest
{
	static GameTest() => Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "zombie-tests-" + Environment.ProcessId + ".txt"));

	protected GameTest()
	{
		PlayerPrefs.DeleteAll();
		foreach (string axis in new[] { "Horizontal", "Vertical", "Horizontal2" })
			CnInputManager.SetAxis(axis, 0);
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
	}

	protected static void Launch(params (string key, int value)[] saved)
	{
		foreach (var (key, value) in saved)
			PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
		UnityEngine.Random.InitState(7);
		Host.Boot();
		Host.Frames(3);
	}

	protected static void StartLevel(params (string key, int value)[] saved)
	{
		Launch(saved);
		Do("tap SingleBt", "frames 3", "tap PlayBt", "frames 3");
	}

	protected static void FramesUntil(Func<bool> done, int limit)
	{
		for (int i = 0; i < limit && !done(); i++)
			Host.Frames(1);
		Assert.True(done(), "not reached in " + limit + " frames");
	}

	// Runs host commands; "frames" lines advance the game.
	protected static string Do(params string[] lines) => string.Concat(lines.Select(Host.Run));

	protected static GameObject Find(string name) => Engine.LiveObjects().LastOrDefault(g => g.name == name);
	protected static GeneralScr General => World.General;
	protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
	protected static HeroScr Hero => Find("Hero1Obj").GetComponent<HeroScr>();
	protected static GameManagerScr Manager => Find("GameManager").GetComponent<GameManagerScr>();
	protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	protected static string Stdout(Action action)
	{
		TextWriter before = Console.Out;
		var writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(before);
		}
		return writer.ToString();
	}
}
