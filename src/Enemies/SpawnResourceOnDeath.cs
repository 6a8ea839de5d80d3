/*
 * Spawns a resource pickup at the dead enemy's x and z and at yPosition, capped by
 * activeOnSceneLimit. The cap counts registered interactables whose runtime type is exactly
 * ResourceInteractable. Each pickup gets a cloned material and is registered with ArenaManager,
 * which raises the count checked on later deaths.
 */
using Map;
using UnityEngine;

namespace Enemies
{
    public class SpawnResourceOnDeath : IDeathStrategy
    {
        [SerializeField] private ResourceInteractable resourcePickupable;
        [SerializeField] private Material material;
        [SerializeField] private float yPosition;
        [SerializeField] private int activeOnSceneLimit;
        public DeathStrategyType Type => DeathStrategyType.SpawnResource;

        public void PerformOnDeathBehaviour(Enemy deadEnemy)
        {
            // GetType equality means subclasses of ResourceInteractable are not counted toward the
            // limit.
            if (activeOnSceneLimit <= ArenaManager.InteractablesCountPerType(typeof(ResourceInteractable)))
                return;
            var deadEnemyPos = deadEnemy.transform.position;
            var spawnedResource = GameObject.Instantiate(resourcePickupable, new Vector3(deadEnemyPos.x, yPosition, deadEnemyPos.z), Quaternion.identity);
            // Cloned so each pickup owns its material.
            Material mat = GameObject.Instantiate(material);
            spawnedResource.MeshRenderer.material = mat;
            spawnedResource.enabled = true;
            ArenaManager.RegisterIInteractable(spawnedResource);
        }
    }
}
