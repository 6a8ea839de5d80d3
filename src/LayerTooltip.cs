/*
 * Serializable pairing of a layer number with its tooltip text field.
 */
using TMPro;

[System.Serializable]
public struct LayerTooltip
{
    public int Layer;
    public TextMeshProUGUI TooltipTextField;
}
