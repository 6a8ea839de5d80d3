/*
 * Drives drag and drop of items between item grids from the mouse, with one held item at a time. A
 * press over the focused grid lifts the item under the cursor out of it and remembers that grid,
 * position and orientation; while the item is held, it follows the mouse, turns with R, and the
 * focused grid tints where it would land. On release it moves within its grid, passes to another
 * grid, or is turned back and restored where it was. Grids report the pointer through FocusGrid
 * and UnfocusGrid.
 */
using System;
using UnityEngine;

public class GridInventoryController : MonoBehaviour
{
    public static GridInventoryController Instance { get; private set; }

    [SerializeField] private ItemGrid _inventoryGrid;
    [SerializeField] private ItemGainedPopup _itemGainedPopup;

    public Action<InventoryItem, int> OnBoosterAdded;
    public Action<InventoryItem, int> OnBoosterRemoved;

    private ItemGrid _focusedGrid;
    private ItemGrid _highlightedGrid;

    private InventoryItem _heldItem;
    private ItemGrid _sourceGrid;
    private Vector2Int _sourcePosition;
    private Orientation _sourceOrientation;

    public ItemGrid InventoryGrid => _inventoryGrid;
    public ItemGainedPopup ItemGainedPopup => _itemGainedPopup;

    private void Awake()
    {
        Instance = this;
    }

    public void FocusGrid(ItemGrid grid)
    {
        _focusedGrid = grid;
    }

    public void UnfocusGrid(ItemGrid grid)
    {
        // Only the grid that holds focus can clear it, so an exit reported after the next grid has
        // taken focus leaves the new focus in place.
        if (_focusedGrid == grid)
            _focusedGrid = null;
    }

    private void Update()
    {
        if (_heldItem == null && Input.GetMouseButtonDown(0))
            TryLiftItem();

        if (_heldItem == null)
            return;

        if (Input.GetKeyDown(KeyCode.R))
            _heldItem.Rotate();

        FollowMouse();
        HighlightCells();

        if (Input.GetMouseButtonUp(0))
            ReleaseItem();
    }

    private void TryLiftItem()
    {
        if (_focusedGrid == null || !_focusedGrid.TryGetCell(Input.mousePosition, out Vector2Int cell))
            return;

        InventoryItem item = _focusedGrid.GrabItem(cell.x, cell.y);
        if (item == null)
            return;

        _heldItem = item;
        _sourceGrid = _focusedGrid;
        _sourcePosition = item.Position;
        _sourceOrientation = item.Orientation;

        // With raycasts off, the item no longer catches pointer events, so the grids beneath it
        // can report focus while it is dragged.
        item.SetRaycastTarget(false);
        item.transform.SetAsLastSibling();

        CursorManager.Instance?.ChangeCursor(CursorType.HoldingItem);
        AudioManager.Instance.PlaySFX2D(SFXType.inventoryItemCLick);
    }

    private void FollowMouse()
    {
        // The mouse holds the item's top-left cell, the cell it is placed by.
        float cellSize = _sourceGrid.CellScreenSize;
        // A 3x2 item with 40-pixel cells gets (40, -20), the distance from the centre of its
        // top-left cell to its own centre.
        Vector3 offset = new Vector3((_heldItem.Width - 1) * cellSize / 2f, -(_heldItem.Height - 1) * cellSize / 2f, 0f);
        _heldItem.transform.position = Input.mousePosition + offset;
    }

    private void HighlightCells()
    {
        ClearHighlight();
        if (_focusedGrid != null && _focusedGrid.TryGetCell(Input.mousePosition, out Vector2Int cell))
        {
            _focusedGrid.HighlightItemCells(_heldItem, cell.x, cell.y);
            _highlightedGrid = _focusedGrid;
        }
    }

    private void ReleaseItem()
    {
        InventoryItem item = _heldItem;
        ItemGrid targetGrid = _focusedGrid;
        // Cleared first, so the item counts as dropped whichever branch below runs.
        _heldItem = null;
        ClearHighlight();

        item.SetRaycastTarget(true);
        CursorManager.Instance?.ChangeCursor(CursorType.Normal);

        if (targetGrid != null && targetGrid.TryGetCell(Input.mousePosition, out Vector2Int cell) && targetGrid.CheckItemFits(item, cell.x, cell.y))
        {
            if (targetGrid == _sourceGrid)
            {
                AudioManager.Instance.PlaySFX2D(SFXType.inventoryItemCLick);
                targetGrid.MoveItem(item, cell.x, cell.y, _sourcePosition, _sourceOrientation);
                return;
            }

            // The first grid sees the item as it lay there.
            Orientation newOrientation = item.Orientation;
            TurnTo(item, _sourceOrientation);
            item.Position = _sourcePosition;
            _sourceGrid.RaiseItemRemoved(item);
            TurnTo(item, newOrientation);

            AudioManager.Instance.PlaySFX2D(targetGrid is TrashItemGrid ? SFXType.trashItems : SFXType.inventoryItemCLick);
            targetGrid.PlaceItem(item, cell.x, cell.y);
            return;
        }

        // With no fitting target, the item is turned back and returned to its old cells without
        // any event, since its grid never reported it gone.
        TurnTo(item, _sourceOrientation);
        _sourceGrid.RestoreItem(item, _sourcePosition.x, _sourcePosition.y);
    }

    private void ClearHighlight()
    {
        if (_highlightedGrid != null)
            _highlightedGrid.ClearHighlights();
        _highlightedGrid = null;
    }

    private static void TurnTo(InventoryItem item, Orientation orientation)
    {
        // Each Rotate adds 90 degrees, so four steps reach any orientation; the bound ends the
        // loop if none matches.
        for (int i = 0; i < 4 && item.Orientation != orientation; i++)
        {
            item.Rotate();
        }
    }
}
