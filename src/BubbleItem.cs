/*
 * A usable item that stuns each enemy in its landing area for stunEffectDuration. Picking it up
 * stops its axis movement before the base pickup logic runs, then plays the BubbleBombastic
 * animation.
 */
using Enemies;
using Game;
using UnityEngine;

public class BubbleItem : UsableItem
{
    [SerializeField] float stunEffectDuration;
    [SerializeField] private AnimationEventHandler animationEventHandler;
    [SerializeField] AxisMovement axisMovement;

    public override void Use()
    {
        base.Use();

        var colliders = GetHitEnemies();
        // Null means no ground was found below the item.
        if (colliders == null)
            return;

        foreach(var collider in colliders)
        {
            if(collider.TryGetComponent(out Enemy enemy))
            {
                enemy.ApplyEffect(new StunEffect(0, stunEffectDuration, false));
            }
        }
    }

    public override void Get()
    {
        axisMovement.Stop();
        base.Get();
        animationEventHandler.Play("BubbleBombastic");
    }
}
