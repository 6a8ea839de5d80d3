/*
 * Stuns an enemy for a set time: applying it saves the enemy's speed, sets it to slowValue, shows
 * the bubble animation and stops movement. UpdateTime counts elapsed time and, once duration is
 * reached, plays the hide animation and restores speed and movement.
 */
using Enemies;

public class StunEffect : IEffect
{
    private bool isInstantEffect;
    private float slowValue;
    private float startEnemySpeedValue;
    private float elapsedTime;
    private float duration;
    public bool IsInstantEffect
    {
        get => isInstantEffect;
        set => isInstantEffect = value;
    }

    public StunEffect(float slowValue, float duration, bool isInstantEffect)
    {
        elapsedTime = 0f;

        this.slowValue = slowValue;
        this.duration = duration;
        this.isInstantEffect = isInstantEffect;
    }

    public void ApplyEffect(Enemy enemy)
    {
        startEnemySpeedValue = enemy.EnemySpeed;
        enemy.EnemySpeed = slowValue;
        enemy.BubbleAnimationEventHandler.gameObject.SetActive(true);
        enemy.BubbleAnimationEventHandler.Play("ShowBubble");
        enemy.ToggleMovement(false);
    }

    public void RemoveEffect(Enemy enemy)
    {
        enemy.RemoveEffect(this);
        enemy.EnemySpeed = startEnemySpeedValue;
        enemy.ToggleMovement(true);
    }

    public void UpdateTime(Enemy enemy, float deltaTime)
    {
        elapsedTime += deltaTime;

        if (elapsedTime >= duration)
        {
            // Example: duration 2 with 0.5 s ticks ends on the fourth call. Registers deactivation
            // of the bubble object as the handler's callback before starting HideBubble.
            enemy.BubbleAnimationEventHandler.Init(() => { enemy.BubbleAnimationEventHandler.gameObject.SetActive(false); });
            enemy.BubbleAnimationEventHandler.Play("HideBubble");

            RemoveEffect(enemy);
        }
    }

    public void Clear(Enemy enemy)
    {
        // Only hides the bubble object; speed and movement are left as they are.
        enemy.BubbleAnimationEventHandler.gameObject.SetActive(false);
    }
}
