/*
 * Runs endless-mode waves. A coroutine polls twice a second and spawns the next wave when no
 * enemies are alive, the level is active and no spawn is running. Spawn points are random spots at
 * least 4.5 units from every player and enemy. Wave size grows by one every ten waves, and each
 * tenth wave uses boss prefabs. Each spawn gets 10 HP and updates LevelManager's enemy list and
 * count.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class EnemiesSpawner : MonoBehaviour
    {
        public GameObject[] enemiesPrefabs;
        public GameObject[] bossesPrefabs;
        public Text enemyNumText;

        private bool spawnInProcess = false;

        private GameObject enemyObj;
        private Vector2 spawnPoint;

        private int qEnemies = 1;
        internal int curWave = 0;

        void Start()
        {
            // Displaying enemies that will come on the start of the first wave
            LevelManager.Instance.enemiesAlive = qEnemies;
            // The label shows wave 1 before any spawn. enemiesAlive is then reset to 0 so the
            // first poll starts that wave.
            enemyNumText.text = LocalizationManager.instance.GetWord("Wave") + "1";
            LevelManager.Instance.enemiesAlive = 0;
            StartCoroutine("CheckForSpawn");
        }

        private IEnumerator CheckForSpawn()
        {
            while (true)
            {
                if (LevelManager.Instance.enemiesAlive == 0 && LevelManager.Instance.active == true && !spawnInProcess)
                    SpawnEnemies();
                yield return new WaitForSeconds(0.5f);
            }
        }

        void Update()
        {
        }

        private void SpawnEnemies()
        {
            spawnInProcess = true;
            // The size is taken before the increment: waves 1 to 10 spawn one enemy and waves 11
            // to 20 spawn two.
            qEnemies = curWave / 10 + 1;
            ++curWave;

            // A wave larger than the free room ends its spawning after 1000 tries.
            int tries = 0;
            while (LevelManager.Instance.enemiesAlive < qEnemies && tries++ < 1000)
            {
                //Spawn a boss every 10 waves, and a regular monster otherwise
                EnemyAI[] curEnemies = FindObjectsOfType<EnemyAI>();
                // Both lists are searched again on every try, so enemies placed earlier in this
                // wave also keep their distance.
                PlayerController[] curPlayers = FindObjectsOfType<PlayerController>();

                bool canSpawn = true;
                spawnPoint = GenerateSpawnPos();

                //Make sure the new enemy does not spawn near the player(s) or another enemy
                foreach (EnemyAI enemy in curEnemies)
                    if (Vector2.Distance(enemy.transform.position, spawnPoint) < 4.5f)
                        canSpawn = false;
                foreach (PlayerController player in curPlayers)
                    if (Vector2.Distance(player.transform.position, spawnPoint) < 4.5f)
                        canSpawn = false;

                if (canSpawn)
                {
                    if (curWave % 10 == 0)
                    {
                        int curBossInd = UnityEngine.Random.Range(0, bossesPrefabs.Length);
                        // A boss index equal to either player's hero falls back to boss 0.
                        if (curBossInd == GameData.Instance.p1Hero || curBossInd == GameData.Instance.p2Hero)
                            curBossInd = 0;
                        enemyObj = SimplePool.Spawn(bossesPrefabs[curBossInd], spawnPoint, Quaternion.identity);
                        // The list is refreshed after each spawn so other code sees the new enemy.
                        LevelManager.Instance.enemies = FindObjectsOfType<EnemyAI>();
                        enemyObj.GetComponent<StickMan>().maxHP = 10;
                        enemyObj.GetComponent<StickMan>().curhp = 10;
                        enemyObj.GetComponent<StickMan>().spawned = true;
                    }
                    else
                    {
                        int curEnemyInd = UnityEngine.Random.Range(0, enemiesPrefabs.Length);
                        enemyObj = SimplePool.Spawn(enemiesPrefabs[curEnemyInd], spawnPoint, Quaternion.identity);
                        LevelManager.Instance.enemies = FindObjectsOfType<EnemyAI>();
                        enemyObj.GetComponent<StickMan>().maxHP = 10;
                        enemyObj.GetComponent<StickMan>().curhp = 10;
                        enemyObj.GetComponent<StickMan>().spawned = true;
                    }
                    LevelManager.Instance.enemiesAlive++;
                }
            }
            enemyNumText.text = LocalizationManager.instance.GetWord("Wave") + curWave.ToString();
            spawnInProcess = false;
        }

        //Generate a pseudo-random spawn point on the level
        private Vector2 GenerateSpawnPos()
        {
            Vector2 spawn;
            // With int arguments the maximum is exclusive: x is a whole number from -10 to 9 and y
            // from -1 to 7.
            spawn.x = UnityEngine.Random.Range(-10, 10);
            spawn.y = UnityEngine.Random.Range(-1, 8);
            return spawn;
        }
    }
}
