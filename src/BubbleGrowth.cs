/*
 * Forwards enemy hits and progress boosts to the progress component and, in Init, makes the
 * visuals follow that progress.
 */
using System;
using UnityEngine;

public class BubbleGrowth : MonoBehaviour
{
    [SerializeField] private BubbleGrowthProgress growthProgress;
    [SerializeField] private BubbleGrowthVisuals growthVisuals;
    
    public float Progress => growthProgress.CurrentProgress;

    public Action OnBubbleGrowedEvent;
    
    public void OnHitFromEnemy()
    {
        growthProgress.OnEnemyHit();
    }

    public void OnIncreaseProgress(float increaseVal)
    {
        growthProgress.OnIncreaseProgress(increaseVal);
    }

    public void Init()
    {
        growthVisuals.Init(() => growthProgress.CurrentProgress);
        
        OnBubbleGrowedEvent += growthVisuals.ResetToZero;
        // Hands over the delegate as it is at this moment, so handlers added to
        // OnBubbleGrowedEvent later are not called.
        growthProgress.SubscribeToBubbleGrowedEvent(OnBubbleGrowedEvent);
    }
}
