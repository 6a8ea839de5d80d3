/*
 * Asset holding serialized item data; each ItemData read builds a new ItemData from it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemDataSO", menuName = "Inventory System/ItemDataSO", order = 1)]
public class ItemDataSO : ScriptableObject, IGetItemData
{
    [SerializeField] private ItemData _itemData;
    
    public IInventoryItemData ItemData => new ItemData(_itemData);
}
