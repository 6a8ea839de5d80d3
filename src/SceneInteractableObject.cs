/*
 * An interactable whose Get, Drop and Use each just log an error naming the call.
 */
using UnityEngine;

public class SceneInteractableObject : IInteractable
{
    public override void Drop()
    {
        Debug.LogError("drop");
    }

    public override void Get()
    {
        Debug.LogError("get");
    }

    public override void Use()
    {
        Debug.LogError("use");
    }
}
