/*
 * Lets a holder expose the inventory item data it carries.
 */
using UnityEngine;

public interface IGetItemData
{
    IInventoryItemData ItemData { get; }
}
