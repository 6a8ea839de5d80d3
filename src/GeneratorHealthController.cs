/*
 * Links generator health to bubble growth: while the bubble has any progress, enemy hits only
 * shrink it, and once it is empty, hits also damage health and show the health display. Health
 * regenerates every frame and the display is hidden when health is full again. Each full bubble
 * growth adds score and spawns a shock wave.
 */
using System;
using Game;
using UnityEngine;

public class GeneratorHealthController : MonoBehaviour
{
	[SerializeField] private BubbleGrowth bubbleGrowth;
	[SerializeField] private Game.Health generatorHealth;

	[Space]
	[SerializeField] private float healPerSec;
	[SerializeField] private int scoreOnBubbleGrowned = 300;

    public event Action<bool> Died;

	public event Action OnShowHealthEvent;
	public event Action OnHideHealthEvent;

	public float MaxHealth => generatorHealth.MaxHealth;
	
    public void Init()
    {
		// Must be added before bubbleGrowth.Init, which passes its event on as it stands at that
		// call.
		bubbleGrowth.OnBubbleGrowedEvent += OnBubbleGrowed;
        generatorHealth.SetHealth(150f);
		generatorHealth.OnHealthChanged += OnHealthChanged;
		generatorHealth.Died += GeneratorDied;
		bubbleGrowth.Init();
    }

	private void GeneratorDied(bool wasKilled)
	{
		Died?.Invoke(wasKilled);
	}

    public void OnHitFromEnemy(Enemies.Enemy enemy)
	{
		if (bubbleGrowth.Progress == 0f)
		{
			bubbleGrowth.OnHitFromEnemy();
			generatorHealth.ApplyDamage(enemy.Dmg);

			OnShowHealthEvent?.Invoke();
		}
		else
		{
			bubbleGrowth.OnHitFromEnemy();
		}
	}

	public void SubscribeToHealthChange(Action<float> onHealthChange)
	{
		generatorHealth.OnHealthChanged += onHealthChange;
	}

	private void OnDisable()
	{
		bubbleGrowth.enabled = false;
	}
	private void Update()
	{
		generatorHealth.Heal(healPerSec * Time.deltaTime);
	}

	private void OnHealthChanged(float health)
	{
		if (health == generatorHealth.MaxHealth)
			OnHideHealthEvent?.Invoke();
	}

    void OnBubbleGrowed()
    {
        GameManager.Instance.Score.AddValue(scoreOnBubbleGrowned);
		ParticlesManager.Instance.Spawn(ParticleType.ShockWave, transform.position);
    }
}
