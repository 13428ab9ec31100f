/*
 * Spawns objects from a weighted list in timed bursts while keeping to a difficulty budget.
 * SetTime refills Timer at a fixed interval, and Update makes one attempt on each frame that has
 * Timer left. Each attempt picks an entry that still has count left. It spawns that entry near
 * this point if the tagged population and CurrentDifficul allow, and records it in ObjectsBase.
 * Destroyed records give their difficulty back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One spawn entry: what to spawn, how many remain, its difficulty cost and its weight in the
/// random pick.
/// </summary>
[System.Serializable]
public struct SpawnObject
{
    public GameObject ObjToSpawn;
    public int CountToSpawn;
    public int Difficul;
    public float Chance;
    public SpawnObject(GameObject ObjToSpawn, int CountToSpawn, int Difficul = 1, float Chance = 1)
    {
        this.ObjToSpawn = ObjToSpawn;
        this.CountToSpawn = CountToSpawn;
        this.Difficul = Difficul;
        this.Chance = Chance;
    }

    public void ChangeCountToSpawn(int AddCount)
    {
        CountToSpawn += AddCount;
    }
}

public class SpawnPointScr : MonoBehaviour
{
    public int CurrentDifficul = 0;
    public string TagSpawnObjects;
    public SpawnObject[] SpawnObjects;
    int Timer;

    public int ZombiesOnStart = 0;

    public int ZombiesNow = 0;

    public int MaxSpawnObjects = 50;
    public int MaxDifficul = 50;
    //First setting
    public int IntervalFpsToSpawn = 100;
    public int TryingInInterval = 20;

    SpawnObject ObjToSpawnNow;
    GameObject SpawnedObject;

    int IndexFromStruct;

    SpawnObject[] RandomObjs;
    int[] RealIndexes;
    float[] RealWeights;

    int indexes;
    int index_now;

    public List<SpawnObject> ObjectsBase = new List<SpawnObject>();
    // Start is called before the first frame update
    void Start()
    {
        Invoke("SetTime", 0);
        ZombiesOnStart = CountSpawnObjects(ref SpawnObjects);
    }

    void SetTime()
    {
        // Reschedules itself, so every IntervalFpsToSpawn/30 seconds (about 3.3 s for 100) Timer
        // is refilled to TryingInInterval attempts, one per frame.
        Invoke("SetTime", IntervalFpsToSpawn / 30f);
        Timer = TryingInInterval;
    }

    void Update()
    {
        ZombiesNow = CountSpawnObjects(ref SpawnObjects) + ObjectsBase.Count;
        if (Timer > 0)
        {
            Timer--;
            if (UniScrs.CountObjectsWithTag(TagSpawnObjects) < MaxSpawnObjects)
            {
                // Starting from a default struct leaves CountToSpawn at 0 when no entry has count
                // left, so the check below skips the spawn.
                ObjToSpawnNow = new SpawnObject();
                GetRandomSpawnObject(SpawnObjects, ref ObjToSpawnNow, ref IndexFromStruct);
                // The cost must fit the budget: with MaxDifficul 50 and CurrentDifficul 45, a
                // cost-6 entry is skipped and keeps its count.
                if (ObjToSpawnNow.CountToSpawn != 0 && ObjToSpawnNow.Difficul + CurrentDifficul <= MaxDifficul)
                {
                    // Indexing the array reaches the stored struct itself, so the count decrement
                    // sticks.
                    SpawnObjects[IndexFromStruct].ChangeCountToSpawn(-1);
                    SpawnedObject = UniScrs.CreateObject(ObjToSpawnNow.ObjToSpawn, transform.position + new Vector3(0, Random.Range(-200, 200)));
                    CurrentDifficul += ObjToSpawnNow.Difficul;
                    ObjectsBase.Add(new SpawnObject(SpawnedObject, 0, ObjToSpawnNow.Difficul, 1));
                }
            }
        }
        for (int i = 0; i < ObjectsBase.Count; i++)
        {
            // A destroyed spawned object compares equal to null in Unity, and its difficulty goes
            // back to the budget.
            if (ObjectsBase[i].ObjToSpawn == null)
            {
                CurrentDifficul -= ObjectsBase[i].Difficul;
                ObjectsBase.RemoveAt(i);
            }
        }
    }

    int CountSpawnObjects(ref SpawnObject[] _spawnobjects)
    {
        int count = 0;
        for (int i = 0; i < _spawnobjects.Length; i++)
        {
            count += _spawnobjects[i].CountToSpawn;
        }
        return count;
    }
    int CountIndexesSpawnObjects(SpawnObject[] _spawnobjects)
    {
        int count = 0;
        for (int i = 0; i < _spawnobjects.Length; i++)
        {
            if (_spawnobjects[i].CountToSpawn > 0)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Gathers the entries with count left into compact arrays with their original indexes and
    /// weights, then picks one by weight. It writes back the entry and its index in the original
    /// array; when none are left, both outputs stay untouched.
    /// </summary>
    void GetRandomSpawnObject(SpawnObject[] _spawnobjects, ref SpawnObject GetSpawnObj, ref int _RealIndex)
    {
        indexes = CountIndexesSpawnObjects(_spawnobjects);
        index_now = 0;
        if (indexes > 0)
        {
            RandomObjs = new SpawnObject[indexes];
            RealIndexes = new int[indexes];
            RealWeights = new float[indexes];
            for (int i = 0; i < _spawnobjects.Length; i++)
            {
                if (_spawnobjects[i].CountToSpawn > 0)
                {
                    RandomObjs[index_now] = _spawnobjects[i];
                    RealIndexes[index_now] = i;
                    RealWeights[index_now] = _spawnobjects[i].Chance;
                    index_now++;
                }
            }
            index_now = UniScrs.RandomWeightedChoose(RealWeights);
            _RealIndex = RealIndexes[index_now];
            GetSpawnObj = RandomObjs[index_now];
        }
    }
}
