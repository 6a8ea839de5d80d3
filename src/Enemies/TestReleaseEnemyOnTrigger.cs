/*
 * Returns any enemy that enters this trigger straight to the spawner's pool, skipping Died, so no
 * score, effects or death strategy run.
 */
using UnityEngine;

namespace Enemies
{
    public class TestReleaseEnemyOnTrigger : MonoBehaviour
    {
        [SerializeField] private EnemyManager spawner;
        private void OnTriggerEnter(Collider other)
        {
            if (other.TryGetComponent<Enemy>(out Enemy enemy))
            {
                spawner.ReleaseEnemy(enemy);
            }
        }
    }
}
