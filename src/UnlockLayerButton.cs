/*
 * Button that unlocks one generator layer for a fixed resource cost. It stays disabled and covered
 * by a blocking image while resources are below the cost, updating whenever the resource value
 * changes.
 */
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UnlockLayerButton : MonoBehaviour
{
    [SerializeField] private Button btn;
    [SerializeField] private GeneratorItemGrid generatorGrid;
    [SerializeField] private Image blockingImage;
    [SerializeField] private TextMeshProUGUI costText;
    [SerializeField] private int layerIndex;
    [SerializeField] private int costForLayer;

    private void Reset()
    {
        // Fills in the Button reference when the component is added or reset in the editor.
        TryGetComponent(out btn);
    }

    private void Awake()
    {
        btn.onClick.AddListener(UnlockLayer);
    }

    private void Start()
    {
        // Subscribing in Start lets GameManager finish its own setup first; the immediate call
        // sets the initial blocked state.
        GameManager.Instance.Resource.OnValueChanged += UpdateButtonBlocker;
        costText.text = "Unlock Layer" + $"\nCost: {costForLayer}";
        UpdateButtonBlocker(GameManager.Instance.Resource.ValueCount);
    }

    private void OnDestroy()
    {
        GameManager.Instance.Resource.OnValueChanged -= UpdateButtonBlocker;
        btn.onClick.RemoveListener(UnlockLayer);
    }

    private void UnlockLayer()
    {
        generatorGrid.UnlockGeneratorLayer(layerIndex);
        // The button hides itself after one unlock, and the cost is then removed from resources.
        gameObject.SetActive(false);
        GameManager.Instance.Resource.RemoveValue(costForLayer);
    }

    private void UpdateButtonBlocker(int currentResource)
    {
        // At a cost of 100, a resource of 99 blocks the button and 100 enables it.
        var hasResource = (currentResource >= costForLayer);
        btn.interactable = hasResource;
        blockingImage.enabled = !hasResource;
    }
}
