/*
 * Builds byte messages in the format the host sends and feeds them to the joiner's `GBtScr` as
 * Base64 text, then checks the objects and scene the joiner ends up with. `Package` writes the
 * message type as the first byte. `State`, `Hero` and `Zombie` lay out a full game-state message,
 * and `Level` builds a scene change. `JoinerInLevel` must run first in each game test: it marks
 * the link connected with this side as a client, then loads level 1. `Receive` delivers one
 * message and lets two frames pass so its effects appear.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The messages of a linked game, fed to the joiner's side as the link would deliver them.
public class MessageTests : GameTest
{
	/// <summary>
	/// Starts a 1024-byte package and writes the message type byte first: 1 is state, 4 a build, 5
	/// a wave, 6 a level change.
	/// </summary>
	static BluetoothWritePackage Package(byte type)
	{
		var package = new BluetoothWritePackage(1024);
		package.StartPackage();
		package.AddBytes(type);
		return package;
	}

	/// <summary>
	/// Writes the other hero: x and y passed through `UShortIncreaseConflict`, three bytes, 100 and
	/// 80 as ushorts, then six weapon levels 0 to 5. The test reads back Hp 80 and those six
	/// levels.
	/// </summary>
	static void Hero(BluetoothWritePackage p, ushort x, ushort y, byte flags = 0)
	{
		p.AddBytes(UniScrs.UShortIncreaseConflict(x));
		p.AddBytes(UniScrs.UShortIncreaseConflict(y));
		p.AddBytes((byte)1);
		p.AddBytes(flags);
		p.AddBytes((byte)0);
		p.AddBytes((ushort)100);
		p.AddBytes((ushort)80);
		for (int i = 0; i < 6; i++)
			p.AddBytes((byte)i);
	}

	/// <summary>
	/// Unlike the hero, a zombie's id and coordinates are written as plain ushorts, followed by the
	/// flags and six fixed bytes.
	/// </summary>
	static void Zombie(BluetoothWritePackage p, ushort id, ushort x, ushort y, byte flags)
	{
		p.AddBytes(id);
		p.AddBytes(x);
		p.AddBytes(y);
		p.AddBytes(flags);
		p.AddBytes((byte)5);
		p.AddBytes((byte)8);
		p.AddBytes((byte)50);
		p.AddBytes((byte)10);
		p.AddBytes((byte)1);
		p.AddBytes((byte)1);
	}

	/// <summary>
	/// A state message is the hero, a count byte and that many zombies, then a count byte and that
	/// many items. Each item is id, type 2, x 2500, y 780 and Hp 20. Counts are single bytes, so
	/// lists over 255 entries would wrap.
	/// </summary>
	static byte[] State(ushort[] zombies, ushort[] items, ushort zombieX = 2600, byte flags = 0)
	{
		BluetoothWritePackage p = Package(1);
		Hero(p, 2700, 770);
		p.AddBytes((byte)zombies.Length);
		foreach (ushort id in zombies)
			Zombie(p, id, zombieX, 760, flags);
		p.AddBytes((byte)items.Length);
		foreach (ushort id in items)
		{
			p.AddBytes(id);
			p.AddBytes((byte)2);
			p.AddBytes(UniScrs.UShortIncreaseConflict(2500));
			p.AddBytes(UniScrs.UShortIncreaseConflict(780));
			p.AddBytes((byte)20);
		}
		p.EndPackage();
		return p.Array;
	}

	/// <summary>
	/// The level message needs the link marked connected and this side marked as not the server
	/// before it arrives.
	/// </summary>
	static void JoinerInLevel()
	{
		Launch();
		GBtScr bluetooth = Find("GBtObj").GetComponent<GBtScr>();
		bluetooth.isConnected = true;
		General.isMultiplayer = true;
		General.isServer = false;
		Receive(Level(1));
	}

	static byte[] Level(byte index)
	{
		BluetoothWritePackage p = Package(6);
		p.AddBytes(index);
		p.EndPackage();
		return p.Array;
	}

	/// <summary>
	/// The bytes travel as Base64 text, the way `GBt_OnMessage` takes them. The two frames let any
	/// objects made or destroyed by the message settle before the test checks.
	/// </summary>
	static void Receive(byte[] message)
	{
		Find("GBtObj").GetComponent<GBtScr>().GBt_OnMessage(System.Convert.ToBase64String(message));
		Host.Frames(2);
	}

	[Fact]
	public void Packages_read_back_what_was_written_and_conflicting_bytes_are_stepped_over()
	{
		// Seven bytes: one type byte plus three ushorts of two bytes each, so starting and ending
		// the package adds no bytes to `Array`.
		BluetoothWritePackage p = Package(7);
		p.AddBytes((ushort)700);
		p.AddBytes(UniScrs.UShortIncreaseConflict(255));
		p.AddBytes(UniScrs.UShortIncreaseConflict(0xFF10));
		p.EndPackage();
		Assert.Equal(7, p.Array.Length);

		var read = new BluetoothReadPackage();
		read.StartRead(p.Array);
		Assert.Equal(7, read.ReadByte());
		Assert.Equal(700, read.ReadUShort());
		// Written through `UShortIncreaseConflict`, 255 reads back as 256.
		Assert.Equal(256, read.ReadUShort());
		Assert.Equal(0x0000, read.ReadUShort() & 0xFF00);
		// The first three bytes are the type and 700, which are written plain. The check covers
		// only the bytes from the two adjusted values on.
		Assert.DoesNotContain((byte)255, p.Array.Skip(3));
	}

	[Fact]
	public void The_joiner_makes_updates_and_removes_mirrors_by_id()
	{
		JoinerInLevel();
		Assert.Equal("Game_level", Scene);
		// Each state is delivered twice, and the checks run only after the second copy.
		Receive(State(new ushort[] { 5, 6 }, new ushort[] { 9 }));
		Receive(State(new ushort[] { 5, 6 }, new ushort[] { 9 }));

		GameObject other = Find("Hero1BObj(Clone)");
		// Coordinates sent as (2700, 770) become a target of (700, −230), so the joiner subtracts
		// 2000 from x and 1000 from y. Zombies at (2600, 760) likewise map to (600, −240).
		Assert.Equal(new Vector3(700, -230), other.GetComponent<HeroBScr>().target);
		Assert.Equal(80, other.GetComponent<HeroBScr>().Hp);
		Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, other.GetComponent<HeroBScr>().GetWeaponsLevelsArray.Take(6));
		GameObject[] mirrors = GameObject.FindGameObjectsWithTag("Zombies");
		Assert.Equal(new ushort[] { 5, 6 }, mirrors.Select(z => z.GetComponent<IDScr>().ID).OrderBy(id => id));
		Assert.All(mirrors, z => Assert.Equal(new Vector3(600, -240), z.GetComponent<ZombieBScr>().target));
		GameObject item = GameObject.FindGameObjectsWithTag("Items").Single();
		Assert.Equal(9, item.GetComponent<IDScr>().ID);
		Assert.Equal("ItemObj2(Clone)", item.name);
		Assert.Equal(20, item.GetComponent<ItemScr>().Hp);

		// Zombie 5 and item 9 are left out of these states, and zombie 6 is sent at x 2650 with
		// flags 0b111. The flags show as the Attack animation, a flipped skeleton and a green tint
		// of 0.2.
		Receive(State(new ushort[] { 6 }, new ushort[0], 2650, 0b111));
		Receive(State(new ushort[] { 6 }, new ushort[0], 2650, 0b111));
		GameObject left = GameObject.FindGameObjectsWithTag("Zombies").Single();
		Assert.Equal(6, left.GetComponent<IDScr>().ID);
		Assert.Equal(new Vector3(650, -240), left.GetComponent<ZombieBScr>().target);
		Assert.Equal("Attack", UniScrs.GetAnimName(left));
		Assert.True(UniScrs.GetAnimFlipX(left));
		Assert.Equal(0.2f, left.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.G, 3);
		// The zombie that left the list is replaced by a death object rather than just vanishing.
		Assert.NotNull(Find("ZombieDieObj1(Clone)"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Items"));
	}

	[Fact]
	public void Mirrors_made_before_are_found_by_id_when_the_hosts_list_grows()
	{
		JoinerInLevel();
		Receive(State(new ushort[] { 6 }, new ushort[] { 9 }));
		Receive(State(new ushort[] { 6 }, new ushort[] { 9 }));
		Receive(State(new ushort[] { 5, 6 }, new ushort[] { 8, 9 }));
		Receive(State(new ushort[] { 5, 6 }, new ushort[] { 8, 9 }));
		Assert.Equal(new ushort[] { 5, 6 }, GameObject.FindGameObjectsWithTag("Zombies").Select(z => z.GetComponent<IDScr>().ID).OrderBy(id => id));
		Assert.Equal(new ushort[] { 8, 9 }, GameObject.FindGameObjectsWithTag("Items").Select(i => i.GetComponent<IDScr>().ID).OrderBy(id => id));
	}

	[Fact]
	public void The_joiner_follows_the_hosts_wave_win_builds_and_levels()
	{
		JoinerInLevel();
		// The wave payload is four bytes 0, 4, 6, 2, a ushort 31 and a byte 1. The screen shows
		// "Wave 2" and "4/6", and the win window opens.
		BluetoothWritePackage wave = Package(5);
		foreach (byte b in new byte[] { 0, 4, 6, 2 })
			wave.AddBytes(b);
		wave.AddBytes((ushort)31);
		wave.AddBytes((byte)1);
		wave.EndPackage();
		Receive(wave.Array);
		Do("frames 60");
		Assert.Equal("Wave 2", Text("WaveTx"));
		Assert.Equal("4/6", Text("ZombiesTx"));
		Assert.NotNull(Find("WindowWinObj(Clone)"));
		// 101 follows the diamond rule in the play tests: 31 / 30 + 100 = 1 + 100 with integer
		// division.
		Assert.Equal(101, PlayerPrefs.GetInt("Almazes"));

		BluetoothWritePackage build = Package(4);
		build.AddBytes((byte)0);
		build.AddBytes((ushort)2500);
		build.AddBytes((ushort)780);
		build.EndPackage();
		Receive(build.Array);
		// A build at (2500, 780) lands at (500, −220), the same 2000 and 1000 offsets as the state
		// message.
		Assert.Equal(new Vector3(500, -220), Find("ItemObj1(Clone)").transform.position);

		Receive(Level(0));
		Assert.Equal("Levels_level", Scene);
		// Level byte 0 opens the level list. Byte 3 loads "Game_level3" with `LevelIndex` 2, and
		// byte 1 loaded plain "Game_level".
		Receive(Level(3));
		Assert.Equal("Game_level3", Scene);
		Assert.Equal(2, General.LevelIndex);
	}
}
