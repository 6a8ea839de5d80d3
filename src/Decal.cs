/*
 * Wraps a URP DecalProjector that is configured from DecalData and parented to a target at zero
 * local offset, with optional per-frame locking of the projection straight down.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Decal : MonoBehaviour
{
    [SerializeField] private DecalProjector projector;

    private bool lockRotation;

    private void LateUpdate()
    {
        if (!enabled)
        {
            return;
        }

        // Runs in LateUpdate so the world rotation is set after parent movement each frame, which
        // keeps the projection pointing down whatever the parent's rotation.
        if (lockRotation)
        {
            transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.up);
        }
    }

    public void Enable()
    {
        projector.enabled = true;
    }

    public void Disable()
    {
        projector.enabled = false;
    }

    public void Initialize(Transform parent, DecalData data, bool enableOnInit, bool lockRotation)
    {
        this.lockRotation = lockRotation;

        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;

        projector.material = data.Material;
        projector.size = new Vector3(data.Width, data.Height, data.Depth);

        if (enableOnInit)
            Enable();
        else
            Disable();
    }

    public void Reset()
    {
        lockRotation = false;

        projector.material = null;
        projector.size = Vector3.one;

        Disable();
    }
}
