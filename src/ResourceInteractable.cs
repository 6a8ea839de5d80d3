/*
 * A pickup that, on Get, adds resourceValue (10 unless set) to the game resource and takes itself
 * out of the arena registry. It then resets the cursor and plays the BubbleBombastic animation
 * after handing Destroy to the handler.
 */
using Game;
using UnityEngine;

public class ResourceInteractable : IInteractable
{
    [SerializeField] private AnimationEventHandler animationEventHandler;
    [SerializeField] private int resourceValue = 10;

    public override void Drop()
    {

    }

    public override void Get()
    {
        animationEventHandler.Init(Destroy);
        GameManager.Instance.Resource.AddValue(resourceValue);
        Map.ArenaManager.UnRegisterIInteractable(this);
        CursorManager.Instance?.ChangeCursor(CursorType.Normal, true);
        animationEventHandler.Play("BubbleBombastic");
        Debug.Log("resources added");
    }

    public override void Use()
    {

    }
}
