/*
 * Trash grid that converts any item dropped into it into resources and removes the item at once.
 */
using UnityEngine;
using Game;

public class TrashItemGrid : ItemGrid
{
    protected override void Awake()
    {
        base.Awake();

        OnItemPlaced += OnItemPlacedInTrash;
    }

    private void OnDestroy()
    {
        OnItemPlaced -= OnItemPlacedInTrash;
    }

    private void OnItemPlacedInTrash(InventoryItem item)
    {
        // Resources are credited before the object is destroyed, while the item's value can still
        // be read.
        GameManager.Instance.Resource.AddValue(item.ResourcesPerMelt);

        DestroyImmediate(item.gameObject);
    }
}
