/*
 * A skill behaviour that spawns a shock-wave particle effect at the generator's position.
 */
using UnityEngine;

namespace Game
{
    public class ShockWaveBehaviour : SkillBehaviour
    {
        [SerializeField] private Transform generatorTransform;

        public void UseSkill()
        {
            ParticlesManager.Instance.Spawn(ParticleType.ShockWave, generatorTransform.position, true);

        }
    }
}
