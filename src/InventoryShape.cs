/*
 * Stores a width-by-height grid of on/off cells as an asset, flattened into one bool array.
 * InitializeGrid resets every cell to off.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InventoryShapeSO", menuName = "Inventory System/InventoryShapeSO", order = 1)]
public class InventoryShape : ScriptableObject
{
    [SerializeField] private int _width;
    [SerializeField] private int _height;
    [SerializeField] private bool[] _gridShape;

    public int Width => _width;
    public int Height => _height;
    public bool[] GridShape => _gridShape;

    public void InitializeGrid(int width, int height)
    {
        _width = width;
        _height = height;
        _gridShape = new bool[width * height];
    }

    public bool IsCellActive(int x, int y)
    {
        if (x < 0 || y < 0 || x >= _width || y >= _height)
            return false;

        // Cells are stored row by row and out-of-range coordinates read as off, so with width 4
        // the cell (1, 2) is index 2 * 4 + 1 = 9.
        return _gridShape[y * _width + x];
    }
}
