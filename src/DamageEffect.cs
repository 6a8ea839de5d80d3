/*
 * Deals its fixed damage to the enemy's health each time ApplyEffect is called; its remove, tick
 * and clear methods leave the enemy unchanged.
 */
using Enemies;

public class DamageEffect : IEffect
{
    private float damage;
    private bool isInstantEffect;
    public bool IsInstantEffect
    {
        get => isInstantEffect;
        set => isInstantEffect = value;
    }

    /// <summary>
    /// The isInstantEffect flag is only stored and exposed here; this class never reads it.
    /// </summary>
    public DamageEffect(bool isInstantEffect, float damage)
    {
        this.isInstantEffect = isInstantEffect;
        this.damage = damage;
    }
    public void ApplyEffect(Enemy enemy)
    {
        enemy.EnemyHealth.ApplyDamage(damage);
    }

    public void RemoveEffect(Enemy enemy)
    {
    }

    public void UpdateTime(Enemy enemy, float deltaTime)
    {
    }

    public void Clear(Enemy enemy)
    {
    }
}
