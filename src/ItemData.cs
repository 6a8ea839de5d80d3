/*
 * Describes an item through serialized fields, plus a per-instance orientation and booster tier
 * and value. Width, Height and the occupancy mask follow the orientation: Right and Left swap the
 * shape's width and height, and OccupiedGridRotated rebuilds the mask by turning the base mask one
 * quarter at a time.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemData : IInventoryItemData
{
    [SerializeField] private string _itemName;
    [SerializeField] private InventoryShape _inventoryShape;
    [SerializeField] private Sprite _sprite;
    [SerializeField] private BoosterType _boosterType;
    [SerializeField] private int _resourcesPerMelt;

    private Orientation _orientation;
    private BoosterTier _boosterTier;
    private float _boosterValue;

    public string ItemName => _itemName;
    public InventoryShape InventoryShape => _inventoryShape;
    public Sprite Sprite => _sprite;
    public BoosterType BoosterType => _boosterType;
    public BoosterTier BoosterTier => _boosterTier;
    public int ResourcesPerMelt => _resourcesPerMelt;
    public Orientation Orientation => _orientation;

    public int Width => IsTurned ? _inventoryShape.Height : _inventoryShape.Width;
    public int Height => IsTurned ? _inventoryShape.Width : _inventoryShape.Height;
    public bool[] OccupiedGrid => _inventoryShape.GridShape;

    public bool[] OccupiedGridRotated
    {
        get
        {
            bool[] grid = _inventoryShape.GridShape;
            int width = _inventoryShape.Width;
            int height = _inventoryShape.Height;

            // The orientation counts in degrees, so a value of 180 gives two turns; swapping width
            // and height after each turn lets the next turn read the grid at its current size.
            for (int i = 0; i < (int)_orientation / 90; i++)
            {
                grid = RotateGrid90Degrees(grid, width, height);
                (width, height) = (height, width);
            }

            return grid;
        }
    }

    private bool IsTurned => _orientation == Orientation.Right || _orientation == Orientation.Left;

    public ItemData()
    {
    }

    public ItemData(IInventoryItemData other)
    {
        _itemName = other.ItemName;
        _inventoryShape = other.InventoryShape;
        _sprite = other.Sprite;
        _boosterType = other.BoosterType;
        _resourcesPerMelt = other.ResourcesPerMelt;
        _orientation = other.Orientation;
        _boosterTier = other.BoosterTier;
        _boosterValue = other.GetBoosterValue();
    }

    public void SetTier(BoosterTier tier)
    {
        _boosterTier = tier;
        // A ranged value is drawn once here, as a float between MinValue and MaxValue, so copies
        // made later keep that same value.
        _boosterValue = tier.HasRange ? UnityEngine.Random.Range(tier.MinValue, tier.MaxValue) : tier.ExactValue;
    }

    public float GetBoosterValue() => _boosterValue;

    public void Rotate()
    {
        // Adds 90 degrees and wraps, so 270 becomes 0.
        _orientation = (Orientation)(((int)_orientation + 90) % 360);
    }

    public static bool[] RotateGrid90Degrees(bool[] grid, int width, int height)
    {
        // A quarter turn clockwise: the new grid is height wide and width tall.
        bool[] rotated = new bool[grid.Length];
        for (int y = 0; y < width; y++)
        {
            for (int x = 0; x < height; x++)
            {
                // For a grid 2 wide and 3 tall, new cell (0, 0) takes old index 4, the old
                // bottom-left cell, which a clockwise turn brings to the top-left.
                rotated[y * height + x] = grid[(height - 1 - x) * width + y];
            }
        }

        return rotated;
    }
}
