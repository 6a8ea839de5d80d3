/*
 * Effect applied to an Enemy, with removal, elapsed-time updates and clearing.
 */
using Enemies;

public interface IEffect
{
    bool IsInstantEffect { get; set; }
    void ApplyEffect(Enemy enemy);
    void RemoveEffect(Enemy enemy);
    void UpdateTime(Enemy enemy, float deltaTime);
    void Clear(Enemy enemy);
}
