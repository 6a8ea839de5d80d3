/*
 * Builds per-layer tooltip text from generator items by summing booster values grouped by layer
 * and booster type, then writes one line per type into each configured layer's text field. Show
 * slides the panel between its starting and hidden positions.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TooltipPanel : MonoBehaviour
{
    [SerializeField] private List<LayerTooltip> layerTooltips;
    [SerializeField] protected Vector3 hidePosition;

    private List<string> bonusDescriptions = new List<string>();
    private Vector3 initPosition;

    protected void Awake()
    {
        // The scene position is kept as the shown position before the panel is moved out of view.
        initPosition = transform.position;
        transform.position = hidePosition;
    }

    public void RefreshTooltip(List<GeneratorItem> inventoryItems)
    {
        // Keyed by generator layer, then by booster type, holding the running total of values.
        var layerBonuses = new Dictionary<int, Dictionary<BoosterType, float>>();

        foreach (var item in inventoryItems)
        {
            if (!layerBonuses.ContainsKey(item.GeneratorLayer))
            {
                layerBonuses[item.GeneratorLayer] = new Dictionary<BoosterType, float>();
            }

            // Repeated booster types on one layer add up: values 0.5 and 0.25 for the same type
            // give 0.75.
            if (layerBonuses[item.GeneratorLayer].ContainsKey(item.InventoryItem.BoosterType))
            {
                layerBonuses[item.GeneratorLayer][item.InventoryItem.BoosterType] += item.InventoryItem.GetBoosterValue();
            }
            else
            {
                layerBonuses[item.GeneratorLayer][item.InventoryItem.BoosterType] = item.InventoryItem.GetBoosterValue();
            }
        }

        foreach (var bonusLayer in layerTooltips)
        {
            // Layers with no items get empty text, clearing any earlier tooltip.
            if (layerBonuses.ContainsKey(bonusLayer.Layer))
            {
                var bonuses = layerBonuses[bonusLayer.Layer];
                List<string> bonusDescriptions = new List<string>();
                foreach (var boostData in bonuses)
                {
                    // Values use two decimals, so a total of 0.75 is shown as the type name
                    // followed by ": 0.75".
                    bonusDescriptions.Add($"{boostData.Key}: {boostData.Value:F2}");
                }

                bonusLayer.TooltipTextField.text = string.Join("\n", bonusDescriptions);
            }
            else
            {
                bonusLayer.TooltipTextField.text = string.Empty;
            }
        }
    }

    public void Show(bool enable)
    {
        if (enable)
        {
            // Showing eases out and hiding eases in, each over half a second.
            transform.DOMove(initPosition, 0.5f).SetEase(Ease.OutExpo);
        }
        else
        {
            transform.DOMove(hidePosition, 0.5f).SetEase(Ease.InExpo);
        }
    }
}
