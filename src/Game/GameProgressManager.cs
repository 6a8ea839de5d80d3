/*
 * Runs timed spawning of interactable items and forwards difficulty steps to the enemy manager.
 * Setup gives each spawner its own Timer hosted on this component, and on every timer cycle a
 * spawner may place one copy of its prefab at a random arena point. Pause and UnPause stop and
 * restart those timers, so Setup must run before either of them, since the timers exist only after
 * it.
 */
using Enemies;
using Map;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game
{
    public class GameProgressManager : SerializedMonoBehaviour, IPausable, IDifficulty, ISetupable
    {
        [Header("Interactables spawn settings")]
        [OdinSerialize] private SpawnerWithPropability[] interactableSpawner;

        [Header("Enemies difficulty")]
        [SerializeField] private EnemiesDifficultySettings diffSettings;
        [SerializeField] EnemyManager enemyManager;

        public void IncreaseDifficulty()
        {
           enemyManager.IncreaseDifficulty(diffSettings);
        }


        public void Setup()
        {
            foreach (var spawner in interactableSpawner)
            {
                spawner.Setup(this);
            }
        }


        private void DisposeSpawners()
        {
            foreach (var item in interactableSpawner)
            {
                item.Dispose();
            }
        }

        public void Pause()
        {
           ToggleSpawners(false);
        }

        public void UnPause()
        {
            ToggleSpawners(true);
        }

        private void ToggleSpawners(bool enabled)
        {
            foreach (var spawner in interactableSpawner)
            {
                spawner.ToggleSpawn(enabled);
            }
        }

        /// <summary>
        /// One spawn rule: a prefab, a chance per cycle, the interval between cycles, a position
        /// offset and a cap on how many items of that type may be on the arena at once.
        /// </summary>
        class SpawnerWithPropability
        {
            [SerializeField] private float spawnPropability;
            [SerializeField] private IInteractable spawnedElementPrefab;
            [SerializeField] private float itemsSpawnInterval;
            [SerializeField] private Vector3 offsetSpawnPos;
            [SerializeField] private int activeOnSceneLimit;
            private Timer sceneItemsSpawnTimer;



            public void Setup(MonoBehaviour timerMono)
            {
                sceneItemsSpawnTimer = new Timer(timerMono);
                sceneItemsSpawnTimer.SetCycle(itemsSpawnInterval);
                sceneItemsSpawnTimer.OnCycle += SpawnWithPropability;
                sceneItemsSpawnTimer.Start();
            }

            public void Dispose()
            {
                sceneItemsSpawnTimer.Stop();
                sceneItemsSpawnTimer.OnCycle -= SpawnWithPropability;
            }

            private void SpawnWithPropability()
            {
                // Once the arena's count for the prefab's runtime type reaches the cap, the cycle
                // ends without rolling the chance.
                if (activeOnSceneLimit <= ArenaManager.InteractablesCountPerType(spawnedElementPrefab.GetType()))
                    return;
                // Random.value lies between 0 and 1, so a probability of 0.25 spawns on about one
                // cycle in four and 0 never spawns.
                if (Random.value < spawnPropability)
                {
                    ArenaManager.RegisterIInteractable(Instantiate(spawnedElementPrefab, ArenaManager.Instance.GetRandomPointOnArena() + offsetSpawnPos, Quaternion.identity));
                }
            }

            internal void ToggleSpawn(bool enabled)
            {
                if (enabled)
                {
                    sceneItemsSpawnTimer.Start();
                }
                else
                {
                    sceneItemsSpawnTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Rates handed as one value to EnemyManager.IncreaseDifficulty on each difficulty step.
        /// </summary>
        public struct EnemiesDifficultySettings
        {
            public float enemiesSpeedDifficultyRate;
            public float enemiesDmgDifficultyRate;
            public float enemiesSpawnIntervalRate;
            public float enemiesHealthRateChange;
            public float enemiesSpawnIntervalMutliplier;
        }

    }
}
