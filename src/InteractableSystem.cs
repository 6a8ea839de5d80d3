/*
 * Drags interactables with the mouse. While the left button is down and nothing is held,
 * LateUpdate raycasts under the cursor and grabs the interactable hit by calling its Get. On
 * release it calls Drop, restores gravity and clears the reference. Meanwhile FixedUpdate moves
 * the held body toward the ground point under the cursor, at height yOffset, and turns it to face
 * that point.
 */
using UnityEngine;

public class InteractableSystem : MonoBehaviour
{
    [SerializeField] private LayerMask interactableObjectLayer;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private float yOffset;

    private IInteractable currentInteractableRef;
    private Vector3 previousMousPosition;

    void LateUpdate()
    {
        if(Input.GetKey(KeyCode.Mouse0))
        {
            // Holding the button over empty space keeps raycasting every frame until something is
            // hit.
            if(currentInteractableRef == null)
            {
                TryGetInteractable();
                return;
            }
        }
        else
        {
            // Runs every frame the button is up. Without a held object it does nothing.
            TryDropInteractable();
        }
    }

    private void FixedUpdate()
    {
        HandleInteractablePosition();
        // Recorded after moving, so the next step measures the cursor's pixel travel since this
        // one.
        previousMousPosition = Input.mousePosition;
    }

    private void HandleInteractablePosition()
    {
        if (currentInteractableRef == null)
        {
            return;
        }

        if (currentInteractableRef.Rigidbody == null)
        {
            return;
        }

        Vector3 worldPosition = GetWorldPosition();
        // Gravity stays off while the object is held and is turned back on in TryDropInteractable.
        currentInteractableRef.Rigidbody.useGravity = false;

        Vector3 mouseMovement = Input.mousePosition - previousMousPosition;
        Vector3 direction = (worldPosition - currentInteractableRef.Rigidbody.position).normalized;
        // The step length is the cursor's pixel travel when that exceeds 0.5, and 1 unit
        // otherwise. A 30-pixel move lets the item advance up to 30 units this step, while a still
        // cursor allows 1 unit.
        Vector3 forceVector = mouseMovement.magnitude > 0.5f ? direction * mouseMovement.magnitude * 1f : direction * 1f;

        Quaternion targetRotation = Quaternion.LookRotation(direction);
        currentInteractableRef.Rigidbody.rotation = Quaternion.Slerp(currentInteractableRef.Rigidbody.rotation, targetRotation, Time.fixedDeltaTime *2f);
        // Only the x and z of the cursor point are followed; the height is fixed at yOffset.
        Vector3 targetPosition = new Vector3(worldPosition.x, yOffset, worldPosition.z);

        Vector3 newInteractablePosition = Vector3.MoveTowards(currentInteractableRef.transform.position, targetPosition, forceVector.magnitude);

        currentInteractableRef.Rigidbody.MovePosition(newInteractablePosition);
    }

    private Vector3 GetWorldPosition()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, groundLayer))
        {
            return hit.point;
        }

        // With no ground under the cursor, the target becomes the world origin.
        return Vector3.zero;
    }

    private bool TryDropInteractable()
    {
        if (currentInteractableRef != null)
        {
            CursorManager.Instance?.ChangeCursor(CursorType.Normal, false);
            currentInteractableRef.Drop();

            if (currentInteractableRef.Rigidbody != null)
            {
                currentInteractableRef.Rigidbody.useGravity = true;
            }

            ClearCurrentInteractable();

            return true;
        }

        return false;
    }

    private void TryGetInteractable()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, interactableObjectLayer.value))
        {
            if (!hit.collider.TryGetComponent(out IInteractable interactableObject))
            {
                return;
            }

            if (interactableObject != currentInteractableRef)
            {
                CursorManager.Instance?.ChangeCursor(CursorType.HoldingItem, false);

                currentInteractableRef = interactableObject;
                interactableObject.Get();

                AudioManager.Instance.PlaySFX(SFXType.itemPickedUp, interactableObject.transform.position, true);
            }
        }
    }

    private void ClearCurrentInteractable()
    {
        currentInteractableRef = null;
    }
}
