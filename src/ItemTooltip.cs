/*
 * Shows a panel with an item's name and booster value, animated in with DOTween, and hides it with
 * a shrink.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class ItemTooltip : MonoBehaviour
{
    [SerializeField] protected RectTransform rectTransform;
    [SerializeField] protected GameObject infoPanel;
    [SerializeField] protected TextMeshProUGUI nameText;
    [SerializeField] protected TextMeshProUGUI descriptionText;
    public void ShowInfoPanel(InventoryItem item, Vector3 itemPosition)
    {
        if (item != null)
        {
            // The tweens still running, such as a close that would hide the panel, are killed, and
            // starting from zero scale makes every show replay the pop-in.
            DOTween.Kill(rectTransform);
            rectTransform.localScale = Vector3.zero;
            // The panel starts 50 units below the given position and rises to 25 above it over 0.3
            // seconds while scaling up.
            Vector3 startPosition = new Vector3(itemPosition.x, itemPosition.y - 50, itemPosition.z);
            Vector3 endPosition = new Vector3(itemPosition.x, itemPosition.y + 25, itemPosition.z);
            rectTransform.position = startPosition;
            nameText.text = item.ItemName;
            // F2 shows the booster value with two decimals, for example 1.50.
            descriptionText.text = $"{item.BoosterType.ToString()}: {item.GetBoosterValue():F2}";
            infoPanel.SetActive(true);
            rectTransform.DOMove(endPosition, 0.3f).SetEase(Ease.OutQuad);
            rectTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            // A null item hides the panel at once, without the shrink.
            infoPanel.SetActive(false);
        }
    }
    public void ClosePanel()
    {
        // The panel is deactivated only when the 0.2-second shrink completes, so it stays active
        // while it shrinks.
        rectTransform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(() => { infoPanel.SetActive(false); });
    }
}
