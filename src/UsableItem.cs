/*
 * A droppable item that acts when it lands. Get marks it held, disarms it and spawns a decal that
 * follows it. Drop releases the decal, arms the item, clears the held flag and gives the body a
 * downward impulse. The first ground contact after arming spawns optional particles, plays a
 * sound, runs Use, unregisters the item from the arena and destroys it. Subclasses call
 * GetHitEnemies from Use.
 */
using Enemies;
using UnityEngine;

public class UsableItem : IInteractable
{
    [SerializeField] private LayerMask groundMask;
    [SerializeField] private LayerMask enemyMask;
    [SerializeField] private DecalData decalData;
    [SerializeField] float forceModifier = 10f;
    [SerializeField] protected bool hasParticle;
    [SerializeField] ParticleType particleType;

    Decal currentDecal;
    private float magicSizeCorrector = .7f;

    private bool readyToDestroy;

    private void OnCollisionEnter(Collision collision)
    {
        // Contacts before a Drop are ignored, so touching ground while floating or held does
        // nothing.
        if (!readyToDestroy)
            return;

        // This is a layer mask test: an object on layer 8 matches when bit 256 is set in
        // groundMask.
        if((groundMask.value & (1 << collision.collider.gameObject.layer)) != 0)
        {
            if (hasParticle)
                ParticlesManager.Instance.Spawn(particleType, collision.contacts[0].point, true);

            AudioManager.Instance.PlaySFX(SFXType.itemDropedCollision, collision.contacts[0].point, true);
            Use();
            Map.ArenaManager.UnRegisterIInteractable(this);
            Destroy(gameObject);
        }
    }

    public override void Drop()
    {
        DecalManager.Instance.ReleaseDecal(currentDecal);
        currentDecal = null;

        readyToDestroy = true;

        DropEffect();
        isHeld = false;
    }

    public override void Get()
    {
        isHeld = true;
        // Grabbing the item again before it lands disarms it.
        readyToDestroy = false;

        currentDecal = DecalManager.Instance.SpawnDecal();
        currentDecal.Initialize(transform, decalData, true, true);
    }

    public override void Use()
    {
        
    }

    private void DropEffect()
    {
        if (Rigidbody != null)
        {
            Rigidbody.AddForce(Vector3.down * forceModifier, ForceMode.Impulse);
        }
        
    }

    protected Collider[] GetHitEnemies()
    {
        // The area is the decal footprint scaled by 0.7, and one unit tall. A 4 by 2 decal gives a
        // box of 2.8 by 1 by 1.4.
        Vector3 boxSize = new Vector3(decalData.Width * magicSizeCorrector, 1, decalData.Height * magicSizeCorrector);

        BoxCollider decalCollider = null;
        Vector3 rayOrigin = transform.position;

        // Cast straight down from the item. Without ground below, no box is made and null is
        // returned.
        if (Physics.Raycast(rayOrigin, Vector3.down, out RaycastHit hit, Mathf.Infinity, groundMask))
        {
            decalCollider = new GameObject("DecalCollider").AddComponent<BoxCollider>();

            decalCollider.transform.position = hit.point;
            decalCollider.transform.rotation = Quaternion.identity;
            decalCollider.isTrigger = true;
            decalCollider.size = boxSize;
        }

        if(decalCollider != null)
        {
            // OverlapBox takes half extents, and trigger colliders on enemyMask layers are
            // included.
            Collider[] hitEnemies = Physics.OverlapBox(decalCollider.transform.position + decalCollider.center,
                decalCollider.size * 0.5f, decalCollider.transform.rotation, enemyMask, QueryTriggerInteraction.Collide);

            foreach (Collider hitObject in hitEnemies)
            {
                Debug.Log("enemy: " + hitObject.name, hitObject.transform);
            }

            GameObject.Destroy(decalCollider.gameObject);

            return hitEnemies;
        }

        return null;
    }

}
