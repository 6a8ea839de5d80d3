/*
 * Keeps one Unity ObjectPool of turrets per type, built in Setup from an Odin-serialized map of
 * type to prefab; Setup must run before GetTurret or ReturnTurret. Pools instantiate the mapped
 * prefab under this object, and returned turrets go to the pool for their runtime type.
 */
using System;
using System.Collections.Generic;
using Game;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Pool;

public class TurretsPoolsManager : Singleton<TurretsPoolsManager>, ISetupable
{
    [OdinSerialize] private Dictionary<Type, TurretLogic> typesPerTurretPrefab;

    private Dictionary<Type, ObjectPool<TurretLogic>> turretPools;

    public TurretLogic GetTurret(Type type)
    {
        if (turretPools.TryGetValue(type, out var objectPool))
        {
            return objectPool.Get();
        }
        else
        {
            Debug.LogError("There is no pool for such turret type");
            return null;
        }
    }

    public void ReturnTurret(TurretLogic turret)
    {
        if (turretPools.TryGetValue(turret.GetType(), out var objectPool))
        {
            // Collection checking is on, so releasing a turret already in its pool throws; turrets
            // of unpooled types are ignored.
            objectPool.Release(turret);
        }
    }

    public void Setup()
    {
        turretPools = new Dictionary<Type, ObjectPool<TurretLogic>>();
        
        foreach (var turretData in typesPerTurretPrefab)
        {
            // No pool callbacks; default capacity 10, maximum size 10000.
            turretPools.Add(turretData.Key, new ObjectPool<TurretLogic>(() => CreatePoolable(turretData.Key),null, null, null, true, 10, 10000));
        }
    }

    private TurretLogic CreatePoolable(Type type)
    {
        foreach (var turretData in typesPerTurretPrefab)
        {
            if (turretData.Key == type)
            {
                return Instantiate(turretData.Value, transform);
            }
        }
        
        Debug.LogError("There is no pool data for such turret type");
        return null;
    }
}
