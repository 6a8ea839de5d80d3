/*
 * Assigns enemies to turrets taken from serialized data rather than from pools. Init stores the
 * enemy source and generator position, then adds the first turret; AddTurret looks up the
 * TurretsData entry whose number equals the current turret count. Process gives each unpaired
 * turret the nearest enemy not yet paired. A pair is dropped when its enemy's OnDied fires or its
 * turret is removed. The nested getter structs carry live modifier values to turrets and are also
 * built by NewTurretsController's layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enemies;
using Sirenix.Serialization;
using UnityEngine;

[Serializable]
public class TurretsController
{
    [SerializeField] private List<TurretsData> turretsDatas;
    
    private List<TurretLogic> currentTurrets;
    /// <summary>
    /// Each turret and each enemy appears in at most one pair, since only unpaired turrets get
    /// targets and only unpaired enemies are chosen.
    /// </summary>
    private List<(TurretLogic, Enemy)> turretPerEnemy;
    private Vector3 generatorPosition;
    private Func<IReadOnlyList<Enemy>> enemiesGetter;
    private TurretsRotationSpeedModifier rotationSpeedModifier = new TurretsRotationSpeedModifier();
    private TurretsDamageModifier damageModifier = new TurretsDamageModifier();
    private TurretLayersModifier layersModifier = new TurretLayersModifier();
    
    private TurretModifiedParametersGettersData turretParamGetters;
    private ProjectileModifiedParametersGettersData projectilesParamGetters;
    
    [Serializable]
    public struct TurretsData
    {
        [SerializeField] private int turretNumber;
        [SerializeField] private List<TurretPerLevelData> turretsPerType;

        public int TurretNumber => turretNumber;
        public List<TurretPerLevelData> TurretsPerType => turretsPerType;

        [Serializable]
        public struct TurretPerLevelData
        {
            public TurretLogic turretLogic;
            public int level;
        }
    }

    public struct TurretModifiedParametersGettersData
    {
        public Func<float> rotationSpeedGetter;
        public Func<float> fireRateGetter;
    }

    public struct ProjectileModifiedParametersGettersData
    {
        public Func<float> damageMultiplier;
    }
    
    public void Init(Func<IReadOnlyList<Enemy>> enemiesGetter, Vector3 generatorPosition)
    {
        this.enemiesGetter = enemiesGetter;
        this.generatorPosition = generatorPosition;
        turretPerEnemy = new List<(TurretLogic, Enemy)>();
        currentTurrets = new List<TurretLogic>();
        // The rotation getter reads the modifier on each call, so SetRotationSpeedModifier takes
        // effect without re-initialising turrets; fireRateGetter is left null.
        turretParamGetters = new TurretModifiedParametersGettersData()
        {
            rotationSpeedGetter = () => rotationSpeedModifier.GetModifier(),
        };
        
        AddTurret();
    }

    private void SetRotationSpeedModifier(float value)
    {
        rotationSpeedModifier.SetValue(value);
    }
    
    public void Process()
    {
        IReadOnlyList<Enemy> enemies = enemiesGetter.Invoke();
        
        // Skipped when every turret is paired, because the counts then match, or when there are no
        // enemies.
        if (currentTurrets.Count != turretPerEnemy.Count && enemies.Count > 0)
        {
            for (int i = 0; i < currentTurrets.Count; i++)
            {
                if (!IsTurretTargeting(currentTurrets[i]))
                {
                    // The nearest-enemy search reruns for each turret after the previous pair is
                    // added. With enemies at 3 and 5 units and two free turrets, the first turret
                    // gets the enemy at 3 and the second the one at 5.
                    if (TryGetClosestUntargetedEnemy(enemies, out var untargetedEnemy))
                    {
                        SetTargetForTurret(currentTurrets[i], untargetedEnemy);
                    }
                }
            }
        }
    }

    public void AddTurret()
    {
        TurretLogic turret = null;
        for (int i = 0; i < turretsDatas.Count; i++)
        {
            // There is no break, so when several entries share the number the last one wins; only
            // the first TurretLogic of its list is used.
            if (turretsDatas[i].TurretNumber == currentTurrets.Count)
                turret = turretsDatas[i].TurretsPerType[0].turretLogic;
        }
        
        currentTurrets.Add(turret);
        turret.Init(generatorPosition, turretParamGetters, projectilesParamGetters);
        turret.gameObject.SetActive(true);
    }

    public void RemoveTurret(int index)
    {
        // Deactivates the turret and clears its target before removing it, so its enemy can be
        // chosen again.
        currentTurrets[index].gameObject.SetActive(false);
        ClearTargetForTurret(currentTurrets[index]);
        currentTurrets.RemoveAt(index);
    }

    public void RemoveLastTurret()
    {
        // Requires at least one turret; an empty list gives index -1.
        RemoveTurret(currentTurrets.Count - 1);
    }
    
    

    private void SetTargetForTurret(TurretLogic turretLogic, Enemy target)
    {
        // Unsubscribed in ClearTargetForTurret, on death or when the turret is removed.
        target.OnDied += ClearTargetForTurret;
        turretPerEnemy.Add((turretLogic, target));
        turretLogic.SetEnemy(target);
    }

    private void ClearTargetForTurret(TurretLogic turretLogic)
    {
        // A named tuple with null defaults; List.Remove then matches the pair by both values.
        var turretTarget = (TurretLogic: (TurretLogic)null, EnemyInfo: (Enemy)null);
        for (int i = 0; i < turretPerEnemy.Count; i++)
        {
            if (turretPerEnemy[i].Item1 == turretLogic)
            {
                turretTarget = turretPerEnemy[i];
                break;
            }
        }
        if (turretTarget.TurretLogic == null) 
            return;
        
        turretTarget.TurretLogic.ClearEnemy();
        turretPerEnemy.Remove(turretTarget);
        // The pair is gone, so the death handler is detached from that enemy.
        turretTarget.EnemyInfo.OnDied -= ClearTargetForTurret;
    }

    /// <summary>
    /// An overload with the OnDied signature that finds the pair by enemy instead of by turret.
    /// </summary>
    private void ClearTargetForTurret(Enemy enemy, bool wasKilled)
    {
        var turretTarget = (TurretLogic: (TurretLogic)null, EnemyInfo: (Enemy)null);
        for (int i = 0; i < turretPerEnemy.Count; i++)
        {
            if (turretPerEnemy[i].Item2 == enemy)
            {
                turretTarget = turretPerEnemy[i];
                break;
            }
        }
        
        if (turretTarget.TurretLogic == null) 
            return;
        
        turretTarget.TurretLogic.ClearEnemy();
        turretPerEnemy.Remove(turretTarget);

        enemy.OnDied -= ClearTargetForTurret;
    }

    private bool TryGetClosestUntargetedEnemy(IReadOnlyList<Enemy> enemies, out Enemy closestEnemy)
    {
        float closestDistance = float.MaxValue;
        closestEnemy = null;

        for (int i = 0; i < enemies.Count; i++)
        {
            if (!IsEnemyTargeted(enemies[i]))
            {
                float distance = Vector3.Distance(generatorPosition, enemies[i].transform.position);
                // Strict less-than keeps the earlier enemy when distances tie.
                if (distance < closestDistance)
                {
                    closestEnemy = enemies[i];
                    closestDistance = distance;
                }
            }
        }
        
        return closestEnemy != null;
    }

    private bool IsEnemyTargeted(Enemy enemy)
    {
        for (int i = 0; i < turretPerEnemy.Count; i++)
        {
            if (turretPerEnemy[i].Item2 == enemy) return true;
        }

        return false;
    }

    private bool IsTurretTargeting(TurretLogic turretLogic)
    {
        for (int i = 0; i < turretPerEnemy.Count; i++)
        {
            if (turretPerEnemy[i].Item1 == turretLogic) return true;
        }

        return false;
    }
}
