/*
 * Base for world objects the player can grab, with Get, Drop and Use left to subclasses. When
 * autoDestroy is set, Update counts lifetime only while the object is not held and fades it with a
 * quickening blink near the end. Once timeToDestroy is reached, the object is unregistered from
 * the arena and destroyed.
 */
using UnityEngine;

public abstract class IInteractable : MonoBehaviour
{
    public Collider Collider;
    public Rigidbody Rigidbody;
    public MeshRenderer MeshRenderer;

    [SerializeField] private bool autoDestroy;
    [SerializeField] private float timeToDestroy;

    private float currentTime = 0;
    private float timeToStartBlinking;
    protected bool isHeld = false;
    
    public abstract void Use();
    public abstract void Drop();
    public abstract void Get();

    private void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("Interactable");

        // Blinking covers the last 3 seconds, or the last 30% when the lifetime is under 3
        // seconds. A 10-second lifetime starts blinking at 7 seconds, a 2-second lifetime at 1.4.
        timeToStartBlinking = timeToDestroy >= 3 ? timeToDestroy - 3f : 0.7f * timeToDestroy;
    }

    private void Update()
    {
        if (!autoDestroy)
            return;

        if (currentTime >= timeToDestroy)
        {
            SetMaterialAlpha(0f);
            Map.ArenaManager.UnRegisterIInteractable(this);

            Destroy(gameObject);
        }

        // Subclasses set isHeld, which pauses the countdown while the player holds the object.
        if (!isHeld)
        {
            currentTime += Time.deltaTime;
        }
        
        if (currentTime > timeToStartBlinking)
        {
            // swobodny zmiana intensyfikacja z czasem
            float blinkFactor = (currentTime - timeToStartBlinking) / (timeToDestroy - timeToStartBlinking);

            // Across the blink window the amplitude shrinks from 1 to 0, while the flash rate
            // climbs from 0 to 20 per second.
            float intensityFactor = Mathf.Lerp(1f, 0f, blinkFactor);
            float blinkSpeed = Mathf.Lerp(0f, 20f, blinkFactor);

            float alpha = intensityFactor * (0.5f + 0.5f * Mathf.Sin(Time.time * blinkSpeed * Mathf.PI * 2f));

            SetMaterialAlpha(alpha);

        }
    }

    private void SetMaterialAlpha(float value)
    {
        if (MeshRenderer == null)
            return;

        Material material = MeshRenderer.material;
        if (material == null)
            return;

        Color color = material.color;
        color.a = value;
        material.color = color;
    }

    protected virtual void Destroy()
    {
        GameObject.Destroy(gameObject);
    }
}
