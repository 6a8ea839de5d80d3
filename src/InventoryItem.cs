/*
 * A UI item in the inventory: it wraps its own copy of the item data, shows that data's sprite
 * turned to the current orientation, and forwards pointer enter and exit to its subscribers.
 * Initialize must run before use, as every data property reads the copy it makes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image _image;

    private ItemData _itemData;

    public Action<InventoryItem> OnPointerEntered;
    public Action OnPointerExited;

    public Vector2Int Position { get; set; }

    public string ItemName => _itemData.ItemName;
    public int Width => _itemData.Width;
    public int Height => _itemData.Height;
    public InventoryShape InventoryShape => _itemData.InventoryShape;
    public bool[] OccupiedGrid => _itemData.OccupiedGrid;
    public bool[] OccupiedGridRotated => _itemData.OccupiedGridRotated;
    public Orientation Orientation => _itemData.Orientation;
    public BoosterType BoosterType => _itemData.BoosterType;
    public int ResourcesPerMelt => _itemData.ResourcesPerMelt;

    public void Initialize(IInventoryItemData data)
    {
        // The copy keeps its own orientation, so turning this item leaves the data it was made
        // from unchanged.
        _itemData = new ItemData(data);
        UpdateImage();
    }

    public float GetBoosterValue() => _itemData.GetBoosterValue();

    // The grid cells the item takes with its top-left cell at (x, y), as it is turned now.
    public IEnumerable<Vector2Int> Cells(int x, int y)
    {
        bool[] occupied = OccupiedGridRotated;
        int width = Width;

        for (int iy = 0; iy < Height; iy++)
        {
            for (int ix = 0; ix < width; ix++)
            {
                // The mask is row-major: with width 3, the flag for (ix 1, iy 2) is at index 7.
                if (occupied[iy * width + ix])
                    yield return new Vector2Int(x + ix, y + iy);
            }
        }
    }

    public void Rotate()
    {
        _itemData.Rotate();
        UpdateImage();
    }

    public void SetRaycastTarget(bool value)
    {
        _image.raycastTarget = value;
    }

    private void UpdateImage()
    {
        _image.sprite = _itemData.Sprite;
        // The cast gives the orientation in degrees, and the minus sign turns the image clockwise.
        _image.transform.eulerAngles = new Vector3(0f, 0f, -(int)Orientation);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnPointerEntered?.Invoke(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnPointerExited?.Invoke();
    }
}
