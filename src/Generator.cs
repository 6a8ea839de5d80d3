/*
 * Drives the generator once Setup calls StartGame: it links health loss to ending the game and
 * wires turret layers to their visuals and booster effects. Update then processes turrets each
 * frame while isRunning holds. Pause, UnPause and a loss toggle that flag, and a loss also raises
 * OnGameEndEvent with false, pauses the game and disables the health controller.
 */
using System;
using Game;
using UnityEngine;

public class Generator : Singleton<Generator>, ISetupable, IPausable
{
	[SerializeField] private GeneratorHealthController generatorHealth;
	[SerializeField] private float enemiesReachRadius;

    [Space]
    [SerializeField] private NewTurretsController newTurretsController;
    [SerializeField] private TurretsVisualController turretsVisualController;
    
    [Space]
    [SerializeField] private BoostersHandler boostersHandler;

    public event Action<bool> OnGameEndEvent;

    /// <summary>
    /// Yields -1 when the registry has no list, distinct from zero enemies.
    /// </summary>
    private int ActiveEnemiesCount => Enemies.EnemyRegistry.ActiveEnemies?.Count ?? -1;

    private bool isRunning;
    public void StartGame()
	{
		generatorHealth.Died += OnGameLost;
        isRunning = true;

        generatorHealth.Init();

        newTurretsController.SubscribeToLayerAddedEvent(turretsVisualController.OnLayerAdded);
        newTurretsController.Init(() => Enemies.EnemyRegistry.ActiveEnemies, this.transform, boostersHandler.GetEffectsForLayer);

        turretsVisualController.Init();
    }
    
	private void OnGameLost(bool wasKilled)
	{
		isRunning = false;
		Debug.Log("You lost! git gud");
		OnGameEndEvent?.Invoke(false);
		GameManager.Instance.PauseGame();
		generatorHealth.enabled = false;
	}

	/// <summary>
	/// Returns the point on the reach circle facing the enemy: generator at origin, enemy at
	/// (10,0,0) and radius 2 give (2,0,0).
	/// </summary>
	public Vector3 GetTargetPositionOnGenerator(Vector3 enemyPosition)
	{
		Vector3 target = (enemyPosition - transform.position).normalized;
		target *= enemiesReachRadius;
		target = transform.position + target;
		return target;
	}

	public void OnHitFromEnemy(Enemies.Enemy enemy)
	{
		generatorHealth.OnHitFromEnemy(enemy);
	}

	public void AddLayer()
	{
		newTurretsController.AddLayer();
	}

	private void OnDrawGizmos()
	{
		Utils.GizmosExtensions.DrawCircle(transform.position, enemiesReachRadius, Color.red);
	}

	public void Setup()
	{
		StartGame();
	}

	public void Pause()
	{
		isRunning = false;
	}

	public void UnPause()
	{
		isRunning = true;
	}

	private void Update()
	{
		if (isRunning)
		{
			newTurretsController.Process();
		}
	}
}
