/*
 * Shock wave effect whose collision checker grows along x and z for a fixed time after Init,
 * playing a sound as it starts. Release restores the checker's starting scale and clears the
 * scaling state, so a reused instance expands from the same size again.
 */
using UnityEngine;

public class ShockWave : Particle
{
    [SerializeField] private ShockWaveCollisionChecker checker;
    [SerializeField] private float checkerScaleDuration;
    [SerializeField] private float checkerScaleSpeed;
    
    private Vector3 initialScale;
    private float elapsedTime;
    private bool isScaling;

    private void Awake()
    {
        // The scale is captured once, before any growth, so Release can reset to it.
        initialScale = checker.transform.localScale;
    }

    public override void Init(bool autoDestroy)
    {
        base.Init(autoDestroy);

        isScaling = true;

        AudioManager.Instance.PlaySFX(SFXType.bubbleShockWave, transform.position, true);
    }

    public override void Release()
    {
        base.Release();

        checker.transform.localScale = initialScale;

        elapsedTime = 0f;
        isScaling = false;
    }

    protected override void Update()
    {
        base.Update();

        // Release stops the scaling, so a wave released early keeps its reset scale and timer.
        ScaleCollisionChecker();
    }

    private void ScaleCollisionChecker()
    {
        if (isScaling)
        {
            // With checkerScaleSpeed 2 and checkerScaleDuration 1.5, the checker widens by about 3
            // units on x and z; y stays unchanged.
            var scaleAmount = checkerScaleSpeed * Time.deltaTime;
            Vector3 newLocalScale = checker.transform.localScale;
            newLocalScale.x += scaleAmount;
            newLocalScale.z += scaleAmount;
            checker.transform.localScale = newLocalScale;

            elapsedTime += Time.deltaTime;
            // Growth ends after the frame in which the elapsed time reaches the duration, so it
            // can overshoot by up to one frame's delta.
            if (elapsedTime >= checkerScaleDuration)
            {
                isScaling = false;
            }
        }
    }
}
