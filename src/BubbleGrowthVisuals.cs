/*
 * Eases a displayed progress value toward the value read from a getter at a fixed rate per second,
 * and scales the bubble between startScale and endScale by it. Nothing runs until Init supplies
 * the getter.
 */
using System;
using UnityEngine;

public class BubbleGrowthVisuals : MonoBehaviour
{
    [SerializeField] private Transform bubbleTransform;
    [SerializeField] private Transform startPosition;
    [SerializeField] private Transform endPosition;
    [SerializeField] private Vector3 startScale;
    [SerializeField] private Vector3 endScale;

    [Space]
    [SerializeField] private float visualProgressGrowSpeed;
    private float visualProgress;

    private Func<float> currentProgressGetter;
    
    private bool isRunning;

    public void Init(Func<float> currentProgressGetter)
    {
        this.currentProgressGetter = currentProgressGetter;
        isRunning = true;
    }

    public void ResetToZero()
    {
        visualProgress = 0f;
        SetVisuals();
    }

    private void Update()
    {
        if (!isRunning)
        {
            return;
        }

        float diff = currentProgressGetter.Invoke() - visualProgress;
        // Moves toward the target at visualProgressGrowSpeed per second, then clamps so it never
        // passes it: target 0.5, visual 0.45, speed 0.2 and a 0.5 s frame give 0.55, clamped back
        // to 0.5.
        visualProgress += (diff > 0 ? 1 : -1) * visualProgressGrowSpeed * Time.deltaTime;
        if (diff > 0f)
        {
            visualProgress = Mathf.Clamp(visualProgress, 0, currentProgressGetter.Invoke());
        }
        else
        {
            visualProgress = Mathf.Clamp(visualProgress, currentProgressGetter.Invoke(), 1f);
        }
        SetVisuals();
    }

    private void SetVisuals()
    {
        bubbleTransform.localScale = Vector3.Lerp(startScale, endScale, visualProgress);
    }
}
