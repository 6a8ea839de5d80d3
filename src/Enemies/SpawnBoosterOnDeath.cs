/*
 * Drops a booster pickup where an enemy died, at a fixed height, unless the arena already holds
 * activeOnSceneLimit boosters. Each spawn gets its own material instance and is registered with
 * ArenaManager, so it counts toward the limit on later deaths.
 */
using Map;
using UnityEngine;

namespace Enemies
{
    public class SpawnBoosterOnDeath : IDeathStrategy
    {
        [SerializeField] private BoosterInteractable boosterPickupable;
        [SerializeField] private Material material;
        [SerializeField] private float yPosition;
        [SerializeField] private int activeOnSceneLimit;
        public DeathStrategyType Type => DeathStrategyType.SpawnBooster;

        public void PerformOnDeathBehaviour(Enemy deadEnemy)
        {
            // Counts exact BoosterInteractable types only. With a limit of 3 and 3 registered
            // boosters nothing spawns, and a limit of 0 never spawns.
            if (activeOnSceneLimit <= ArenaManager.InteractablesCountPerType(typeof(BoosterInteractable)))
                return;
            var deadEnemyPos = deadEnemy.transform.position;
            // Keeps the death's x and z but replaces y with yPosition.
            var spawnedBooster = GameObject.Instantiate(boosterPickupable, new Vector3(deadEnemyPos.x, yPosition, deadEnemyPos.z), Quaternion.identity);
            // A per-pickup copy, so changes to it leave the shared material asset alone.
            Material mat = GameObject.Instantiate(material);
            spawnedBooster.MeshRenderer.material = mat;
            spawnedBooster.enabled = true;
            ArenaManager.RegisterIInteractable(spawnedBooster);

        }
    }
}
