/*
 * Keeps one Unity ObjectPool of projectiles per projectile type, built in Setup from the
 * serialized type and prefab pairs. Setup must run first, since the pool map is null before it.
 * Pools create instances by instantiating the matching prefab under this object, and returned
 * projectiles go back to the pool keyed by their runtime type.
 */
using System;
using System.Collections.Generic;
using Game;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Pool;

public class ProjectilePoolsManager : Singleton<ProjectilePoolsManager>, ISetupable
{
    [OdinSerialize] private List<TypePerPrefabData> projectileDatas;

    private Dictionary<Type, ObjectPool<TurretProjectile>> projectilePools;

    public TurretProjectile GetProjectile(Type type)
    {
        if (projectilePools.TryGetValue(type, out var objectPool))
        {
            return projectilePools[type].Get();
        }
        else
        {
            Debug.LogError("There is no pool for such projectile type");
            return null;
        }
    }

    /// <summary>
    /// Projectiles whose type has no pool are ignored without a log.
    /// </summary>
    public void ReturnProjectile(TurretProjectile projectile)
    {
        if (projectilePools.TryGetValue(projectile.GetType(), out var objectPool))
        {
            try
            {
                // Pools are built with collection checking on, so releasing a projectile that is
                // already pooled throws; the catch logs that instead.
                objectPool.Release(projectile);
            }
            catch
            {
                Debug.LogError("tower projectiles still zjebaned!");
            }
        }
    }
    

    public void Setup()
    {
        projectilePools = new Dictionary<Type, ObjectPool<TurretProjectile>>();
        
        foreach (var projectileData in projectileDatas)
        {
            // No get, release or destroy callbacks; collection check on, default capacity 10,
            // maximum size 10000. A type listed twice makes Add throw.
            projectilePools.Add(projectileData.type, new ObjectPool<TurretProjectile>(() => CreatePoolable(projectileData.type),null, null, null, true, 10, 10000));
        }
    }

    private TurretProjectile CreatePoolable(Type type)
    {
        foreach (var projectileData in projectileDatas)
        {
            if (projectileData.type == type)
            {
                return Instantiate(projectileData.prefab, transform);
            }
        }
        
        Debug.LogError("There is no pool data for such projectile type");
        return null;
    }
    
    public struct TypePerPrefabData
    {
        public Type type;
        public TurretProjectile prefab;
    }
}
