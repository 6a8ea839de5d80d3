/*
 * Spawns pooled enemies on the arena edge and sends each straight at a point on the generator. A
 * Health death routes through EnemyDied to OnDied, whose subscribers run a death strategy and
 * return the enemy to the pool. EnemyRegistry lists the enemies taken from the pool; pause and
 * resume walk that list. Setup must run first: it copies the settings, builds the pool and starts
 * the spawn loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game;
using Map;
using UnityEngine;
using UnityEngine.Pool;

namespace Enemies
{
    /// <summary>
    /// Moves toward targetPosition each frame while active and able to move, and raises
    /// OnReachedTarget on arrival before killing its own Health.
    /// </summary>
    public class Enemy : MonoBehaviour
    {
        [SerializeField] private float dmg;
        [SerializeField] private float enemySpeed = 5f;
        [SerializeField] private Health enemyHealth;
        [SerializeField] private TrailRenderer trail;
        [SerializeField] private AnimationEventHandler bubbleAnimationEventHandler;
        [SerializeField] private MeshRenderer meshRenderer;

        private bool canMove = true;
        private const float distanceThreshold = 0.01f;
        private IEffect activeEffect;
        private Vector3 targetPosition;
        /// <summary>
        /// Set by Initialize and cleared by OnReturned and OnCreated, so parked pooled enemies
        /// ignore Update.
        /// </summary>
        private bool active = false;

        /// <summary>
        /// The bool is the wasKilled value from Health.Died, passed on unchanged.
        /// </summary>
        public Action<Enemy, bool> OnDied;
        public Action<Enemy> OnReachedTarget;
        public MeshRenderer MeshRenderer => meshRenderer;
        public Health EnemyHealth => enemyHealth;
        public bool Active => active;
        public float Dmg => dmg;

        public float EnemySpeed
        {
            get => enemySpeed;
            set => enemySpeed = value;
        }

        public AnimationEventHandler BubbleAnimationEventHandler => bubbleAnimationEventHandler;

        private void Update()
        {
            if (!active)
                return;
            if (canMove)
            {
                // Logic to update the enemy's position and handle movement
                if (IsDestinationReached())
                {
                    // The reach handler runs before the health is killed. The return skips
                    // movement and effect ticking for this frame.
                    OnReachedTarget?.Invoke(this);
                    enemyHealth.Kill();
                    return;
                }

                HandleMovement();
            }

            // Effects tick even while movement is switched off, as long as the enemy is active.
            UpdateEffects();
        }

        internal void SetupTrailColor(Color color)
        {
            Gradient gradient = new Gradient();
            // Colour stays constant along the trail, while alpha fades from color.a at the head to
            // 0 at the tail.
            gradient.SetKeys(
                new GradientColorKey[] { new GradientColorKey(color, 0.0f), new GradientColorKey(color, 1.0f) },
                new GradientAlphaKey[] { new GradientAlphaKey(color.a, 0.0f), new GradientAlphaKey(0f, 1.0f) }
            );
            trail.colorGradient = gradient;

            // Create a MaterialPropertyBlock
            MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

            // Set your custom color
            propertyBlock.SetColor("_BaseColor", color); // Match the shader's property name
            trail.SetPropertyBlock(propertyBlock);
        }

        /// <summary>
        /// True when within 0.01 or when the target has been passed. For example, with the
        /// generator at x=0 and the target at x=3, an enemy at x=5 gives (-2)(-5)&gt;0 and is not
        /// there yet, while an enemy at x=2.9 gives (0.1)(-2.9)&lt;0, which counts as reached even
        /// if a large frame step overshot the target.
        /// </summary>
        private bool IsDestinationReached()
        {
            return Vector3.Distance(transform.position, targetPosition) < distanceThreshold ||
                    Vector3.Dot(targetPosition - transform.position, Generator.Instance.transform.position - transform.position) < 0;
        }

        private void HandleMovement()
        {
            Vector3 directionToTarget = GetDirectionToTarget();
            // The step is speed times frame time, so speed 5 at 60 fps moves about 0.083 units per
            // frame.
            transform.position += directionToTarget * EnemySpeed * Time.deltaTime;
            // A zero direction is skipped because LookRotation cannot build a rotation from a zero
            // vector.
            if (directionToTarget != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(directionToTarget);
        }

        private Vector3 GetDirectionToTarget() => (targetPosition - transform.position).normalized;

        /// <summary>
        /// Only non-instant effects are kept. There is one slot, so a new one replaces the stored
        /// reference.
        /// </summary>
        public void ApplyEffect(IEffect effect)
        {
            if (!effect.IsInstantEffect)
                activeEffect = effect;

            effect.ApplyEffect(this);
        }

        /// <summary>
        /// Empties the single slot, whichever effect is passed.
        /// </summary>
        public void RemoveEffect(IEffect effect) => activeEffect = null;

        private void UpdateEffects() => activeEffect?.UpdateTime(this, Time.deltaTime);

        public void OnReturned()
        {
            active = false;
            enemyHealth.Died -= EnemyDied;
        }
        /// <summary>
        /// The Died subscription is paired with the removal in OnReturned, so a reused enemy is
        /// subscribed once. Clearing the trail stops a streak from the parking spot to the new
        /// spawn point.
        /// </summary>
        public void Initialize()
        {
            active = true;
            enemyHealth.Died += EnemyDied;
            trail.Clear();
        }

        /// <summary>
        /// Values are copied at spawn time, so later difficulty changes affect only enemies spawned
        /// afterwards.
        /// </summary>
        public void SetupSettings(EnemiesSettings settings)
        {
            this.EnemySpeed = settings.movementSpeed;
            this.dmg = settings.dmgToDeal;
            this.enemyHealth.SetHealth(settings.health);
        }

        public void SetupEnemyTarget(Vector3 target)
        {
            targetPosition = target;
        }

        public void SetupEnemyTransform(Vector3 randPos)
        {
            transform.position = randPos;
            // Requires the target to be set already, as SpawnEnemy does before this call.
            transform.rotation = Quaternion.LookRotation(GetDirectionToTarget());
        }

        internal void OnCreated()
        {
            active = false;
        }

        /// <summary>
        /// Particles and sound use the current position, 1 unit above it for particles. OnDied runs
        /// last because one of its subscribers releases the enemy, and release moves it to the
        /// parking spot. The score rises by 1 on every Died, however the death came about.
        /// </summary>
        private void EnemyDied(bool wasKilled)
        {
            if (activeEffect != null)
            {
                activeEffect.Clear(this);
                activeEffect.RemoveEffect(this);
            }

            ParticlesManager.Instance.Spawn(ParticleType.ParticleDeath, transform.position + Vector3.up, true);
            AudioManager.Instance.PlaySFX(SFXType.EnemyDied, transform.position, true);
            GameManager.Instance.Score.AddValue(1);
            OnDied?.Invoke(this, wasKilled);
        }

        public void KillEnemy() => enemyHealth.Kill();

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(targetPosition, .3f);
        }

        internal void ToggleMovement(bool canMove)
        {
            this.canMove = canMove;
        }
    }

    /// <summary>
    /// A static list, so it is shared by all managers. Remove drops only the first matching entry.
    /// </summary>
    public class EnemyRegistry
    {
        private static List<Enemy> _activeEnemies = new();
        public static IReadOnlyList<Enemy> ActiveEnemies => _activeEnemies;

        public static void RegisterEnemy(Enemy enemy) => _activeEnemies.Add(enemy);
        public static void UnregisterEnemy(Enemy enemy) => _activeEnemies.Remove(enemy);
    }

    public class EnemyManager : MonoBehaviour, ISetupable, IPausable
    {
        [HeaderAttribute("General Refs")]
        [SerializeField] private EnemiesSettings baseSettings;
        [SerializeField] private EnemyViewManager enemyViewManager;
        [SerializeField] private DeathStrategyRandomizer deathStrategyRandomizer;

        [HeaderAttribute("Spawner Settings")]
        [SerializeField] private Enemy enemyPrefab;
        [SerializeField] private float spawnInterval = 2f;
        /// <summary>
        /// Compounds across IncreaseDifficulty calls and scales each cut to the spawn interval.
        /// </summary>
        private float spawnDecreaseMutliplier = 1f;
        private ObjectPool<Enemy> enemiesPool;

        public static EnemyManager Instance => _instance;
        private bool canSpawnEnemies = true;
        /// <summary>
        /// Assigned in InitializePool, so Instance is null until Setup runs.
        /// </summary>
        private static EnemyManager _instance;

        /// <summary>
        /// A copy of baseSettings, so difficulty increases change it while the serialized values
        /// stay as set in the inspector.
        /// </summary>
        private EnemiesSettings settingsToUse;

        private void InitializePool()
        {
            _instance = this;
            // With collectionCheck on, releasing an enemy that is already in the pool throws
            // instead of storing it twice.
            enemiesPool = new ObjectPool<Enemy>(
                createFunc: CreatePooledItem,
                actionOnGet: OnTakeFromPool,
                actionOnRelease: OnReturnedToPool,
                collectionCheck: true);

        }

        private void OnTakeFromPool(Enemy enemy)
        {
            enemy.Initialize();
            enemy.gameObject.SetActive(true);

            EnemyRegistry.RegisterEnemy(enemy);
            enemyViewManager.SetupRandomEnemyView(enemy);

            enemy.transform.SetParent(ArenaManager.Instance.transform);

            // The strategy is subscribed before the release, so strategies read the death position
            // before the enemy is parked.
            enemy.OnDied += deathStrategyRandomizer.RandomizeDeathStrategy;
            enemy.OnDied += ReleaseEnemyOnDeath;
            enemy.OnReachedTarget += Generator.Instance.OnHitFromEnemy;
        }

        /// <summary>
        /// Mirrors OnTakeFromPool, including unhooking every event, so the next Get does not add
        /// duplicate handlers.
        /// </summary>
        private void OnReturnedToPool(Enemy enemy)
        {
            enemy.OnReturned();
            enemy.gameObject.SetActive(false);

            EnemyRegistry.UnregisterEnemy(enemy);
            enemyViewManager.ClearEnemyView(enemy);

            enemy.transform.SetParent(transform);
            enemy.transform.position = new Vector3(1000f, 1000f, 1000f);

            // Unhook events when the enemy is removed
            enemy.OnDied -= deathStrategyRandomizer.RandomizeDeathStrategy;
            enemy.OnDied -= ReleaseEnemyOnDeath;
            enemy.OnReachedTarget -= Generator.Instance.OnHitFromEnemy;

        }
        /// <summary>
        /// Worked example with interval 2, rate 0.2 and multiplier 0.9: the first call gives factor
        /// 0.9 and interval 1.82, the second factor 0.81 and interval 1.658. Nothing here clamps
        /// the interval.
        /// </summary>
        public void IncreaseDifficulty(GameProgressManager.EnemiesDifficultySettings diffSettings)
        {
            settingsToUse.movementSpeed += diffSettings.enemiesSpeedDifficultyRate;
            settingsToUse.dmgToDeal += diffSettings.enemiesDmgDifficultyRate;
            settingsToUse.health += diffSettings.enemiesHealthRateChange;

            spawnDecreaseMutliplier *= diffSettings.enemiesSpawnIntervalMutliplier;
            spawnInterval -= diffSettings.enemiesSpawnIntervalRate * spawnDecreaseMutliplier;
        }

        private Enemy CreatePooledItem()
        {
            // Created inactive at the parking spot under this manager. OnTakeFromPool activates it
            // and reparents it to the arena.
            Enemy enemy = Instantiate(enemyPrefab, new Vector3(1000f, 1000f, 1000f), Quaternion.identity, transform);
            enemy.gameObject.SetActive(false);
            enemy.OnCreated();

            return enemy;
        }

        private void OnDestroyPoolObject(Enemy enemy)
        {
        }

        /// <summary>
        /// The interval is read on each pass, so difficulty changes apply from the next wait. While
        /// paused the loop keeps running but spawns nothing.
        /// </summary>
        private IEnumerator SpawnEnemies()
        {
            while (true)
            {
                if (canSpawnEnemies)
                    SpawnEnemy();

                yield return new WaitForSeconds(spawnInterval);
            }
        }

        private void SpawnEnemy()
        {
            Enemy enemy = enemiesPool.Get();

            Vector3 spawnPosition = ArenaManager.Instance.GetRandomPointOnArenaEdge();

            // The target is set before SetupEnemyTransform, which aims the enemy at that target.
            enemy.SetupSettings(settingsToUse);
            enemy.SetupEnemyTarget(Generator.Instance.GetTargetPositionOnGenerator(spawnPosition));
            enemy.SetupEnemyTransform(spawnPosition);

            enemy.gameObject.SetActive(true);
        }
        private void ReleaseEnemyOnDeath(Enemy enemy, bool wasKilled)
        {
            ReleaseEnemy(enemy);
        }

        public void ReleaseEnemy(Enemy enemy)
        {
            // Goes through OnReturnedToPool, which unregisters the enemy and unhooks it. It does
            // not raise any death handling.
            enemiesPool.Release(enemy);
            enemy.gameObject.SetActive(false);
        }

        public void Setup()
        {
            // The order matters: the pool must exist before the coroutine's first pass calls Get.
            settingsToUse = baseSettings.ShallowCopy();
            InitializePool();
            StartCoroutine(SpawnEnemies());
        }

        public void Pause()
        {
            ToggleEnemies(false);
        }

        public void UnPause()
        {
            ToggleEnemies(true);
        }

        /// <summary>
        /// Also flips the shader toggle for each registered enemy and blocks new spawns.
        /// </summary>
        public void ToggleEnemies(bool enabled)
        {
            canSpawnEnemies = enabled;
            foreach (var enemy in EnemyRegistry.ActiveEnemies)
            {
                enemy.ToggleMovement(enabled);
                enemyViewManager.ToggleEnemyMovementEffect(enemy, enabled);
            }
        }

        private void OnDisable()
        {
            // ToList takes a snapshot because UnregisterEnemy changes the list during the loop.
            // Only registered enemies are destroyed; inactive pooled ones stay as children.
            foreach (var enemy in EnemyRegistry.ActiveEnemies.ToList())
            {
                EnemyRegistry.UnregisterEnemy(enemy);
                GameObject.Destroy(enemy.gameObject);
            }
            Debug.Log("Active pools reseted");
        }
    }
}
