/*
 * Describes an inventory item: its name, size, occupancy masks for normal and rotated placement,
 * sprite, booster kind and tier, and resources gained per melt.
 */
using UnityEngine;

public interface IInventoryItemData
{
    string ItemName {get;}
    int Width { get; }
    int Height { get; }
    InventoryShape InventoryShape { get; }
    bool[] OccupiedGrid { get; }
    bool[] OccupiedGridRotated { get; }
    Sprite Sprite { get; }
    Orientation Orientation { get; }
    BoosterType BoosterType { get; }
    BoosterTier BoosterTier { get; }
    int ResourcesPerMelt { get; }
    void Rotate();
    float GetBoosterValue();
}
