/*
 * Base pooled effect that, once initialized with auto-destroy on, counts frame time and hands
 * itself back to ParticlesManager when autoDestroyTime has passed; Release clears the timer and
 * stops the countdown.
 */
using UnityEngine;
 
public class Particle : MonoBehaviour
{
    [SerializeField] private ParticleType particleType;
    [SerializeField] protected ParticleSystem particleSystem;
    [SerializeField] private float autoDestroyTime;

    private bool autoDestroy;
    private float currentTime;
    protected bool active;

    public ParticleType ParticleType { get => particleType; }

    
    public virtual void Init(bool autoDestroy)
    {
        // Restart the countdown so a pooled instance reused after release begins from zero.
        currentTime = 0;
        this.autoDestroy = autoDestroy;
        active = true;
    }

    public virtual void Release()
    {
        currentTime = 0;
        active = false;
    }

    protected virtual void Update()
    {
        if (!active) return;
        if (!autoDestroy) return;

        // With autoDestroyTime 2 at 60 fps, about 120 frames accumulate before the manager is
        // asked to release this particle.
        if (currentTime < autoDestroyTime)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            ParticlesManager.Instance.Release(this);
        }
    }
}
