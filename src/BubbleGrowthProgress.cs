/*
 * Tracks bubble growth as a 0–1 value that fills over timeToGrow seconds and pauses for
 * regrowAfterHitCooldown after each enemy hit. On reaching 1 it resets to zero, notifies a single
 * subscriber, and waits regrowAfterFullGrow seconds before growing again.
 */
using System;
using UnityEngine;

public class BubbleGrowthProgress : MonoBehaviour
{
    [SerializeField] private float timeToGrow;
    [SerializeField] private float regrowAfterHitCooldown;
    [SerializeField] private float regrowAfterFullGrow;
    [Space]
    [SerializeField] private float progressLossOnHit;

    [Space]
    private float currentProgress;
    public float CurrentProgress => currentProgress;

    private bool isGrowing = true;
    private float currentRegrowCooldown = -1f;

    private event Action OnBubbleGrowedEvent;

    public void SubscribeToBubbleGrowedEvent(Action onBubbleGrowed)
    {
        // Assignment replaces any handler set earlier, so only the most recent delegate is
        // invoked.
        OnBubbleGrowedEvent = onBubbleGrowed;
    }
    
    public void OnIncreaseProgress(float progressToAdd)
    {
        currentProgress = Mathf.Clamp01(currentProgress + progressToAdd);
    }

    public void OnEnemyHit()
    {
        currentProgress = Mathf.Clamp01(currentProgress - progressLossOnHit);

        isGrowing = false;
        currentRegrowCooldown = regrowAfterHitCooldown;
    }

    private void Update()
    {
        if (isGrowing)
        {
            // Example: with timeToGrow 10 and a 0.02 s frame, progress rises 0.002 per frame and
            // reaches 1 after about 500 frames.
            currentProgress += Time.deltaTime / timeToGrow;

            if (currentProgress >= 1f)
            {
                OnBubbleGrowed();
            }
        }
        else
        {
            currentRegrowCooldown -= Time.deltaTime;

            if (currentRegrowCooldown <= 0f)
            {
                isGrowing = true;
            }
        }
    }

    private void OnBubbleGrowed()
    {
        currentProgress = 0f;

        OnBubbleGrowedEvent?.Invoke();

        isGrowing = false;
        currentRegrowCooldown = regrowAfterFullGrow;
    }
}
