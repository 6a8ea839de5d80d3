/*
 * Rolls booster items by picking a type uniformly, then a tier by weighted chance. Awake sets the
 * singleton, builds the type list and copies the base weights into the current table, so it must
 * run before any roll. Each IncreaseDifficulty call moves weight from tiers 1 and 2 to tiers 3 and
 * 4, then renormalizes. Later rolls therefore favour higher tiers.
 */
using Game;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoosterRandomizer : SerializedMonoBehaviour, IDifficulty
{
    private static BoosterRandomizer _instance;
    public static BoosterRandomizer Instance => _instance;

    [SerializeField] private List<ItemDataSO> boostersList;

    /// <summary>
    /// Added to the current weights on each difficulty step. The changes sum to zero, so a table
    /// that already sums to 1 still sums to 1 before normalization.
    /// </summary>
    [OdinSerialize]
    private Dictionary<int, float> tierPerRateChange = new Dictionary<int, float>
        {
            { 1, -0.01f },
            { 2, -0.005f },
            { 3,  0.005f },
            { 4,  0.01f }
        };

    [OdinSerialize]
    private Dictionary<int, float> tierPerPropabilityBase;

    private Dictionary<int, float> tierPerPropabilityCurrent;
    
    private List<BoosterType> boosterTypes = new List<BoosterType>();
    [OdinSerialize]
    private Dictionary<BoosterType, List<BoosterTier>> boosterTiersPerType;

    private void Awake()
    {
        _instance = this;
        // Every enum value except None and CannonsPerTurret can be rolled, each with equal chance.
        boosterTypes = Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>().ToList();
        boosterTypes.Remove(BoosterType.None);
        boosterTypes.Remove(BoosterType.CannonsPerTurret);

        tierPerPropabilityCurrent = new Dictionary<int, float>();
        foreach (var kvp in tierPerPropabilityBase)
        {
            tierPerPropabilityCurrent.Add(kvp.Key, kvp.Value);
        }
    }

    public ItemData GetRandomBoosterItemData()
    {
        var randomIndex = UnityEngine.Random.Range(0, boosterTypes.Count);
        BoosterType randomBoosterType = boosterTypes[randomIndex];
        // Each rollable type needs an entry here, or the dictionary indexer throws.
        var boosterTiers = boosterTiersPerType[randomBoosterType];
        
        BoosterTier tier = GetRandomTier(boosterTiers);

        ItemData itemData = new ItemData(boostersList.Find(b => b.ItemData.BoosterType == randomBoosterType).ItemData);
        itemData.SetTier(tier);

        return itemData;
    }

    /// <summary>
    /// This is a roulette-wheel pick: a point in [0, total] is drawn, and the first tier whose
    /// running sum reaches it wins. With weights 0.4, 0.3, 0.2 and 0.1 and a draw of 0.65, the
    /// running sums are 0.4 then 0.7, so tier 2 is chosen. That tier is then looked up in
    /// possibleTiers by tier number.
    /// </summary>
    private BoosterTier GetRandomTier(List<BoosterTier> possibleTiers)
    {
        // suma wszystkich wag
        float totalWeight = 0f;
        foreach (var weight in tierPerPropabilityCurrent)
        {
            totalWeight += weight.Value;
        }

        // losowa liczba w zakresie [0, totalWeight)
        float randomValue = UnityEngine.Random.value * totalWeight;

        // znajdź kto wypada
        float cumulativeWeight = 0f;
        foreach (var kvp in tierPerPropabilityCurrent)
        {
            cumulativeWeight += kvp.Value;
            if (randomValue <= cumulativeWeight)
            {
                return possibleTiers.Find(tier => tier.Tier == kvp.Key);
            }
        }

        // Reached only when no running sum reaches the draw, for example with an empty weight
        // table.
        Debug.LogError("Get max tier shouldnt happen");
        return possibleTiers.Find(tier => tier.Tier == BoosterTier.MAX); // awaryjnie max tier
    }
    private void NormalizeWeights()
    {
        // suma wszystkich wag
        float totalWeight = 0f;
        foreach (var weight in tierPerPropabilityCurrent)
        {
            totalWeight += weight.Value;
        }

        // jesli to zero
        if (Mathf.Approximately(totalWeight, 0f))
        {
            return;
        }

        // Keys are copied first so the dictionary is not written to while it is being enumerated.
        var keys = new List<int>(tierPerPropabilityCurrent.Keys);
        foreach (var key in keys)
        {
            // zmniejszenie o sume wag
            tierPerPropabilityCurrent[key] /= totalWeight;
        }
    }

    public void IncreaseDifficulty()
    {
        foreach (var kvp in tierPerRateChange)
        {
            tierPerPropabilityCurrent[kvp.Key] += kvp.Value;
        }

        NormalizeWeights();
    }
}
