/*
 * Picks at most one on-death behaviour for an enemy by weighted random choice and runs it.
 * RandomizeDeathStrategy is hooked to Enemy.OnDied by EnemyManager. It first applies an overall
 * chance gate, then a roulette pick over logicWeights. The picked key is matched to a strategy in
 * deathStrategies by its Type. Both collections are filled through Odin serialization.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Enemies
{
    public class DeathStrategyRandomizer : SerializedMonoBehaviour
    {
        /// <summary>
        /// A flag set: Enable ORs bits in, Disable clears them with AND NOT, and the query tests
        /// them with HasFlag.
        /// </summary>
        private DeathStrategyType enabledStrategiesFlags;

        [OdinSerialize]
        private List<IDeathStrategy> deathStrategies;

        [Tooltip("Overall probability (0..1) that ANY behavior logic is chosen.")]
        [Range(0f, 1f)]
        public float overallProbability = 0.7f;

        [OdinSerialize]
        private Dictionary<DeathStrategyType, float> logicWeights;

        public void EnableStrategy(DeathStrategyType strategyType) => enabledStrategiesFlags |= strategyType;
        public void DisableStrategy(DeathStrategyType strategyType) => enabledStrategiesFlags &= ~strategyType;
        public bool StrategyEnanbled(DeathStrategyType strategyType) => enabledStrategiesFlags.HasFlag(strategyType);

        /// <summary>
        /// Deaths with wasKilled true exit at once, so only deaths reported with false can trigger
        /// a strategy.
        /// </summary>
        public void RandomizeDeathStrategy(Enemy deadEnemy, bool wasKilled)
        {
            if (wasKilled)
                return;

            // Random.value lies in [0,1], so with overallProbability 0.7 a roll of 0.8 exits and a
            // roll of 0.5 goes on to the weighted pick.
            if (UnityEngine.Random.value > overallProbability)
                return;

            // Sum all weights
            float totalWeight = 0f;
            foreach (var kvp in logicWeights)
                totalWeight += kvp.Value;

            // Pick a random number in [0..totalWeight]
            float pickValue = UnityEngine.Random.value * totalWeight;

            // Step through the dictionary, accumulating weights until we reach pickValue
            float cumulative = 0f;
            // Roulette pick, for example with weights A=1 and B=3: the total is 4 and a pickValue
            // of 2.0 passes A at 1 and stops at B at 4, so B is chosen. This follows the
            // dictionary's enumeration order.
            foreach (var kvp in logicWeights)
            {
                cumulative += kvp.Value;
                if (pickValue <= cumulative)
                {
                    // Find returns the first strategy whose Type matches the key. If none matches,
                    // nothing runs.
                    var strategy = deathStrategies.Find(strat => strat.Type == kvp.Key);
                    if (strategy == null)
                        return;
                    strategy.PerformOnDeathBehaviour(deadEnemy);
                    break;
                }
            }
        }
    }
}
