/*
 * A UI inventory grid. From its shape it builds the usable-cell mask and the occupancy model in
 * Awake, then one cell image per active cell in Start. It maps screen points to cells, lays items
 * out over their cells, tints cells to show whether a held item fits, and raises events when items
 * are placed, moved or removed. Occupancy lives in the IGrid it builds, and every placement goes
 * through SetItem, so the model and the layout change together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemGrid : MonoBehaviour
{
    [SerializeField] protected InventoryShape _inventoryShape;
    [SerializeField] protected InventoryItem _inventoryItemPrefab;
    [SerializeField] protected RectTransform _rectTransform;

    protected GameObject[,] _cells;
    protected bool[,] _cellStates;
    protected IGrid _gridBase;

    public event Action<InventoryItem> OnItemPlaced;
    public event Action<InventoryItem> OnItemRemoved;
    public event Action<InventoryItem, Vector2Int, Orientation> OnItemMoved;

    /// <summary>
    /// Cell size in local units, from the rect width over the shape's column count; cells are taken
    /// as square, so the rect height is not used.
    /// </summary>
    private float CellSize => _rectTransform.sizeDelta.x / _inventoryShape.Width;
    /// <summary>
    /// A 400-unit rect with 8 columns gives cells of 50, and a lossy scale of 0.5 makes that 25
    /// here.
    /// </summary>
    public float CellScreenSize => CellSize * _rectTransform.lossyScale.x;

    protected virtual void Awake()
    {
        int width = _inventoryShape.Width;
        int height = _inventoryShape.Height;

        _cellStates = new bool[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                _cellStates[x, y] = _inventoryShape.IsCellActive(x, y);
            }
        }

        // The mask array is passed by reference, so the grid and the model share it.
        _gridBase = new GridBase().InitializeGrid(new GridParameters
        {
            GridSize = new Vector2Int(width, height),
            CellStates = _cellStates
        });
    }

    protected virtual void Start()
    {
        int width = _inventoryShape.Width;
        int height = _inventoryShape.Height;
        float cellSize = CellSize;

        _cells = new GameObject[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (!_inventoryShape.IsCellActive(x, y))
                    continue;

                GameObject cell = new GameObject($"Cell {x} {y}", typeof(RectTransform));
                RectTransform cellRect = (RectTransform)cell.transform;
                cellRect.SetParent(_rectTransform, false);
                cellRect.localPosition = GetLocalPosition(x, y, 1, 1);
                cellRect.sizeDelta = new Vector2(cellSize, cellSize);
                cell.AddComponent<Image>();
                _cells[x, y] = cell;
            }
        }
    }

    public virtual void AddItemToInventory(IInventoryItemData item)
    {
    }

    public bool CheckItemFits(InventoryItem item, int x, int y) => _gridBase.CheckItemFits(item, x, y);

    public InventoryItem GrabItem(int x, int y) => _gridBase.GrabItem(x, y);

    public void PlaceItem(InventoryItem item, int x, int y)
    {
        SetItem(item, x, y);
        OnItemPlaced?.Invoke(item);
    }

    public void MoveItem(InventoryItem item, int x, int y, Vector2Int previousPosition, Orientation previousOrientation)
    {
        SetItem(item, x, y);
        OnItemMoved?.Invoke(item, previousPosition, previousOrientation);
    }

    /// <summary>
    /// Unlike PlaceItem and MoveItem, it raises no event, as it puts an item back where it was.
    /// </summary>
    public void RestoreItem(InventoryItem item, int x, int y)
    {
        SetItem(item, x, y);
    }

    public void RaiseItemRemoved(InventoryItem item)
    {
        OnItemRemoved?.Invoke(item);
    }

    private void SetItem(InventoryItem item, int x, int y)
    {
        _gridBase.PlaceItem(item, x, y);

        // Laid out unturned over the centre of its cells; the item's rotation turns it onto them.
        float cellSize = CellSize;
        item.transform.SetParent(_rectTransform, false);
        item.transform.localPosition = GetLocalPosition(x, y, item.Width, item.Height);
        if (item.transform is RectTransform itemRect)
            itemRect.sizeDelta = new Vector2(item.InventoryShape.Width * cellSize, item.InventoryShape.Height * cellSize);
    }

    private Vector3 GetLocalPosition(int x, int y, int width, int height)
    {
        Vector2 size = _rectTransform.sizeDelta;
        float cellSize = CellSize;
        // With a 400x200 rect and 50-unit cells, a 2x1 item at (1, 0) centres at (-200 + 2*50, 100
        // - 0.5*50) = (-100, 75) from the rect's centre; y counts down from the top edge.
        return new Vector3(-size.x / 2f + (x + width / 2f) * cellSize, size.y / 2f - (y + height / 2f) * cellSize, 0f);
    }

    public bool TryGetCell(Vector3 screenPoint, out Vector2Int cell)
    {
        Vector2 size = _rectTransform.sizeDelta;
        Vector3 scale = _rectTransform.lossyScale;
        float localX = (screenPoint.x - _rectTransform.position.x) / scale.x + size.x / 2f;
        float localY = size.y / 2f - (screenPoint.y - _rectTransform.position.y) / scale.y;

        cell = new Vector2Int(Mathf.FloorToInt(localX / CellSize), Mathf.FloorToInt(localY / CellSize));
        // FloorToInt makes points left of or above the grid negative, so they fail the bounds
        // check instead of rounding into cell 0.
        return cell.x >= 0 && cell.y >= 0 && cell.x < _inventoryShape.Width && cell.y < _inventoryShape.Height;
    }

    public void HighlightItemCells(InventoryItem item, int x, int y)
    {
        Color color = CheckItemFits(item, x, y) ? Color.green : Color.red;

        foreach (Vector2Int cell in item.Cells(x, y))
        {
            // Only cells that exist and are usable are tinted, so parts of an item over holes, or
            // past the right or bottom edge, show no colour.
            if (cell.x < _inventoryShape.Width && cell.y < _inventoryShape.Height && _cells[cell.x, cell.y] != null && _cellStates[cell.x, cell.y])
                _cells[cell.x, cell.y].GetComponent<Image>().color = color;
        }
    }

    public virtual void ClearHighlights()
    {
        for (int x = 0; x < _cells.GetLength(0); x++)
        {
            for (int y = 0; y < _cells.GetLength(1); y++)
            {
                if (_cells[x, y] != null)
                    _cells[x, y].GetComponent<Image>().color = Color.white;
            }
        }
    }
}
