/*
 * Spawns waves of hazard prefabs at a fixed distance ahead, picking each hazard's type from the
 * wave's own list and its lane from SpawnValuesX, and parents every copy to this object. StartWave
 * spreads one wave's hazards evenly over that wave's share of the game duration, then runs
 * SpawnWave as a coroutine that spawns one hazard per interval.
 */
using UnityEngine;
using System.Collections;

public class MGShipRaceTrackGenerator : MonoBehaviour
{
    [System.Serializable]
    public class Wave
    {
        public enum HazardTypes { Bottle, Raft, Barrel, Rock };
        public HazardTypes[] HazardsTypes;
        public int HazardCount;
        public float WaveSpeed;
    }

    public Wave[] Waves;
    public GameObject[] Hazards;
	public float[] SpawnValuesX;
     public  float startWait;
     public float waveWait;
     float spawnWait;
    Vector3 _spawnPoint = new Vector3(0, 0, 70);
    IEnumerator SpawnWave(int waveNumber)
    {

        for (int i = 0; i < Waves[waveNumber].HazardCount; i++)
        {
            // The enum value is cast to an int and used as an index into Hazards, so Hazards must
            // be ordered Bottle, Raft, Barrel, Rock.
            GameObject hazard = 
                Hazards[(int)Waves[waveNumber].HazardsTypes[Random.Range(0, Waves[waveNumber].HazardsTypes.Length)]];
			int random = Random.Range(0,SpawnValuesX.Length);
            Vector3 spawnPosition = new Vector3(SpawnValuesX[random], _spawnPoint.y, _spawnPoint.z);
            GameObject copy = Instantiate(hazard, spawnPosition, Quaternion.identity) as GameObject;
            copy.transform.parent = transform;
            yield return new WaitForSeconds(spawnWait);
        }


    }

    public void StartWave(int number)
    {
        float waveDuration = GameManager.GetGameDuration()/Waves.Length;
        // fewer obstacles in short mini games
        if (BuildSettings.Instance.ShortMiniGames)
        {
            // The halved count is written back into the wave, so it also applies to any later call
            // with the same number.
            Waves[number].HazardCount = (int)(Waves[number].HazardCount * 0.5f);
        }

        // Example: a 60 s game with 3 waves gives 20 s per wave, and 10 hazards then spawn 2 s
        // apart.
        spawnWait = waveDuration / Waves[number].HazardCount;
        StartCoroutine(SpawnWave(number));
    }
}
