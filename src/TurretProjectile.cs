/*
 * Base class for projectiles that fly at a moving enemy and leave the effect of a hit to
 * subclasses. Launch sets the target and modifiers and starts the flight. Each frame the
 * projectile moves toward the enemy's current position, and OnHit runs once per launch: with the
 * enemy when it comes within 0.1 units, or with null on a miss.
 */
using System;
using Enemies;
using UnityEngine;

public abstract class TurretProjectile : MonoBehaviour
{
    [SerializeField] protected float dmg;
    [SerializeField] protected float speed = 20f;

    protected TurretsController.ProjectileModifiedParametersGettersData modifiersGettersData;

    public Action<TurretProjectile> OnDestroyed;

    private const float HitDistance = 0.1f;
    private Enemy enemy;
    private bool flying;

    public void Launch(Enemy enemy, TurretsController.ProjectileModifiedParametersGettersData data)
    {
        modifiersGettersData = data;
        SetEnemyRef(enemy);
        flying = true;
    }

    protected void SetEnemyRef(Enemy enemy)
    {
        this.enemy = enemy;
    }

    protected abstract void OnHit(Enemy enemy);

    protected virtual void Update()
    {
        if (!flying)
            return;

        // A target that died or went back to the pool before the hit gives a miss.
        if (enemy == null || !enemy.Active)
        {
            flying = false;
            OnHit(null);
            return;
        }

        Vector3 target = enemy.transform.position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, target) <= HitDistance)
        {
            flying = false;
            OnHit(enemy);
        }
    }
}
