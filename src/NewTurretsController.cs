/*
 * Manages up to four turret layers around a generator and hands enemies to their turrets. Init
 * sorts the layer anchors by height and creates the first layer. Each Process call first resizes
 * every layer's turret count from its TurretAmount boosters, then gives the nearest untargeted
 * enemy to the first layer with a free turret. The targetedEnemies set keeps one enemy from being
 * handed out twice; an enemy leaves it when its OnDied fires or when a layer drops the turret
 * aiming at it. Each GeneratorLayer keeps its own turrets and turret-to-enemy map, and reads
 * booster sums for its own layer index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enemies;
using UnityEngine;
[Serializable]
public class NewTurretsController
{
    /// <summary>
    /// Sorted by ascending y in Init, so layer index 0 uses the lowest anchor; there must be one
    /// entry for each layer added, up to four.
    /// </summary>
    [SerializeField] private List<Transform> layerPositions = new List<Transform>();
    [SerializeField] private List<GeneratorLayer> layers = new List<GeneratorLayer>();
    
    private const int MaxLayersCount = 4;
    private const int MinTurretsPerLayer = 1;
    
    private Func<IReadOnlyList<Enemy>> enemiesGetter;
    private HashSet<Enemy> targetedEnemies = new HashSet<Enemy>();
    private Transform generatorTransform;
    /// <summary>
    /// Takes a booster type and a zero-based layer index, and may return null when that layer has
    /// no such boosters.
    /// </summary>
    private Func<BoosterType, int, List<float>> effectsPerLayerGetter;

    public event Action<int> OnLayerAddedEvent;

    private int TargetedEnemiesCount => targetedEnemies.Count;
    private List<Enemy> TargetedEnemiesList => targetedEnemies.ToList();

    public void Init(
        Func<IReadOnlyList<Enemy>> enemiesGetter,
        Transform generatorTransform,
        Func<BoosterType, int, List<float>> effectsPerLayerGetter)
    {
        this.enemiesGetter = enemiesGetter;
        this.generatorTransform = generatorTransform;
        this.effectsPerLayerGetter = effectsPerLayerGetter;
        
        layerPositions = layerPositions.OrderBy(x => x.position.y).ToList();
        AddLayer();
    }

    public void Process()
    {
        TrySetupNewTurrets();

        // At most one enemy is assigned per call, so several free turrets are filled over
        // successive calls.
        if (TryGetClosestUntargetedEnemy(out Enemy closestEnemy))
        {
            foreach (var layer in layers)
            {
                // Layers are tried from index 0 upward. If none has a free turret, the enemy stays
                // untargeted and is offered again on a later call.
                if (layer.TrySetTargetForAnyTurret(closestEnemy))
                {
                    targetedEnemies.Add(closestEnemy);
                    closestEnemy.OnDied += UnsubscribeFromEnemyDeath;
                    return;
                }
            }
        }
    }

    private void TrySetupNewTurrets()
    {
        for (int i = 0; i < layers.Count; i++)
        {
            // Base count of one, plus the summed TurretAmount boosters: two boosters of 1 and 2
            // give 4 turrets.
            // A layer with no boosters yields null from the getter, so the null-lifted sum falls
            // back to 0 turrets, which RemoveTurret then holds at one.
            int turretsAmount =
            (int)((MinTurretsPerLayer + effectsPerLayerGetter.Invoke(BoosterType.TurretAmount, i)?.Sum()) ?? 0);
            // The loop index i is passed as the layer number, matching the zero-based LayerNumber
            // that GetEffectsForLayer compares against.
            layers[i].SetTurretsAmount(turretsAmount);
        }
    }

    /// <summary>
    /// Reached both from an enemy's OnDied and from a layer freeing a target; the Contains check
    /// makes a second call for the same enemy do nothing.
    /// </summary>
    private void UnsubscribeFromEnemyDeath(Enemy enemy, bool wasKilled)
    {
        if (targetedEnemies.Contains(enemy))
        {
            enemy.OnDied -= UnsubscribeFromEnemyDeath;
            targetedEnemies.Remove(enemy);
        }
    }

    public void AddLayer()
    {
        if (layers.Count == MaxLayersCount) return;

        GeneratorLayer newLayer = new GeneratorLayer();

        layers.Add(newLayer);
        // The index is taken after the add, so the first layer gets 0. The lambda captures
        // newLayer, so that layer's booster reads query its own index, and its freed targets come
        // back through UnsubscribeFromEnemyDeath with wasKilled false.
        newLayer.Init(layers.Count - 1, layerPositions[layers.Count - 1].position, generatorTransform, 
            (type) => effectsPerLayerGetter.Invoke(type, newLayer.LayerNumber), enemy => UnsubscribeFromEnemyDeath(enemy, false));
        // Starts at one turret; the next Process call raises it to the count derived from
        // boosters.
        layers[^1].SetTurretsAmount(MinTurretsPerLayer);

        // Passes the new one-based count, so the first layer reports 1; handlers subscribed after
        // Init miss that first call.
        OnLayerAddedEvent?.Invoke(layers.Count);
    }

    public void SubscribeToLayerAddedEvent(Action<int> onLayerAdded)
    {
        OnLayerAddedEvent += onLayerAdded;
    }

    private bool TryGetClosestUntargetedEnemy(out Enemy untargetedEnemy)
    {
        IReadOnlyList<Enemy> enemies = enemiesGetter.Invoke();

        float closestDistance = float.MaxValue;
        untargetedEnemy = null;

        foreach (var enemy in enemies)
        {
            if (targetedEnemies.Contains(enemy)) continue;

            float distance = Vector3.Distance(generatorTransform.position, enemy.transform.position);

            // Strict less-than keeps the earlier enemy when distances tie. The result is false
            // when the list is empty or every enemy is already targeted.
            if (distance < closestDistance)
            {
                untargetedEnemy = enemy;
                closestDistance = distance;
            }
        }

        return untargetedEnemy != null;
    }

    [Serializable]
    public class GeneratorLayer
    {
        public IReadOnlyList<TurretLogic> Turrets => turrets;
        public int LayerNumber => layerNumber;
        
        private int layerNumber;
        private List<TurretLogic> turrets = new List<TurretLogic>();
        private Dictionary<TurretLogic, Enemy> currentTargetsData = new Dictionary<TurretLogic, Enemy>();

        private LayerModifiersGetters layerModifiersGetters;
        /// <summary>
        /// All three levels map to TurretLogic, and the level getter set in Init returns 1, so
        /// every layer spawns from the TurretLogic pool.
        /// </summary>
        private Dictionary<int, Type> turretTypePerLevel = new Dictionary<int, Type>()
        {
            { 1, typeof(TurretLogic) },
            { 2, typeof(TurretLogic) },
            { 3, typeof(TurretLogic) },
        };
        private Vector3 layerPosition;
        private Transform generatorTransform;
        private Action<Enemy> onTargetFreed;


        /// <summary>
        /// Shared by every turret of the layer. The getters read booster sums on each call, so
        /// booster changes apply without re-initialising turrets.
        /// </summary>
        private TurretsController.TurretModifiedParametersGettersData turretModifiersGetters;
        private TurretsController.ProjectileModifiedParametersGettersData projectileModifiersGetters;

        public struct LayerModifiersGetters
        {
            public Func<int> turretsLevelGetter;
        }

        public void Init(int layerNumber, Vector3 layerPosition, Transform generatorTransform, Func<BoosterType, List<float>> boosterEffectsGetters, Action<Enemy> onTargetFreed)
        {
            this.layerNumber = layerNumber;
            this.layerPosition = layerPosition;
            this.generatorTransform = generatorTransform;
            this.onTargetFreed = onTargetFreed;
            // Each getter sums the layer's values for one booster type, or gives 0 when there are
            // none.
            turretModifiersGetters = new TurretsController.TurretModifiedParametersGettersData()
            {
                rotationSpeedGetter = () => boosterEffectsGetters.Invoke(BoosterType.RotationSpeed)?.Sum() ?? 0,
                fireRateGetter = () => boosterEffectsGetters.Invoke(BoosterType.AttackSpeed)?.Sum() ?? 0,
            };

            projectileModifiersGetters = new TurretsController.ProjectileModifiedParametersGettersData()
            {
                damageMultiplier = () => boosterEffectsGetters.Invoke(BoosterType.Damage)?.Sum() ?? 0,
            };

            layerModifiersGetters = new LayerModifiersGetters()
            {
                turretsLevelGetter = () => 1,
            };
        }

        public bool TrySetTargetForAnyTurret(Enemy enemy)
        {
            TurretLogic turret = GetFreeTurret();

            if (turret != null)
            {
                turret.SetEnemy(enemy);
                currentTargetsData.Add(turret, enemy);
                // The layer keeps its own death handler, separate from the controller's, to free
                // the turret that was aiming at this enemy.
                enemy.OnDied += OnEnemyDeath;
                return true;
            }

            return false;
        }

        private void OnEnemyDeath(Enemy enemy, bool wasKilled)
        {
            TurretLogic targetingTurret = null;
            foreach (var targetData in currentTargetsData)
            {
                if (targetData.Value == enemy)
                {
                    targetingTurret = targetData.Key;
                    break;
                }
            }

            if (targetingTurret != null)
            {
                currentTargetsData.Remove(targetingTurret);
                targetingTurret.ClearEnemy();
            }
        }

        public void SetTurretsAmount(int newAmount)
        {
            // A layer with 2 turrets and a new amount of 4 gives a difference of 2, so SpawnTurret
            // runs twice; a negative difference runs RemoveTurret that many times instead.
            int turretAmountDiff = newAmount - turrets.Count;
            if (turretAmountDiff == 0) return;

            Action spawnOrRemoveTurret = turretAmountDiff > 0 ? SpawnTurret : RemoveTurret;

            for (int i = 0; i < Mathf.Abs(turretAmountDiff); i++)
            {
                spawnOrRemoveTurret.Invoke();
            }
        }

        private void SpawnTurret()
        {
            TurretLogic turret = Singleton<TurretsPoolsManager>.Instance.GetTurret(turretTypePerLevel[layerModifiersGetters.turretsLevelGetter.Invoke()]);
            
            turret.transform.position = this.layerPosition;
            turret.transform.SetParent(generatorTransform);
            turret.transform.localScale = Vector3.one;
            turret.Init(generatorTransform.position, turretModifiersGetters, projectileModifiersGetters);
            turret.gameObject.SetActive(true);
            
            turrets.Add(turret);
        }

        private void RemoveTurret()
        {
            if (turrets.Count == MinTurretsPerLayer) return;

            // Turrets are removed newest-first, and their target entry is dropped so the pool gets
            // an idle turret; the controller is told that the target is free again.
            TurretLogic lastTurret = turrets[^1];
            
            turrets.Remove(lastTurret);
            if (currentTargetsData.Remove(lastTurret, out Enemy target))
                onTargetFreed.Invoke(target);
            // The pool has no release callback, so the turret is deactivated here before it is
            // returned.
            lastTurret.gameObject.SetActive(false);
            
            Singleton<TurretsPoolsManager>.Instance.ReturnTurret(lastTurret);
        }

        private TurretLogic GetFreeTurret()
        {
            foreach (var turret in turrets)
            {
                // Returns the first unmapped turret in spawn order, or null when every turret is
                // busy.
                if (!currentTargetsData.ContainsKey(turret)) return turret;
            }
            
            return null;
        }
    }
}
