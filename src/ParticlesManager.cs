/*
 * Keeps one object pool per particle type, built in Awake from a list of prefabs, and hands
 * particles out and takes them back through Spawn and Release. A pooled particle stays inactive
 * under this object until Spawn places, activates and initializes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Pool;

public class ParticlesManager : MonoBehaviour
{
    public static ParticlesManager Instance { get; private set; }

    [SerializeField] private List<Particle> particlePrefabs;

    private Dictionary<ParticleType, ObjectPool<Particle>> pools = new Dictionary<ParticleType, ObjectPool<Particle>>();

    private void Awake()
    {
        Instance = this;

        foreach (Particle prefab in particlePrefabs)
        {
            // A later prefab with the same type replaces the earlier pool.
            pools[prefab.ParticleType] = new ObjectPool<Particle>(createFunc: () => CreateParticle(prefab));
        }
    }

    private Particle CreateParticle(Particle prefab)
    {
        Particle particle = Instantiate(prefab, transform);
        particle.gameObject.SetActive(false);
        return particle;
    }

    public Particle Spawn(ParticleType type, Vector3 position, bool autoDestroy = true)
    {
        Particle particle = pools[type].Get();
        particle.transform.position = position;
        particle.gameObject.SetActive(true);
        particle.Init(autoDestroy);
        return particle;
    }

    public void Release(Particle particle)
    {
        particle.Release();
        particle.gameObject.SetActive(false);
        pools[particle.ParticleType].Release(particle);
    }
}
