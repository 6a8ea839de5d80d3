/*
 * On hit, damages the enemy and raises OnDestroyed, then deactivates itself, returns to its pool
 * and plays a collision sound.
 */
using DG.Tweening;
using Enemies;
using UnityEngine;

public class SimpleTurretProjectile : TurretProjectile
{
    private float CurrentDamage
    {
        // Base damage 10 with a multiplier of 0.5 gives 15; with no getter the damage stays 10.
        get => dmg + dmg * (modifiersGettersData.damageMultiplier?.Invoke() ?? 0);
    }

    protected override void OnHit(Enemy enemy)
    {
        enemy?.EnemyHealth.ApplyDamage(CurrentDamage, false);

        OnDestroyed?.Invoke(this);

        SetEnemyRef(null);
        gameObject.SetActive(false);
        Singleton<ProjectilePoolsManager>.Instance.ReturnProjectile(this);

        AudioManager.Instance.PlaySFX(SFXType.BubbleCollision, transform.position, true);
    }
}
