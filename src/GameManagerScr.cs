/*
 * Runs a wave-based round and its win and defeat screens. In single-player or on the server, Start
 * loads per-wave settings into arrays indexed by wave minus one. It then chains Invoke timers:
 * CheckTimeToWave counts down, StartWave calls SetSpawns to configure spawn points, and SetSpawns
 * schedules CheckWave, which polls every second until a wave is cleared and then starts the next
 * wave or declares a win. CheckHeroes and SendToClient run once a second on every peer; the server
 * sends its state to the client. Earned currency is added to GeneralScr and saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Events;
using EazyTools.SoundManager;
using TMPro;
using UnityEngine.SceneManagement;

public class GameManagerScr : MonoBehaviour
{
    public string WavesFileName = "WavesArray";

    /// <summary>
    /// One-based wave number; every per-wave array is read at CurrentWave-1.
    /// </summary>
    public int CurrentWave = 1;
	private GameObject CurrentWaveObject;
	private GameObject CurrentZombiesCountObject;
	/// <summary>
	/// Seconds left before the next wave starts; StartWave sets it to 0 while a wave is running,
	/// and SendToClient uses that 0 to choose what to show.
	/// </summary>
	public int TimeToWave = 1;
	public int SumZombies;
	/// <summary>
	/// Zombie total at the start of the wave; 0 means not yet captured, so CheckWave takes the
	/// first non-zero count.
	/// </summary>
	public int MaxSumZombies = 0;
    public GameObject[] SpawnPoints;
	public SpawnPointScr[] SpawnPointsScr;
    IniParser2 Arrays;
	
	public int MaxWaves;
	public int[] MaxObjects;
	public int[] MaxDifficul;
	public int[] CountSpawnPoints;
	
	public int[] Zomb1ToSpawn;
	public int[] Zomb2ToSpawn;
	public int[] Zomb3ToSpawn;
	public int[] Zomb4ToSpawn;
	public int[] Zomb5ToSpawn;
	
	public GameObject FailedObj;
	public GameObject WinObj;

	/// <summary>
	/// Shows the win screen and grants the reward; the isWin check makes sure this happens at most
	/// once, including when CheckWave has already declared the win.
	/// </summary>
	public void ClientWin()
	{
		if (!isWin)
		{
			if (_GeneralScr.isSound)
			{
				SoundManager.StopAllMusic();
				SoundManager.PlayMusic(_GeneralScr.Sounds[26], 1f, false, true);
			}
		
			isWin = true;
			
			WinCreatedObj = UniScrs.CreateUIObject(WinObj);
			WinCreatedObj.GetComponent<GetChilds>().Childs[0].GetComponent<CounterScr>().TargetNumber = KilledZombies;

			// KilledZombies / 30 is integer division, so the Floor has no effect. For example, 95
			// kills give 3, and with LevelIndex 1 the reward is 3*2+100 = 106.
			AlmazesCollected = Mathf.Floor(KilledZombies / 30);
			WinCreatedObj.GetComponent<GetChilds>().Childs[1].GetComponent<CounterScr>().TargetNumber = AlmazesCollected * (_GeneralScr.LevelIndex + 1) + 100;

			General.GetComponent<GeneralScr>().Almazes += (int) AlmazesCollected * (_GeneralScr.LevelIndex + 1) + 100;

			PlayerPrefs.SetInt ("Almazes", General.GetComponent<GeneralScr>().Almazes);
			PlayerPrefs.Save ();
		}
	}

	public int KilledZombies;
	public bool isWin;
	public bool isDef;

	//auxiles
	private GameObject General;
	private GeneralScr _GeneralScr;
	private BluetoothWritePackage WritePackage;
	GameObject FailedCreatedObj;
	GameObject WinCreatedObj;
	GameObject[] Heroes;
	/// <summary>
	/// Set by CheckHeroes to true when any hero found is not dead.
	/// </summary>
	bool isHeroDied;
	public float AlmazesCollected;
	/// <summary>
	/// Each object looked up by name must exist in the scene, or the following GetComponent calls
	/// throw.
	/// </summary>
	void Start () {
		WritePackage = new BluetoothWritePackage(9);
		General = GameObject.Find ("GeneralObj");
		_GeneralScr = General.GetComponent<GeneralScr>();

		Invoke ("CheckHeroes",1);
		CurrentWaveObject = GameObject.Find ("WaveTx");
		CurrentZombiesCountObject = GameObject.Find ("ZombiesTx");

		// Only single-player or the server loads wave data and drives the waves; a multiplayer
		// client only shows what the server sends.
		if ((!General.GetComponent<GeneralScr>().isMultiplayer) || (General.GetComponent<GeneralScr>().isServer))
		{
			SpawnPointsScr = new SpawnPointScr[SpawnPoints.Length];
			for(int i=0;i<SpawnPoints.Length;i++)
			{
				SpawnPointsScr[i] = SpawnPoints[i].GetComponent<SpawnPointScr>();
			}

			Arrays = new IniParser2(WavesFileName);

			// The wave count is the text after '_' in the first section name. For example,
			// "MaxObjects_10" gives 10, and every section read below must carry the same suffix,
			// with keys y1 through y10.
			MaxWaves = int.Parse(Arrays.EnumSections()[0].Split('_')[1]);
			MaxObjects = new int[MaxWaves];
			MaxDifficul = new int[MaxWaves];
			CountSpawnPoints = new int[MaxWaves];

			Zomb1ToSpawn = new int[MaxWaves];
			Zomb2ToSpawn = new int[MaxWaves];
			Zomb3ToSpawn = new int[MaxWaves];
			Zomb4ToSpawn = new int[MaxWaves];
			Zomb5ToSpawn = new int[MaxWaves];

			for(int i=1;i<=MaxWaves;i++)
			{
				MaxObjects[i-1] = int.Parse(Arrays.GetSetting("MaxObjects_"+MaxWaves.ToString(),"y"+i.ToString()));
				MaxDifficul[i-1] = int.Parse(Arrays.GetSetting("MaxDifficul_"+MaxWaves.ToString(),"y"+i.ToString()));
				CountSpawnPoints[i-1] = int.Parse(Arrays.GetSetting("CountSpawnPoints_"+MaxWaves.ToString(),"y"+i.ToString()));

				Zomb1ToSpawn[i-1] = int.Parse(Arrays.GetSetting("Zomb1ToSpawn_"+MaxWaves.ToString(),"y"+i.ToString()));
				Zomb2ToSpawn[i-1] = int.Parse(Arrays.GetSetting("Zomb2ToSpawn_"+MaxWaves.ToString(),"y"+i.ToString()));
				Zomb3ToSpawn[i-1] = int.Parse(Arrays.GetSetting("Zomb3ToSpawn_"+MaxWaves.ToString(),"y"+i.ToString()));
				Zomb4ToSpawn[i-1] = int.Parse(Arrays.GetSetting("Zomb4ToSpawn_"+MaxWaves.ToString(),"y"+i.ToString()));
				Zomb5ToSpawn[i-1] = int.Parse(Arrays.GetSetting("Zomb5ToSpawn_"+MaxWaves.ToString(),"y"+i.ToString()));
			}
			
			// The first wave begins after the starting TimeToWave (1 second by default), while
			// CheckTimeToWave updates the countdown text in parallel.
			Invoke ("StartWave",TimeToWave);
			Invoke ("CheckTimeToWave",1);
			CurrentWaveObject.GetComponent<TextMeshProUGUI> ().text = TimeToWave.ToString ();
			CurrentZombiesCountObject.GetComponent<TextMeshProUGUI> ().text = "";		
		}
		Invoke ("SendToClient",1);
	}

	/// <summary>
	/// Re-schedules itself every second with no stop condition. The client refreshes its labels
	/// from the fields, and the server sends a state packet whose first byte is 5.
	/// </summary>
	void SendToClient()
	{
		if ((General.GetComponent<GeneralScr>().isMultiplayer) && (!General.GetComponent<GeneralScr>().isServer))
		{
			if (TimeToWave > 0)
			{
				CurrentWaveObject.GetComponent<TextMeshProUGUI> ().text = TimeToWave.ToString();
				CurrentZombiesCountObject.GetComponent<TextMeshProUGUI> ().text = "";		
			}
			else
			{
				CurrentWaveObject.GetComponent<TextMeshProUGUI> ().text = _GeneralScr.language.GetSetting(_GeneralScr.lang_os, "val60") + " " + CurrentWave.ToString();
				CurrentZombiesCountObject.GetComponent<TextMeshProUGUI> ().text = SumZombies + "/" + MaxSumZombies.ToString ();
			}
		}

		Invoke ("SendToClient", 1);
		if (General.GetComponent<GeneralScr>().isMultiplayer && General.GetComponent<GeneralScr>().isServer)
		{
			WritePackage.StartPackage();
			WritePackage.AddBytes((byte)5);
			// The clamp keeps a negative countdown from becoming a large byte; the counts and the
			// wave number are cast to single bytes.
			WritePackage.AddBytes((byte)Mathf.Max(TimeToWave,0));
			WritePackage.AddBytes((byte)SumZombies);
			WritePackage.AddBytes((byte)MaxSumZombies);
			WritePackage.AddBytes((byte)CurrentWave);
			WritePackage.AddBytes(UniScrs.UShortIncreaseConflict((ushort)KilledZombies,255));
			WritePackage.AddBytes((byte)(isWin ? 1 : 0));
			
			WritePackage.EndPackage();
			General.GetComponent<GeneralScr>().GoogleSendMess(WritePackage.Array,true);		
		}
	}
	
	/// <summary>
	/// Polls every second until no hero is alive and there is no win. If no object carries the
	/// "Heroes" tag, the flag stays false and defeat happens on the first check. After defeat the
	/// method does not re-schedule, so the penalty screen appears only once.
	/// </summary>
	void CheckHeroes()
	{
		Heroes = GameObject.FindGameObjectsWithTag("Heroes");
		isHeroDied = false;
		for(int i=0;i<Heroes.Length;i++)
		{
			if (Heroes[i].GetComponent<HeroScr>() != null)
			isHeroDied = isHeroDied || !Heroes[i].GetComponent<HeroScr>().isDie;
			if (Heroes[i].GetComponent<HeroBScr>() != null)
			isHeroDied = isHeroDied || !Heroes[i].GetComponent<HeroBScr>().isDie;
		}

		if (!isHeroDied && !isWin)
		{
			if (_GeneralScr.isSound)
			{
				SoundManager.StopAllMusic();
				SoundManager.PlayMusic(_GeneralScr.Sounds[27], 1f, false, true);
			}
			isDef = true;
			
			FailedCreatedObj = UniScrs.CreateUIObject(FailedObj);
			FailedCreatedObj.GetComponent<GetChilds>().Childs[0].GetComponent<CounterScr>().TargetNumber = KilledZombies;

			AlmazesCollected = Mathf.Floor(KilledZombies / 30);
			// Defeat reward is floor(kills/30) times (LevelIndex+1), plus the wave number when
			// SpellsArray[10] is 1. For example, 65 kills at LevelIndex 0 on wave 4 with the spell
			// give 2+4 = 6.
			FailedCreatedObj.GetComponent<GetChilds>().Childs[1].GetComponent<CounterScr>().TargetNumber = AlmazesCollected * (_GeneralScr.LevelIndex + 1) +(General.GetComponent<GeneralScr>().SpellsArray[10] == 1 ? CurrentWave : 0);
			FailedCreatedObj.transform.GetChild(4).GetChild(1).GetComponent<TextMeshProUGUI>().text = "= "+(_GeneralScr.LevelIndex + 1);

			General.GetComponent<GeneralScr>().Almazes += (int) AlmazesCollected * (_GeneralScr.LevelIndex + 1) + (General.GetComponent<GeneralScr>().SpellsArray[10] == 1 ? CurrentWave : 0);

			if (General.GetComponent<GeneralScr>().SpellsArray[10] == 1)
			{
				FailedCreatedObj.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
				FailedCreatedObj.GetComponent<GetChilds>().Childs[2].GetComponent<TextMeshProUGUI>().text = "= " + CurrentWave;
			}

			PlayerPrefs.SetInt ("Almazes", General.GetComponent<GeneralScr>().Almazes);
			PlayerPrefs.Save ();
		}
		else
		{
			Invoke("CheckHeroes",1);
		}
	}

	/// <summary>
	/// Ticks once a second and stops scheduling itself when the count reaches 0; the wave start is
	/// a separate timer, so this only drives the display.
	/// </summary>
	void CheckTimeToWave()
	{
		TimeToWave -= 1;
		if (TimeToWave > 0)
		{
			Invoke ("CheckTimeToWave", 1);
			CurrentWaveObject.GetComponent<TextMeshProUGUI> ().text = TimeToWave.ToString ();
		}
	}

	/// <summary>
	/// Configures only the first CountSpawnPoints[wave-1] spawn points, so that count must not
	/// exceed SpawnPointsScr.Length, and each point needs at least five SpawnObjects.
	/// </summary>
	void SetSpawns()
	{
		for(int i=0;i<CountSpawnPoints[CurrentWave-1];i++)
		{
			SpawnPointsScr[i].MaxSpawnObjects = MaxObjects[CurrentWave-1];
			SpawnPointsScr[i].MaxDifficul = MaxDifficul[CurrentWave-1];
			SpawnPointsScr[i].SpawnObjects[0].ChangeCountToSpawn(Zomb1ToSpawn[CurrentWave-1]);
			SpawnPointsScr[i].SpawnObjects[1].ChangeCountToSpawn(Zomb2ToSpawn[CurrentWave-1]);
			SpawnPointsScr[i].SpawnObjects[2].ChangeCountToSpawn(Zomb3ToSpawn[CurrentWave-1]);
			SpawnPointsScr[i].SpawnObjects[3].ChangeCountToSpawn(Zomb4ToSpawn[CurrentWave-1]);
			SpawnPointsScr[i].SpawnObjects[4].ChangeCountToSpawn(Zomb5ToSpawn[CurrentWave-1]);
		}

		// The 3-second delay gives the spawn points time to produce zombies before the cleared
		// check could see zero.
		Invoke ("CheckWave", 3);
	}

	void CheckWave()
	{
		SumZombies = 0;
		for(int i=0;i<CountSpawnPoints[CurrentWave-1];i++)
		{
			SumZombies += SpawnPointsScr[i].ZombiesNow;
		}

		// A wave counts as cleared only when every active spawn point reports zero living zombies.
		if (SumZombies > 0)
		{
			Invoke ("CheckWave", 1);
			if (MaxSumZombies == 0)
			{
				MaxSumZombies = SumZombies;
			}
			CurrentZombiesCountObject.GetComponent<TextMeshProUGUI> ().text = SumZombies + "/" + MaxSumZombies.ToString();
		}
		else
		{
			if (CurrentWave < MaxWaves)
			{
				CurrentWave += 1;
				// The break grows by 5 seconds per wave and is capped at 30: wave 2 waits 5 s,
				// wave 4 waits 15 s, and wave 7 or later waits 30 s.
				TimeToWave = Mathf.Min(5*(CurrentWave-1),30);
				Invoke ("StartWave",TimeToWave);
				Invoke ("CheckTimeToWave",1);
				CurrentWaveObject.GetComponent<TextMeshProUGUI> ().text = TimeToWave.ToString ();		
				CurrentZombiesCountObject.GetComponent<TextMeshProUGUI> ().text = "";
				// Reset so that the next wave's total is captured afresh.
				MaxSumZombies = 0;
			}
			else
			{
				if (!isWin)
				{
					if (_GeneralScr.isSound)
					{
						SoundManager.StopAllMusic();
						SoundManager.PlayMusic(_GeneralScr.Sounds[26], 1f, false, true);
					}
					
					isWin = true;
				
					WinCreatedObj = UniScrs.CreateUIObject(WinObj);
					WinCreatedObj.GetComponent<GetChilds>().Childs[0].GetComponent<CounterScr>().TargetNumber = KilledZombies;

					AlmazesCollected = Mathf.Floor(KilledZombies / 30);
					WinCreatedObj.GetComponent<GetChilds>().Childs[1].GetComponent<CounterScr>().TargetNumber = AlmazesCollected * (_GeneralScr.LevelIndex + 1) + 100;
					WinCreatedObj.transform.GetChild(5).GetChild(1).GetComponent<TextMeshProUGUI>().text = "= "+(_GeneralScr.LevelIndex + 1);
					
					General.GetComponent<GeneralScr>().Almazes += (int) AlmazesCollected * (_GeneralScr.LevelIndex + 1) + 100;

					PlayerPrefs.SetInt ("Almazes", General.GetComponent<GeneralScr>().Almazes);
					PlayerPrefs.Save ();
				}
			}
		}		
	}

	/// <summary>
	/// SetSpawns runs first, so the new wave's counts are configured before ZombiesNow is summed
	/// and CheckWave is scheduled.
	/// </summary>
	void StartWave()
	{
		SetSpawns();

		// Zero marks the wave as running for SendToClient and the packet.
		TimeToWave = 0;
		CurrentWaveObject.GetComponent<TextMeshProUGUI> ().text = _GeneralScr.language.GetSetting(_GeneralScr.lang_os, "val60") + " " + CurrentWave.ToString ();		

		SumZombies = 0;
		for(int i=0;i<CountSpawnPoints[CurrentWave-1];i++)
		{
			SumZombies += SpawnPointsScr[i].ZombiesNow;
		}
		MaxSumZombies = SumZombies;
		CurrentZombiesCountObject.GetComponent<TextMeshProUGUI> ().text = SumZombies + "/" + MaxSumZombies.ToString ();		
	}
}
