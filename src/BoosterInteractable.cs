/*
 * A pickup that, on Get, adds a randomly rolled booster item to the inventory grid, takes itself
 * out of the arena registry and plays the BubbleBombastic animation. Drop and Use do nothing.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BoosterInteractable : IInteractable
{
    [SerializeField] bool hasParticle;
    [SerializeField] ParticleType particleType;
    [SerializeField] private AnimationEventHandler animationEventHandler;
    public override void Drop()
    {

    }


    public override void Get()
    {
        // Destroy is handed to the animation handler before Play is called.
        animationEventHandler.Init(Destroy);
        ItemData newItemData = BoosterRandomizer.Instance.GetRandomBoosterItemData();

        GridInventoryController.Instance.InventoryGrid.AddItemToInventory(newItemData);
        Map.ArenaManager.UnRegisterIInteractable(this);

        animationEventHandler.Play("BubbleBombastic");
        Debug.Log("booster added");
    }

    public override void Use()
    {

    }
}
