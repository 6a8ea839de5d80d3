/// <summary>
/// Particle effect kinds, from a test entry to the bubble effects.
/// </summary>
public enum ParticleType
{
    Test,
    ParticleDeath,
    ShockWave,
    BubbleBombastic,
    BubbleParalization
}
