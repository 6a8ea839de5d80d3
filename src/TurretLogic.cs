/*
 * Aims a turret at an assigned enemy and fires pooled projectiles at it. Each frame the cooldown
 * runs down, and the turret turns toward the enemy on the horizontal plane at a speed scaled by a
 * modifier. It fires once it is within five degrees of the target and the cooldown is spent. Init
 * must be called before use, and the enemy is set and cleared from outside.
 */
using System;
using Enemies;
using UnityEngine;

public class TurretLogic : MonoBehaviour
{
    [SerializeField] private TurretProjectile projectilePrefab;
    [SerializeField] private Transform firePoint;
    [SerializeField] private float fireRate = 1f;
    [SerializeField] private float rotationSpeed = 180f;

    private const float AimTolerance = 5f;

    private TurretsController.TurretModifiedParametersGettersData turretModifiers;
    private TurretsController.ProjectileModifiedParametersGettersData projectileModifiers;
    private Enemy enemy;
    private float cooldown;

    public void Init(Vector3 generatorPosition, TurretsController.TurretModifiedParametersGettersData turretModifiers,
        TurretsController.ProjectileModifiedParametersGettersData projectileModifiers)
    {
        this.turretModifiers = turretModifiers;
        this.projectileModifiers = projectileModifiers;
        enemy = null;
        cooldown = 0f;

        // A new turret faces away from the generator until it gets a target.
        Vector3 outward = transform.position - generatorPosition;
        outward.y = 0f;
        if (outward != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(outward);
    }

    public void SetEnemy(Enemy enemy)
    {
        this.enemy = enemy;
    }

    public void ClearEnemy()
    {
        enemy = null;
    }

    private void Update()
    {
        // The cooldown runs down even with no target, so a turret can fire as soon as it is aimed
        // at a new one.
        if (cooldown > 0f)
            cooldown -= Time.deltaTime;

        if (enemy == null || !enemy.Active)
            return;

        Vector3 direction = enemy.transform.position - transform.position;
        // Flattened so the turret turns only about the vertical axis; an enemy straight above or
        // below gives no turn and no shot.
        direction.y = 0f;
        if (direction == Vector3.zero)
            return;

        Quaternion targetRotation = Quaternion.LookRotation(direction);
        float step = rotationSpeed * (1f + GetModifier(turretModifiers.rotationSpeedGetter)) * Time.deltaTime;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, step);

        if (cooldown <= 0f && Quaternion.Angle(transform.rotation, targetRotation) <= AimTolerance)
            Fire();
    }

    private void Fire()
    {
        TurretProjectile projectile = Singleton<ProjectilePoolsManager>.Instance.GetProjectile(projectilePrefab.GetType());
        projectile.transform.position = firePoint.position;
        projectile.transform.rotation = firePoint.rotation;
        projectile.gameObject.SetActive(true);
        projectile.Launch(enemy, projectileModifiers);

        // A fire rate of 2 with a 0.5 modifier gives 1 / (2 * 1.5), a shot every third of a
        // second.
        cooldown = 1f / (fireRate * (1f + GetModifier(turretModifiers.fireRateGetter)));
    }

    /// <summary>
    /// A missing getter counts as a modifier of 0.
    /// </summary>
    private static float GetModifier(Func<float> getter) => getter?.Invoke() ?? 0f;
}
