/*
 * Kills each enemy whose collider enters this trigger.
 */
using Enemies;
using UnityEngine;

public class ShockWaveCollisionChecker : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent<Enemy>(out var enemy))
        {
            enemy.KillEnemy();
        }
    }
}
