/*
 * Player inventory grid that wires each placed item's pointer enter and exit events to a shared
 * tooltip and unwires them on removal. New item data is turned into an InventoryItem UI object and
 * placed at the first active cell where any of four rotations fits. If nothing fits, the object is
 * destroyed and a message is logged; on success, the gained-item popup shows the item name.
 */
using UnityEngine;

public class PlayerItemGrid : ItemGrid
{
    [SerializeField] private ItemTooltip _itemTooltip;

    protected override void Awake()
    {
        base.Awake();

        // Handlers are attached in Awake and detached in OnDestroy so the grid's events never call
        // into a destroyed component.
        OnItemPlaced += OnItemPlacedInInventory;
        OnItemRemoved += OnItemRemovedFromInventory;
    }
    private void OnDestroy()
    {
        OnItemPlaced -= OnItemPlacedInInventory;
        OnItemRemoved -= OnItemRemovedFromInventory;
    }
    private void OnItemPlacedInInventory(InventoryItem item)
    {
        item.OnPointerEntered += ShowItemInfoPanel;
        item.OnPointerExited += CloseItemInfoPanel;
    }

    private void OnItemRemovedFromInventory(InventoryItem item)
    {
        item.OnPointerEntered -= ShowItemInfoPanel;
        item.OnPointerExited -= CloseItemInfoPanel;
    }

    private void CloseItemInfoPanel()
    {
        _itemTooltip.ClosePanel();
    }

    private void ShowItemInfoPanel(InventoryItem item)
    {
        _itemTooltip.ShowInfoPanel(item, item.transform.position);
    }

    public override void AddItemToInventory(IInventoryItemData item)
    {
        // The base call runs first; the visual item is then created under this grid's
        // RectTransform.
        base.AddItemToInventory(item);

        InventoryItem inventoryItem = Instantiate(_inventoryItemPrefab, _rectTransform);
        inventoryItem.Initialize(item);

        // Searching may rotate the item, so it is placed in whichever orientation matched.
        Vector2Int? availableSlot = FindFirstAvailableSlot(inventoryItem);

        if (availableSlot.HasValue)
        {
            PlaceItem(inventoryItem, availableSlot.Value.x, availableSlot.Value.y);

            inventoryItem.OnPointerEntered += ShowItemInfoPanel;
            inventoryItem.OnPointerExited += CloseItemInfoPanel;

            GridInventoryController.Instance.ItemGainedPopup.ShowInfoPanel(inventoryItem.ItemName);
        }
        else
        {
            Debug.Log("No available slot for the item");
            // Only the UI object is removed here; the base call above has already run.
            Destroy(inventoryItem.gameObject);
        }
    }

    public Vector2Int? FindFirstAvailableSlot(InventoryItem item)
    {
        // Cells are scanned row by row, left to right, so the topmost, then leftmost, fitting cell
        // wins.
        for (int y = 0; y < _inventoryShape.Height; y++)
        {
            for (int x = 0; x < _inventoryShape.Width; x++)
            {
                if (_inventoryShape.IsCellActive(x, y))
                {
                    // Up to four fit checks run per active cell, with a rotation after each failed
                    // check; the search stops at the first success and leaves the item in that
                    // orientation.
                    for (int i = 0; i < 4; i++) //check all possible rotations
                    {
                        if (CheckItemFits(item, x, y))
                            return new Vector2Int(x, y);

                        item.Rotate();
                    }
                }
            }
        }
        return null;
    }
}
