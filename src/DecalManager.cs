/*
 * Pools Decal instances copied from baseDecal using Unity's ObjectPool. New and released decals
 * are parked under the manager at a far-off position, and spawned ones are activated, leaving
 * Initialize to the caller.
 */
using UnityEngine;
using UnityEngine.Pool;

public class DecalManager : MonoBehaviour
{
    public static DecalManager Instance;

    [SerializeField] private Decal baseDecal;

    private ObjectPool<Decal> decalsPool;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Starts with room for 10 idle decals; once 100 are waiting, further released ones are
        // destroyed instead of kept.
        decalsPool = new ObjectPool<Decal>(CreatePooledItem,
            OnTakeFromPool,
            OnReturnedToPool,
            decal => Destroy(decal.gameObject),
            defaultCapacity: 10,
            maxSize: 100);
    }

    private Decal CreatePooledItem()
    {
        return Instantiate(baseDecal, new Vector3(1000f, 1000f, 1000f), Quaternion.identity, this.transform);
    }

    private void OnTakeFromPool(Decal decal)
    {
    }

    private void OnReturnedToPool(Decal decal)
    {
        decal.Reset();
        decal.transform.SetParent(this.transform);
        decal.transform.position = new Vector3(1000f, 1000f, 1000f);
    }

    public Decal SpawnDecal()
    {
        var decal = decalsPool.Get();
        decal.gameObject.SetActive(true);
        return decal;
    }

    public void ReleaseDecal(Decal decal)
    {
        decalsPool.Release(decal);
        decal.gameObject.SetActive(false);
    }
}
