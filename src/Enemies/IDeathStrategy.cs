/*
 * Strategy run when an Enemy dies, tagged with its DeathStrategyType flag.
 */
namespace Enemies
{
    public interface IDeathStrategy
    {
        DeathStrategyType Type { get; }
        void PerformOnDeathBehaviour(Enemy deadEnemy);
    }
}
