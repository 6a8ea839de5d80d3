/*
 * Checks game rules in isolation: item shape rotation, grid placement, layer mapping in the
 * generator and booster grids, booster tier weights, health, value storage, timers, projectile
 * pooling, turret targeting and projectile damage. Tests either build objects through the Shape
 * and Item helpers or start a scene through Host scripts such as "wait 0.04". They then read
 * results through public calls or through reflection on private members. Several tests call
 * EngineLoop.Reset before building objects and advance simulated time with EngineLoop.Run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Enemies;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Reflection flags for reaching private instance members such as tierPerPropabilityCurrent,
    /// SetHealth and enemy.
    /// </summary>
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Copies cells row by row, width cells per row, so Shape(3, 2, true, true, true, true, false,
    /// false) has a full top row and a bottom row with only its first cell filled. InitializeGrid
    /// must run first so GridShape exists with width*height slots for CopyTo.
    /// </summary>
    private static InventoryShape Shape(int width, int height, params bool[] cells)
    {
        var shape = ScriptableObject.CreateInstance<InventoryShape>();
        shape.InitializeGrid(width, height);
        cells.CopyTo(shape.GridShape, 0);
        return shape;
    }

    /// <summary>
    /// Wraps data in a live InventoryItem, supplying an Image as "_image" before Initialize runs.
    /// </summary>
    private static InventoryItem Item(IInventoryItemData data)
    {
        var go = new GameObject("Item");
        var item = Scene.Set(go.AddComponent<InventoryItem>(), "_image", go.AddComponent<Image>());
        item.Initialize(data);
        return item;
    }

    /// <summary>
    /// Shortcut for items that need only a shape.
    /// </summary>
    private static InventoryItem Item(InventoryShape shape) => Item(Scene.Set(new ItemData(), "_inventoryShape", shape));

    [Fact]
    public void ItemDataTurnsQuarterClockwise()
    {
        var shape = Shape(3, 2, true, true, true, true, false, false);
        var data = Scene.Set(new ItemData(), "_inventoryShape", shape);
        // Each Rotate turns a quarter clockwise and swaps width and height. Each new row is an old
        // column read bottom to top, so the 3x2 shape turned once reads (T,T),(F,T),(F,T). After
        // four turns the orientation is back to Up with the original cells.
        var expected = new (Orientation, int, int, bool[])[]
        {
            (Orientation.Right, 2, 3, new[] { true, true, false, true, false, true }),
            (Orientation.Down, 3, 2, new[] { false, false, true, true, true, true }),
            (Orientation.Left, 2, 3, new[] { true, false, true, false, true, true }),
            (Orientation.Up, 3, 2, shape.GridShape),
        };
        foreach (var (orientation, width, height, grid) in expected)
        {
            data.Rotate();
            Assert.Equal(orientation, data.Orientation);
            Assert.Equal((width, height), (data.Width, data.Height));
            Assert.Equal(grid, data.OccupiedGridRotated);
        }

        // The static helper is given the current width and height, which alternate between 3,2 and
        // 2,3, and must match the instance path.
        bool[] turned = ItemData.RotateGrid90Degrees(shape.GridShape, 3, 2);
        Assert.Equal(expected[0].Item4, turned);
        turned = ItemData.RotateGrid90Degrees(turned, 2, 3);
        turned = ItemData.RotateGrid90Degrees(turned, 3, 2);
        turned = ItemData.RotateGrid90Degrees(turned, 2, 3);
        Assert.Equal(shape.GridShape, turned);
    }

    [Fact]
    public void GridBaseFitsOnlyFreeActiveCellsInside()
    {
        EngineLoop.Reset();
        // The first index runs along the width of 3, so states[2,1] marks cell (2,1) inactive.
        var states = new bool[3, 2] { { true, true }, { true, true }, { true, false } };
        var grid = new GridBase().InitializeGrid(new GridParameters { GridSize = new Vector2Int(3, 2), CellStates = states });
        var item = Item(Shape(2, 1, true, true));
        var other = Item(Shape(1, 1, true));

        // The 2x1 item is rejected wherever it would leave the grid on any side. It is also
        // rejected at (1,1), where its second cell lands on the inactive cell, while at (0,1) both
        // cells are active.
        Assert.False(grid.CheckItemFits(item, -1, 0));
        Assert.False(grid.CheckItemFits(item, 2, 0));
        Assert.False(grid.CheckItemFits(item, 0, -1));
        Assert.False(grid.CheckItemFits(item, 0, 2));
        Assert.False(grid.CheckItemFits(item, 1, 1));
        Assert.True(grid.CheckItemFits(item, 0, 1));

        grid.PlaceItem(item, 0, 0);
        // The placed item does not block itself at an overlapping spot, but another item is
        // refused on an occupied cell.
        Assert.True(grid.CheckItemFits(item, 1, 0));
        Assert.False(grid.CheckItemFits(other, 1, 0));

        // Grabbing by a covered cell returns the item and frees its cells for other items.
        Assert.Same(item, grid.GrabItem(1, 0));
        Assert.True(grid.CheckItemFits(other, 0, 0));
        Assert.True(grid.CheckItemFits(other, 1, 0));
    }

    [Fact]
    public void GeneratorGridItemAcrossTwoRowsAffectsBothLayers()
    {
        new Host(1).Run("wait 0.04");
        var grid = Object.FindObjectOfType<GeneratorItemGrid>();

        // An item one cell wide and two tall starting at (2,1) must report layers 2 and 3. Sorting
        // removes any dependence on return order.
        var layers = grid.GetAffectedLayers(new Vector2Int(2, 1), 1, 2, new[] { true, true }, null);

        Assert.Equal(new[] { 2, 3 }, layers.OrderBy(layer => layer));
    }

    [Fact]
    public void BoostersHandlerStoresOneBasedLayersZeroBased()
    {
        var host = new Host(1);
        host.Run("wait 0.5\nclick StartButton\nwait 0.5");
        var handler = Object.FindObjectOfType<BoostersHandler>();
        var item = Item(BoosterRandomizer.Instance.GetRandomBoosterItemData());

        // Layer 1 given to the controller is stored at index 0 in the handler, index 1 stays
        // empty, and removal clears index 0 again.
        GridInventoryController.Instance.OnBoosterAdded(item, 1);
        Assert.Equal(new[] { item.GetBoosterValue() }, handler.GetEffectsForLayer(item.BoosterType, 0));
        Assert.Null(handler.GetEffectsForLayer(item.BoosterType, 1));

        GridInventoryController.Instance.OnBoosterRemoved(item, 1);
        Assert.Null(handler.GetEffectsForLayer(item.BoosterType, 0));
    }

    [Fact]
    public void BoosterRandomizerShiftsWeightToHigherTiers()
    {
        new Host(1).Run("wait 0.04");
        var randomizer = Object.FindObjectOfType<BoosterRandomizer>();

        // After one difficulty step the four tier weights still sum to 1 (0.39+0.295+0.205+0.11)
        // and are compared to four decimal places.
        randomizer.IncreaseDifficulty();

        var weights = (Dictionary<int, float>)typeof(BoosterRandomizer).GetField("tierPerPropabilityCurrent", Private).GetValue(randomizer);
        Assert.Equal(0.39f, weights[1], 4);
        Assert.Equal(0.295f, weights[2], 4);
        Assert.Equal(0.205f, weights[3], 4);
        Assert.Equal(0.11f, weights[4], 4);
    }

    [Fact]
    public void HealthClampsAndReportsKill()
    {
        EngineLoop.Reset();
        var health = new GameObject("Health").AddComponent<Health>();
        // SetHealth is private, so the start value of 100 is set by reflection before subscribing,
        // which keeps it out of the recorded changes.
        typeof(Health).GetMethod("SetHealth", Private).Invoke(health, new object[] { 100f });
        var changes = new List<float>();
        var deaths = new List<bool>();
        health.OnHealthChanged += changes.Add;
        health.Died += deaths.Add;

        // Damage of 150 clamps health to 0 and raises Died with false. Healing 250 clamps at 100,
        // and healing 10 at full reports nothing. Kill reports 0 and raises Died with true.
        health.ApplyDamage(150f);
        health.Heal(250f);
        health.Heal(10f);
        health.Kill();

        Assert.Equal(new[] { 0f, 100f, 0f }, changes);
        Assert.Equal(new[] { false, true }, deaths);
    }

    [Fact]
    public void ValueStorageDoesNotGoBelowZero()
    {
        var storage = new ValueStorage();
        storage.AddValue(3);

        // Removing 10 from 3 stops at 0 rather than going negative.
        storage.RemoveValue(10);

        Assert.Equal(0, storage.ValueCount);
    }

    [Fact]
    public void TimerCyclesOnceAndRestartsAfterStop()
    {
        EngineLoop.Reset();
        // The Health component serves only as the host object for the timer.
        var timer = new Timer(new GameObject("Timer").AddComponent<Health>());
        int cycles = 0;
        timer.OnCycle += () => cycles++;
        timer.SetCycle(1f);

        // A second Start while running adds no extra cycle, so 2.5 seconds give cycles at 1 and 2
        // only.
        timer.Start();
        timer.Start();
        EngineLoop.Run(2.5f);
        Assert.Equal(2, cycles);

        timer.Stop();
        EngineLoop.Run(2f);
        Assert.Equal(2, cycles);

        // After Stop, a new Start waits a fresh full period, so 1.5 seconds add exactly one cycle.
        timer.Start();
        EngineLoop.Run(1.5f);
        Assert.Equal(3, cycles);
    }

    [Fact]
    public void ProjectilePoolLogsDoubleRelease()
    {
        new Host(1).Run("wait 0.04");
        var pools = Object.FindObjectOfType<ProjectilePoolsManager>();
        pools.Setup();
        var projectile = pools.GetProjectile(typeof(SimpleTurretProjectile));
        pools.ReturnProjectile(projectile);

        // The second return is reported through console output. Out is swapped to capture it and
        // restored in finally so later output reaches the real console.
        var output = new StringWriter();
        var console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            pools.ReturnProjectile(projectile);
        }
        finally
        {
            System.Console.SetOut(console);
        }

        Assert.Contains("Error: tower projectiles still zjebaned!", output.ToString());
    }

    [Fact]
    public void TurretsControllerTargetsEnemyClosestToGenerator()
    {
        EngineLoop.Reset();
        var turret = new GameObject("Turret").AddComponent<TurretLogic>();
        // Far is closer to the turret at x=6 (distance 1 against 8), while near is closer to the
        // origin passed to Init (2 against 5). Getting near back shows that distance is measured
        // from that origin.
        turret.transform.position = new Vector3(6f, 0f, 0f);
        var far = new GameObject("Far").AddComponent<Enemy>();
        far.transform.position = new Vector3(5f, 0f, 0f);
        var near = new GameObject("Near").AddComponent<Enemy>();
        near.transform.position = new Vector3(-2f, 0f, 0f);
        var data = (TurretsController.TurretsData)Scene.Set<object>(new TurretsController.TurretsData(), "turretsPerType",
            new List<TurretsController.TurretsData.TurretPerLevelData> { new() { turretLogic = turret, level = 1 } });
        var controller = Scene.Set(new TurretsController(), "turretsDatas", new List<TurretsController.TurretsData> { data });

        controller.Init(() => new List<Enemy> { far, near }, Vector3.zero);
        controller.Process();

        Assert.Same(near, typeof(TurretLogic).GetField("enemy", Private).GetValue(turret));

        // With its only turret removed, Process leaves that turret without a target.
        controller.RemoveLastTurret();
        controller.Process();
        Assert.Null(typeof(TurretLogic).GetField("enemy", Private).GetValue(turret));
    }

    [Fact]
    public void ProjectileWithoutDamageModifierDealsItsBaseDamage()
    {
        new Host(1).Run("wait 0.04");
        var pools = Object.FindObjectOfType<ProjectilePoolsManager>();
        pools.Setup();
        var health = new GameObject("Enemy").AddComponent<Health>();
        var enemy = Scene.Set(health.gameObject.AddComponent<Enemy>(), "enemyHealth", health, "trail", health.gameObject.AddComponent<TrailRenderer>());
        enemy.Initialize();
        // The enemy gets Initialize, settings, position and target before the launch. Health going
        // from 20 to 10 means one hit dealt a base damage of 10.
        enemy.SetupSettings(new EnemiesSettings { health = 20f });
        enemy.SetupEnemyTransform(new Vector3(0f, 0f, 5f));
        enemy.SetupEnemyTarget(new Vector3(0f, 0f, 1f));
        // If nothing hits, left stays at 20, so the assertion also catches a miss.
        float left = 20f;
        health.OnHealthChanged += value => left = value;

        var projectile = pools.GetProjectile(typeof(SimpleTurretProjectile));
        projectile.gameObject.SetActive(true);
        // Empty modifier getters leave the projectile's damage unchanged.
        projectile.Launch(enemy, new TurretsController.ProjectileModifiedParametersGettersData());
        EngineLoop.Run(0.5f);

        Assert.Equal(10f, left);
    }
}
