/*
 * Serializable record linking a generator layer to its color, overlay and rows.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct GeneratorLayerRow
{
    public int GeneratorLayer;
    public Color RowColor;
    public GameObject BlockOverlay;
    public List<int> Rows;
}
