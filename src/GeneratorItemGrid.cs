/*
 * An inventory grid whose rows are grouped into generator layers. Layer 1 is open at start, and
 * the other layers stay locked until UnlockGeneratorLayer is called. Placing, removing or moving
 * an item works out which layers its occupied cells touch and raises the controller's booster
 * added or removed event once per layer. It also keeps _generatorItems in step, with one entry per
 * item and layer, and this list feeds the tooltip panel. Base grid events are hooked in Awake and
 * unhooked in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GeneratorItemGrid : ItemGrid
{
    /// <summary>
    /// Each group lists row indices, a layer number, a tint and a lock overlay. A row that belongs
    /// to several groups counts for the first group listed.
    /// </summary>
    [SerializeField] protected List<GeneratorLayerRow> _generatorLayerRows;
    [SerializeField] private TooltipPanel _tooltipPanel; 
    [SerializeField] private ItemTooltip _itemTooltip; 

    /// <summary>
    /// May hold the same item several times, once for each layer it covers.
    /// </summary>
    private List<GeneratorItem> _generatorItems = new List<GeneratorItem>();

    protected override void Awake()
    {
        base.Awake();

        OnItemPlaced += OnItemPlacedInGenerator;
        OnItemRemoved += OnItemRemovedFromGenerator;
        OnItemMoved += OnPositionChanged;
    }

    protected override void Start()
    {
        base.Start();
        InitializeGeneratorRows(_inventoryShape.Width, _inventoryShape.Height);  
    }

    private void OnDestroy()
    {
        OnItemPlaced -= OnItemPlacedInGenerator;
        OnItemRemoved -= OnItemRemovedFromGenerator;
        OnItemMoved -= OnPositionChanged;
    }

    private void InitializeGeneratorRows(int width, int height)
    {
        foreach (var row in _generatorLayerRows)
        {
            foreach (var rowIndex in row.Rows)
            {
                // Only rows of layer 1 start usable. Rows of every other layer stay disabled until
                // they are unlocked.
                UpdateRowState(rowIndex, row.GeneratorLayer == 1);
                UpdateRowAppearance(rowIndex, row.RowColor);
            }
        }
    }

    private void UpdateRowAppearance(int row, Color rowColor)
    {
        for (int x = 0; x < _cells.GetLength(0); x++)
        {
            UpdateCellAppearance(x, row, rowColor);
        }
    }

    public void UpdateRowState(int row, bool isActive)
    {
        for (int x = 0; x < _cells.GetLength(0); x++)
        {
            SetCellActive(x, row, isActive);
        }

        // The whole state array is pushed to _gridBase once for every row changed.
        _gridBase.UpdateCellStates(_cellStates);
    }

    public void SetCellActive(int x, int y, bool isActive)
    {
        // Out-of-range coordinates are ignored without any error.
        if (x >= 0 && x < _cells.GetLength(0) && y >= 0 && y < _cells.GetLength(1))
        {
            _cellStates[x, y] = isActive;
        }
    }

    private void UpdateCellAppearance(int x, int y, Color rowColor)
    {
        if (_cells[x, y] != null)
        {
            _cells[x, y].GetComponent<Image>().color = rowColor;
        }
    }

    /// <summary>
    /// Every group with a matching layer number is enabled, loses its overlay and adds one
    /// generator layer. Two groups that share a layer number therefore add two layers.
    /// </summary>
    public void UnlockGeneratorLayer(int layer)
    {
        foreach (var row in _generatorLayerRows)
        {
            if (row.GeneratorLayer == layer)
            {
                foreach (var rowIndex in row.Rows)
                {
                    UpdateRowState(rowIndex, true);
                }
                row.BlockOverlay.SetActive(false);
                Singleton<Generator>.Instance.AddLayer();
            }
        }
    }

    private void OnItemPlacedInGenerator(InventoryItem item)
    {
        // These hover handlers are removed again in OnItemRemovedFromGenerator.
        item.OnPointerEntered += ShowItemInfoPanel;
        item.OnPointerExited += CloseItemInfoPanel;

        // A null orientation means the already rotated grid and the current width and height are
        // used as they are.
        var itemLayers = GetAffectedLayers(item.Position, item.Width, item.Height, item.OccupiedGridRotated, null);

        foreach (var layer in itemLayers)
        {
            GridInventoryController.Instance.OnBoosterAdded?.Invoke(item, layer);

            _generatorItems.Add(new GeneratorItem(item, layer));
        }

        RefreshTooltip();
    }

    private void OnItemRemovedFromGenerator(InventoryItem item)
    {
        // Layers are computed from the item's position at removal time. For each layer, only the
        // first matching entry is removed.
        var itemLayers = GetAffectedLayers(item.Position, item.Width, item.Height, item.OccupiedGridRotated, null);

        foreach (var layer in itemLayers)
        {
            GridInventoryController.Instance.OnBoosterRemoved?.Invoke(item, layer);

            for (int i = 0; i < _generatorItems.Count; i++)
            {
                if (_generatorItems[i].GeneratorLayer == layer && _generatorItems[i].InventoryItem == item)
                {
                    _generatorItems.RemoveAt(i);
                    break; 
                }
            }
        }

        RefreshTooltip();

        item.OnPointerEntered -= ShowItemInfoPanel;
        item.OnPointerExited -= CloseItemInfoPanel;
    }

    private void RefreshTooltip()
    {
        _tooltipPanel.RefreshTooltip(_generatorItems);
    }

    private void OnPositionChanged(InventoryItem item, Vector2Int previousPosition, Orientation previousOrientation)
    {
        // Width and height now reflect the new orientation, so the old footprint is rebuilt from
        // the unrotated shape and grid, turned to previousOrientation.
        var previousLayers = GetAffectedLayers(previousPosition, item.InventoryShape.Width, item.InventoryShape.Height, item.OccupiedGrid, previousOrientation);
        var currentLayers = GetAffectedLayers(item.Position, item.Width, item.Height, item.OccupiedGridRotated, null);

        // All old layers are removed and all new ones added, even when a layer appears in both
        // sets. An unchanged layer therefore gets a removed event followed by an added event.
        foreach (var layer in previousLayers)
        {
            GridInventoryController.Instance.OnBoosterRemoved?.Invoke(item, layer);

            for (int i = 0; i < _generatorItems.Count; i++)
            {
                if (_generatorItems[i].GeneratorLayer == layer && _generatorItems[i].InventoryItem == item)
                {
                    _generatorItems.RemoveAt(i);
                    break;
                }
            }
        }

        foreach (var layer in currentLayers)
        {
            GridInventoryController.Instance.OnBoosterAdded?.Invoke(item, layer);
            _generatorItems.Add(new GeneratorItem(item, layer));
        }

        RefreshTooltip();
    }


    /// <summary>
    /// The occupancy grid is read row by row at y * width + x. With width 2, cell (1,1) is index 3.
    /// Each occupied cell maps to absolute row position.y + y, and the first row group containing
    /// that row wins. Rows outside every group add nothing. With an orientation, width and height
    /// are the unturned shape's, and a quarter turn swaps them.
    /// </summary>
    public HashSet<int> GetAffectedLayers(Vector2Int position, int width, int height, bool[] occupiedGrid, Orientation? orientation)
    {
        bool[] grid = occupiedGrid;
        if(orientation != null)
        { 
            // Rotation uses the unturned dimensions, and the swap afterwards lets the loops below
            // index the rotated grid.
            grid = RotateGrid(occupiedGrid, width, height, (Orientation)orientation); 
            if (orientation == Orientation.Right || orientation == Orientation.Left)
                (width, height) = (height, width);
        }

        HashSet<int> affectedLayers = new HashSet<int>();

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // The set adds each layer at most once, so an item spanning three rows of one
                // layer yields a single entry.
                if (grid[y * width + x])
                {
                    int absoluteRow = position.y + y; 

                    foreach (var generatorRow in _generatorLayerRows)
                    {
                        if (generatorRow.Rows.Contains(absoluteRow))
                        {
                            affectedLayers.Add(generatorRow.GeneratorLayer);
                            break;
                        }
                    }
                }
            }
        }

        return affectedLayers;
    }

    /// <summary>
    /// Down and Left apply the quarter-turn helper two and three times. Each turn swaps the shape,
    /// so the dimension arguments alternate: a 3-wide, 1-tall grid is passed as 3 by 1, then 1 by
    /// 3, then 3 by 1.
    /// </summary>
    private bool[] RotateGrid(bool[] originalGrid, int width, int height, Orientation orientation)
    {
        bool[] rotatedGrid = originalGrid;

        switch (orientation)
        {
            case Orientation.Right:
                rotatedGrid = ItemData.RotateGrid90Degrees(originalGrid, width, height);
                break;

            case Orientation.Down:
                rotatedGrid = ItemData.RotateGrid90Degrees(ItemData.RotateGrid90Degrees(originalGrid, width, height), height, width);
                break;

            case Orientation.Left:
                rotatedGrid = ItemData.RotateGrid90Degrees(ItemData.RotateGrid90Degrees(ItemData.RotateGrid90Degrees(originalGrid, width, height), height, width), width, height);
                break;

            case Orientation.Up:
            default:
                break;
        }

        return rotatedGrid;
    }

    /// <summary>
    /// Only active cells get their row tint back; disabled cells keep whatever colour they have.
    /// </summary>
    public override void ClearHighlights()
    {
        for (int x = 0; x < _cells.GetLength(0); x++)
        {
            for (int y = 0; y < _cells.GetLength(1); y++)
            {
                if (_cells[x, y] != null && _cellStates[x, y])
                {
                    var rowColor = GetRowColor(y);
                    _cells[x, y].GetComponent<Image>().color = rowColor;
                }
            }
        }
    }

    Color GetRowColor(int row)
    {
        foreach (var generatorRow in _generatorLayerRows)
        {
            if (generatorRow.Rows.Contains(row))
            {
                return generatorRow.RowColor;
            }
        }

        // Rows outside every group fall back to white.
        return Color.white;
    }

    void CloseItemInfoPanel()
    {
        _itemTooltip.ClosePanel();
    }

    void ShowItemInfoPanel(InventoryItem item)
    {
        _itemTooltip.ShowInfoPanel(item, item.transform.position);
    }


}
