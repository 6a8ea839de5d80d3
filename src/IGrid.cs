/*
 * Inventory grid built through InitializeGrid from GridParameters, then checked, filled, read and
 * emptied by x, y cell coordinates.
 */
using UnityEngine;

public interface IGrid
{
    bool CheckItemFits(InventoryItem item, int x, int y);
    InventoryItem GrabItem(int x, int y);
    void PlaceItem(InventoryItem item, int x, int y);

    IGrid InitializeGrid(GridParameters gridParameters);
    InventoryItem GetItem(int x, int y);
    public void UpdateCellStates(bool[,] cellStates);
}
