/*
 * Shows turret layers by moving the bubble to a layer's anchor and enabling that layer's objects.
 * Init must run first so the anchors are sorted by ascending y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class TurretsVisualController
{
    [SerializeField] private List<Transform> bubblePositions = new List<Transform>();
    [SerializeField] private Transform bubbleTransform;
    [SerializeField] private List<LayerData> layerDatas = new List<LayerData>();

    public void Init()
    {
       
        bubblePositions = bubblePositions.OrderBy(x => x.position.y).ToList();
    }
    
    public void OnLayerAdded(int layerNumber)
    {
        // Takes a one-based layer count, like NewTurretsController's layer-added event: 2 selects
        // index 1, the second-lowest anchor, and 0 would be out of range.
        bubbleTransform.position = bubblePositions[layerNumber-1].position;
        foreach (var turretObject in layerDatas[layerNumber-1].objectsToEnable)
        {
            turretObject.SetActive(true);
        }
    }

    [Serializable]
    public struct LayerData
    {
       public List<GameObject> objectsToEnable;
    }
}
