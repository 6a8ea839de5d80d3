/*
 * Pairs an inventory item with one generator layer it covers. The generator grid stores one entry
 * per covered layer.
 */
using UnityEngine;

[System.Serializable]
public class GeneratorItem
{
    public InventoryItem InventoryItem;
    public int GeneratorLayer;

    public GeneratorItem(InventoryItem inventoryItem, int generatorLayer)
    {
        InventoryItem = inventoryItem;
        GeneratorLayer = generatorLayer;
    }
}
