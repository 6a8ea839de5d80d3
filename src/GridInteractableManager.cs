/*
 * Reports pointer enter and exit on this element to the inventory controller, as focusing or
 * unfocusing the assigned grid. The controller is looked up once, in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GridInteractableManager : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private ItemGrid _grid;
    private GridInventoryController _controller;

    void Start()
    {
        _controller = GridInventoryController.Instance;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _controller.FocusGrid(_grid);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _controller.UnfocusGrid(_grid);
    }
}
