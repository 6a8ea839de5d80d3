/*
 * Serialized settings for one decal: its material and projector box size, with depth defaulting to
 * 3.
 */
using System;
using UnityEngine;

[Serializable]
public class DecalData
{
    [SerializeField] private Material material;
    [SerializeField] private float width;
    [SerializeField] private float height;
    [SerializeField] private float depth = 3f;

    public Material Material => material;
    public float Width => width;
    public float Height => height;
    public float Depth => depth;
}
