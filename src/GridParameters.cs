/*
 * Bundles sizes, item array, shape and cell flags for IGrid.InitializeGrid.
 */
using UnityEngine;

public struct GridParameters
{
    public Vector2Int GridSize;
    public Vector2Int GridSquareSize;
    public InventoryItem[,] GridInventoryData;
    public InventoryShape InventoryShape;
    public bool[,] CellStates;
}
