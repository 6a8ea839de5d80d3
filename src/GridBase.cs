/*
 * Keeps the occupancy of an inventory grid: an array that holds, for each cell, the item covering
 * it, checked against a mask of usable cells. An item's cells come from its own Cells method, so
 * fit checks and placement follow its current rotation. InitializeGrid must run before any other
 * call, since the arrays are unset until then.
 */
using UnityEngine;

public class GridBase : IGrid
{
    private Vector2Int _gridSize;
    private bool[,] _cellStates;
    private InventoryItem[,] _items;

    public IGrid InitializeGrid(GridParameters gridParameters)
    {
        _gridSize = gridParameters.GridSize;
        // Given inventory data is used as the array itself, so the grid and its creator share it.
        _items = gridParameters.GridInventoryData ?? new InventoryItem[_gridSize.x, _gridSize.y];
        _cellStates = gridParameters.CellStates;
        return this;
    }

    public bool CheckItemFits(InventoryItem item, int x, int y)
    {
        foreach (Vector2Int cell in item.Cells(x, y))
        {
            if (!IsInside(cell.x, cell.y) || !_cellStates[cell.x, cell.y])
                return false;

            // Unity's null: a destroyed item leaves its cells free.
            InventoryItem other = _items[cell.x, cell.y];
            if (other != null && other != item)
                return false;
        }

        return true;
    }

    public void PlaceItem(InventoryItem item, int x, int y)
    {
        foreach (Vector2Int cell in item.Cells(x, y))
        {
            _items[cell.x, cell.y] = item;
        }

        item.Position = new Vector2Int(x, y);
    }

    public InventoryItem GrabItem(int x, int y)
    {
        InventoryItem item = GetItem(x, y);
        if (item == null)
            return null;

        // An item is stored once per covered cell, so freeing it scans the whole grid; grabbing at
        // (2, 1) an item that also covers (3, 1) clears both cells.
        for (int cellX = 0; cellX < _gridSize.x; cellX++)
        {
            for (int cellY = 0; cellY < _gridSize.y; cellY++)
            {
                if (ReferenceEquals(_items[cellX, cellY], item))
                    _items[cellX, cellY] = null;
            }
        }

        return item;
    }

    public InventoryItem GetItem(int x, int y) => IsInside(x, y) ? _items[x, y] : null;

    public void UpdateCellStates(bool[,] cellStates)
    {
        _cellStates = cellStates;
    }

    private bool IsInside(int x, int y) => x >= 0 && y >= 0 && x < _gridSize.x && y < _gridSize.y;
}
