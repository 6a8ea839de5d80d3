/*
 * Keeps, for each inventory layer, the values of the boosters placed there, grouped by booster
 * type. Setup subscribes to the grid inventory's add and remove events. Each event goes to the
 * LayerBoostersData whose LayerNumber is one below the event's layer number, which updates its
 * item list and rebuilds its type-to-values map. GetEffectsForLayer then reads that map by
 * zero-based layer number.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

public class BoostersHandler : MonoBehaviour, ISetupable
{
    [SerializeField] private List<LayerBoostersData> layerBoostersDatas = new List<LayerBoostersData>();
    
    /// <summary>
    /// Returns the list from the first entry with a matching LayerNumber. It is null when no entry
    /// has that number or the layer holds no booster of that type, so callers must treat null as no
    /// effect.
    /// </summary>
    public List<float> GetEffectsForLayer(BoosterType boosterType, int layerNumber)
    {
        foreach (var boosterData in layerBoostersDatas)
        {
            if (boosterData.LayerNumber == layerNumber)
            {
                return boosterData.GetBoosterEffectForType(boosterType);
            }
        }

        return null;
    }

    public void Setup()
    {
        // Must run before any booster event, or items added earlier are never recorded.
        GridInventoryController.Instance.OnBoosterAdded += OnBoosterAdded;
        GridInventoryController.Instance.OnBoosterRemoved += OnBoosterRemoved;
    }

    private void OnBoosterRemoved(InventoryItem item, int layerNumber)
    {
        foreach (var boosterData in layerBoostersDatas)
        {
            // Event layer numbers are one-based, so an item added on layer 1 goes to the entry
            // with LayerNumber 0; events with no matching entry are ignored.
            if (boosterData.LayerNumber == layerNumber-1)
            {
                boosterData.RemoveBoster(item);
                return;
            }
        }
    }
    
    private void OnBoosterAdded(InventoryItem item, int layerNumber)
    {
        foreach (var boosterData in layerBoostersDatas)
        {
            if (boosterData.LayerNumber == layerNumber-1)
            {
                boosterData.AddBoster(item);
                return;
            }
        }
    }

    [Serializable]
    public class LayerBoostersData
    {
        [SerializeField] private int layerNumber;

        private List<InventoryItem> boosters = new List<InventoryItem>();
        private Dictionary<BoosterType, List<float>> effectsPerBoosterType = new Dictionary<BoosterType, List<float>>();

        public List<float> GetBoosterEffectForType(BoosterType boosterType)
        {
            if (effectsPerBoosterType.ContainsKey(boosterType))
            {
                return effectsPerBoosterType[boosterType];
            }

            return null;
        }

        public int LayerNumber => layerNumber;

        public void AddBoster(InventoryItem item)
        {
            boosters.Add(item);
            RecalculateEffects();
        }

        public void RemoveBoster(InventoryItem item)
        {
            boosters.Remove(item);
            RecalculateEffects();
        }

        private void RecalculateEffects()
        {
            // A fresh dictionary rather than a cleared one, so lists returned earlier by
            // GetBoosterEffectForType keep their old values.
            effectsPerBoosterType = new Dictionary<BoosterType, List<float>>();

            foreach (var item in boosters)
            {
                // Values keep list order per type: two AttackSpeed items worth 0.1 and 0.2 give
                // [0.1, 0.2]. The same item added twice counts twice.
                if (effectsPerBoosterType.TryGetValue(item.BoosterType, out var values))
                {
                    values.Add(item.GetBoosterValue());
                }
                else
                {
                    effectsPerBoosterType.Add(item.BoosterType, new List<float>() { item.GetBoosterValue() });
                }
            }
        }
    }
}
