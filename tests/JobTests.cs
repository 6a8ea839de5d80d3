/*
 * Plays the game end to end through a Host. Each test opens a game with Play.New or Play.Start and
 * drives it with newline-separated commands such as wait, click, mouse, down, up, key and show. It
 * then checks both the text Host.Run returns and live state read from EnemyRegistry, GameManager,
 * ArenaManager and SceneManager. Play holds the helpers the tests share. Until polls in
 * half-second waits and fails the test if its condition never comes true. Several tests switch
 * turrets off with Play.Turrets so that enemies live long enough to be watched.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Enemies;
using Game;
using Map;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test a job of the game, played through the host's scene and typed commands.
public class JobTests
{
    /// <summary>
    /// The intro runs for half a second before anything is clicked. By then the fader's image is
    /// still full but its alpha is 0, and no enemy exists yet.
    /// </summary>
    [Fact]
    public void StartFadesTheIntroAndTheButtonStartsTheGame()
    {
        var host = Play.New();
        string intro = host.Run("wait 0.5\nshow Fader");
        Assert.Contains("Sound: Soundtrack", intro);
        Assert.Contains("Fader: fill 1.00 alpha 0.00", intro);
        Assert.Empty(EnemyRegistry.ActiveEnemies);

        // The click starts the game at once: enemies and exactly one turret exist right after it,
        // before any wait.
        Assert.Contains("Sound: UIClick", host.Run("click StartButton"));
        Assert.NotEmpty(EnemyRegistry.ActiveEnemies);
        Assert.Single(Object.FindObjectsByType<TurretLogic>(FindObjectsSortMode.None));
        // One second later the intro panel no longer appears in the show output, and the loaded
        // Arena scene has become the active one.
        Assert.DoesNotContain("IntroPanel", host.Run("wait 1\nshow IntroPanel"));
        Assert.Equal("Arena", SceneManager.GetActiveScene().name);

        // A scene not flagged to become active loads all the same, and the game's scene stays active.
        host = Play.New();
        // The private scenesToLoad array is reached through reflection on the new game's
        // ScenesSetupManager. It has to be changed before the click below, which starts the scene
        // loads.
        var scenes = (System.Array)typeof(ScenesSetupManager).GetField("scenesToLoad", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Play.Find<ScenesSetupManager>());
        scenes.SetValue(global::Scene.Set(scenes.GetValue(0), "setAsActive", false), 0);
        host.Run("wait 0.5\nclick StartButton\nwait 1");
        // The scene at build index 1 is loaded, yet the active scene stays Game rather than
        // becoming Arena as in the first half.
        Assert.True(SceneManager.GetSceneByBuildIndex(1).isLoaded);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EnemiesComeFromTheEdgeTowardTheGeneratorAndGrowStronger()
    {
        var host = Play.New();
        host.Run("wait 0.5\nclick StartButton");
        // Turrets are switched off so the single enemy is not shot while it is measured.
        Play.Turrets(false);
        var enemy = EnemyRegistry.ActiveEnemies.Single();
        // The enemy spawns 11.5 to 12.01 units from the origin. One second later it must be 2.9 to
        // 3.1 units closer, which is about 3 units a second straight inward.
        Assert.InRange(enemy.transform.position.magnitude, 11.5f, 12.01f);
        float distance = enemy.transform.position.magnitude;
        host.Run("wait 1");
        Assert.InRange(enemy.transform.position.magnitude, distance - 3.1f, distance - 2.9f);

        // The enemy's colour is read from the property block on its mesh renderer, not from its
        // material, and must be red or blue.
        var colours = new MaterialPropertyBlock();
        enemy.MeshRenderer.GetPropertyBlock(colours);
        Assert.Contains(colours.GetColor("_Color"), new[] { Color.red, Color.blue });

        // After five more seconds the newest enemy's EnemySpeed must exceed 3.05, so later enemies
        // are faster.
        host.Run("wait 5");
        Assert.True(EnemyRegistry.ActiveEnemies.Last().EnemySpeed > 3.05f);
    }

    [Fact]
    public void TurretsShootEnemiesDeadForScoreAndDrops()
    {
        var host = Play.Start();
        // No pickup exists right after the start.
        Assert.Empty(ArenaManager.InteractablesOnScene);
        // Plays until the score first rises, then appends a show of DeathParticle. The log
        // therefore covers the hit sound, the death sound and the particle clone placed under
        // ParticlesManager.
        string log = Play.Until(host, () => GameManager.Instance.Score.ValueCount > 0) + host.Run("show DeathParticle");
        Assert.Contains("Sound: BubbleCollision", log);
        Assert.Contains("Sound: EnemyDied", log);
        Assert.Contains("object ParticlesManager/DeathParticle(Clone)", log);
        // Then keeps playing, for up to another 30 seconds, until a booster or resource pickup
        // lies on the arena.
        Play.Until(host, () => ArenaManager.InteractablesOnScene.Any(pickup => pickup is BoosterInteractable || pickup is ResourceInteractable));
    }

    [Fact]
    public void EnemiesAtTheGeneratorShrinkTheBubbleThenWearTheGeneratorDown()
    {
        var host = Play.New();
        host.Run("wait 0.5\nclick StartButton");
        Play.Turrets(false);
        // Progress is read 3.3 seconds in and again half a second later, and must fall by more
        // than 0.1 once the enemies reach the generator.
        var bubble = Play.Find<BubbleGrowth>();
        host.Run("wait 3.3");
        float grown = bubble.Progress;
        host.Run("wait 0.5");
        Assert.True(bubble.Progress < grown - 0.1f);

        // Twelve more seconds of enemies left alone bring the health fill below full ("fill 0.")
        // and make the bar fully visible (alpha 1.00).
        string hurt = host.Run("wait 12\nshow HealthFill");
        Assert.Contains("HealthFill: fill 0.", hurt);
        Assert.Contains("alpha 1.00", hurt);
        // With turrets back on, play continues until the health bar has faded to alpha 0; one
        // second later it shows full again.
        Play.Turrets(true);
        Play.Until(host, () => Play.Find<Image>("HealthFill").canvasRenderer.GetAlpha() == 0f);
        Assert.Contains("HealthFill: fill 1.00", host.Run("wait 1\nshow HealthFill"));

        // Turrets go off again, and the test waits in half-second steps, up to 30 seconds, for the
        // loss message.
        Play.Turrets(false);
        bool lost = false;
        for (int i = 0; i < 60 && !lost; i++)
        {
            lost = host.Run("wait 0.5").Contains("You lost! git gud");
        }
        Assert.True(lost);
        // After the loss, the health fill's colour has some red, and the game is paused: an enemy
        // stays exactly where it was for a whole second.
        Assert.True(Play.Find<Image>("HealthFill").color.r > 0f);
        var enemy = EnemyRegistry.ActiveEnemies[0];
        var position = enemy.transform.position;
        host.Run("wait 1");
        Assert.Equal(position, enemy.transform.position);

        // UnPause lets the same enemy move again, and it still carries its red or blue colour.
        GameManager.Instance.UnPause();
        host.Run("wait 1");
        Assert.NotEqual(position, enemy.transform.position);
        var colours = new MaterialPropertyBlock();
        enemy.MeshRenderer.GetPropertyBlock(colours);
        Assert.Contains(colours.GetColor("_Color"), new[] { Color.red, Color.blue });
    }

    [Fact]
    public void AFullBubbleScoresFliesUpAndItsShockWaveKillsTheEnemies()
    {
        var host = Play.Start();
        // The test plays 3.9 seconds with turrets on, then 3 seconds without, so at least two
        // enemies are alive when the bubble fills in the next half second.
        host.Run("wait 3.9");
        Play.Turrets(false);
        host.Run("wait 3");
        Assert.True(EnemyRegistry.ActiveEnemies.Count >= 2);
        int score = GameManager.Instance.Score.ValueCount;

        // Within that half second the shock wave sound plays and the score rises by at least 300.
        // The FakeBubble next to BubbleAnimation must also have risen above y 1.5, and half a
        // second later every enemy is gone.
        string wave = host.Run("wait 0.5\nshow FakeBubble");
        Assert.Contains("Sound: bubbleShockWave", wave);
        Assert.True(GameManager.Instance.Score.ValueCount >= score + 300);
        Assert.True(Play.Find<BubbleAnimation>().transform.parent.Find("FakeBubble").position.y > 1.5f);
        host.Run("wait 0.5");
        Assert.Empty(EnemyRegistry.ActiveEnemies);
    }

    [Fact]
    public void PickupsAppearOnTheArenaUpToTheirLimitAndVanishWhenLeftAlone()
    {
        var host = Play.Start();
        // Nine seconds in, some usable items lie on the arena, with at most two bubble items and
        // at most two soap items.
        host.Run("wait 9");
        var usable = ArenaManager.InteractablesOnScene.OfType<UsableItem>().ToList();
        Assert.NotEmpty(usable);
        Assert.True(usable.OfType<BubbleItem>().Count() <= 2 && usable.OfType<SoapItem>().Count() <= 2);

        // Ten seconds later each of those items compares equal to null, as a destroyed Unity
        // object does, and the first one has left the pickup list.
        host.Run("wait 10");
        Assert.All(usable, item => Assert.True(item == null));
        Assert.DoesNotContain(usable[0], ArenaManager.InteractablesOnScene);
    }

    [Fact]
    public void HoldingTheMouseOnPickupsGivesResourcesAndBoosterItems()
    {
        var host = Play.Start();
        // Waits for a booster and a resource pickup that each stand more than 1.5 units from every
        // other pickup, so the clicks below land on the intended one.
        Play.Until(host, () => Play.Apart<BoosterInteractable>() != null && Play.Apart<ResourceInteractable>() != null);
        var booster = Play.Apart<BoosterInteractable>();
        var resource = Play.Apart<ResourceInteractable>();

        // Mouse turns the pickup's world position into screen coordinates. A press and release
        // there picks the pickup up, plays the sound and puts a booster into the inventory.
        string gained = host.Run(Play.Mouse(booster.transform.position) + "\ndown\nup\nwait 0.5");
        Assert.Contains("Sound: itemPickedUp", gained);
        Assert.Contains("Gained ", gained);
        Assert.True(booster == null);
        Assert.NotNull(Play.Find<InventoryItem>());

        // The resource pickup gives 10 resources, starting from the 0 a new game has.
        host.Run(Play.Mouse(resource.transform.position) + "\ndown\nup\nwait 0.5");
        Assert.Equal(10, GameManager.Instance.Resource.ValueCount);
        Assert.True(resource == null);
    }

    [Fact]
    public void UsableItemsDropOnEnemiesAndStunThem()
    {
        var host = Play.Start();
        Play.Turrets(false);
        // Waits for a bubble item and then one more second before holding the mouse down on it;
        // while it is held, a decal clone appears.
        Play.Until(host, () => Object.FindObjectOfType<BubbleItem>() != null);
        host.Run("wait 1");
        var item = Play.Find<BubbleItem>();
        string held = host.Run(Play.Mouse(item.transform.position) + "\ndown\nwait 0.2\nshow Decal");
        Assert.Contains("/Decal(Clone)", held);

        // The target is the enemy farthest from the origin.
        var enemy = EnemyRegistry.ActiveEnemies.OrderBy(e => e.transform.position.magnitude).Last();
        // Dropping the bubble on it consumes the item, stops the enemy at speed 0 and shows its
        // bubble animation. After 2.5 seconds the enemy moves again and the animation is hidden.
        Assert.Contains("Sound: itemDropedCollision", Play.DropOn(host, enemy));
        Assert.True(item == null);
        Assert.Equal(0f, enemy.EnemySpeed);
        Assert.True(enemy.BubbleAnimationEventHandler.gameObject.activeSelf);

        host.Run("wait 2.5");
        Assert.True(enemy.EnemySpeed > 0f);
        Assert.False(enemy.BubbleAnimationEventHandler.gameObject.activeSelf);
    }

    [Fact]
    public void SoapKillsTheEnemyItLandsOn()
    {
        var host = Play.Start();
        Play.Turrets(false);
        // A soap item counts only while its child named Soap is active.
        SoapItem Soap() => Object.FindObjectsByType<SoapItem>(FindObjectsSortMode.None).FirstOrDefault(soap => soap.transform.Find("Soap").gameObject.activeSelf);
        Play.Until(host, () => Soap() != null);
        var item = Soap();
        host.Run(Play.Mouse(item.transform.position) + "\ndown\nwait 0.2");

        var enemy = EnemyRegistry.ActiveEnemies.OrderBy(e => e.transform.position.magnitude).Last();
        bool died = false;
        // OnDied is hooked before the drop, so the death is recorded even if it happens during the
        // drop itself.
        enemy.OnDied += (dead, wasKilled) => died = true;
        Assert.Contains("Sound: itemDropedCollision", Play.DropOn(host, enemy));
        Assert.True(died);
    }

    [Fact]
    public void DraggingMovesAndRotatesItemsAndAMisplacedItemGoesBack()
    {
        var host = Play.Start();
        // The gained booster is expected at player grid cell 0 0, where hovering for half a second
        // shows its name.
        var item = Play.GainBooster(BoosterType.Damage);
        Assert.Contains("ItemName: Damage Booster", host.Run("mouse PlayerGrid/Cell 0 0\nwait 0.5\nshow ItemName"));

        // Pressing on the item, moving to cell 2 1 and pressing R turns it to Right mid-drag. The
        // target cell is tinted greener than red, and releasing places the item there.
        host.Run("down\nmouse PlayerGrid/Cell 2 1\nkey R");
        var highlight = Play.Find<Image>("PlayerGrid/Cell 2 1").color;
        Assert.True(highlight.g > highlight.r);
        host.Run("up");
        Assert.Equal(new Vector2Int(2, 1), item.Position);
        Assert.Equal(Orientation.Right, item.Orientation);

        // Turning it again and releasing at screen point 100 100, off the grid, returns it to 2 1
        // facing Right. The R pressed during that drag is undone as well.
        host.Run("down\nkey R\nmouse 100 100\nup");
        Assert.Equal(new Vector2Int(2, 1), item.Position);
        Assert.Equal(Orientation.Right, item.Orientation);

        // Going from one item straight onto another keeps the tooltip up, with the second one's name.
        Play.GainBooster(BoosterType.AttackSpeed);
        Assert.Contains("ItemName: AttackSpeed Booster", host.Run("mouse PlayerGrid/Cell 2 1\nwait 0.5\nmouse PlayerGrid/Cell 0 0\nwait 0.5\nshow ItemName"));
    }

    [Fact]
    public void BoostersOnTheGeneratorGridStrengthenTheirLayerUntilTakenAway()
    {
        var host = Play.Start();
        var item = Play.GainBooster(BoosterType.TurretAmount);
        // Placing the TurretAmount booster on generator cell 0 0 adds GetBoosterValue turrets to
        // the one the game starts with.
        host.Run("mouse PlayerGrid/Cell 0 0\ndown\nmouse GeneratorGrid/Cell 0 0\nup\nwait 0.1");
        Assert.Equal(1 + (int)item.GetBoosterValue(), Object.FindObjectsByType<TurretLogic>(FindObjectsSortMode.None).Length);

        // The bonuses panel lists layer 1's total formatted as F2 in the current culture, and the
        // tooltip panel sits at x 960.
        string bonuses = host.Run("click BonusesToggle\nwait 1\nshow Layer1Bonuses");
        Assert.Contains("TurretAmount: " + item.GetBoosterValue().ToString("F2", CultureInfo.CurrentCulture), bonuses);
        Assert.Equal(960f, Play.Find<TooltipPanel>().transform.position.x);

        // Dragging the booster back to the player grid removes the extra turrets and its bonus
        // line.
        host.Run("mouse GeneratorGrid/Cell 0 0\ndown\nmouse PlayerGrid/Cell 3 2\nup\nwait 0.1");
        Assert.Single(Object.FindObjectsByType<TurretLogic>(FindObjectsSortMode.None));
        Assert.DoesNotContain("TurretAmount", host.Run("show Layer1Bonuses"));

        // A two-cell item turned flat on the first row and moved along it leaves the first layer only.
        var removedFrom = new List<int>();
        GridInventoryController.Instance.OnBoosterRemoved += (removed, layer) => removedFrom.Add(layer);
        Play.GainBooster(BoosterType.DropRate);
        // R turns the two-cell DropRate booster flat. Placed at 0 0 and then moved to 2 0 in a
        // second drag, it must raise OnBoosterRemoved exactly once, for layer 1.
        host.Run("mouse PlayerGrid/Cell 0 0\ndown\nkey R\nmouse GeneratorGrid/Cell 0 0\nup\ndown\nmouse GeneratorGrid/Cell 2 0\nup");
        Assert.Equal(new[] { 1 }, removedFrom);

        // A turret taken away with its target leaves that enemy to the turret that stays.
        host = Play.Start();
        // Turrets are switched off twice: first the game's own turret, then again after the
        // booster has added one.
        Play.Turrets(false);
        Play.GainBooster(BoosterType.TurretAmount);
        host.Run("mouse PlayerGrid/Cell 0 0\ndown\nmouse GeneratorGrid/Cell 0 0\nup");
        Play.Turrets(false);
        Play.Until(host, () => EnemyRegistry.ActiveEnemies.Count == 2);
        // With two enemies out, the booster and its turret are taken away. ??= keeps only the
        // second enemy's first death report, and the assertion needs wasKilled to have been false
        // then.
        host.Run("mouse GeneratorGrid/Cell 0 0\ndown\nmouse PlayerGrid/Cell 0 0\nup");
        bool? shot = null;
        EnemyRegistry.ActiveEnemies[1].OnDied += (dead, wasKilled) => shot ??= !wasKilled;
        Play.Turrets(true);
        Play.Until(host, () => shot != null);
        Assert.True(shot);
    }

    [Fact]
    public void ItemsDroppedInTheTrashMeltIntoResources()
    {
        var host = Play.Start();
        var item = Play.GainBooster(BoosterType.Damage);
        // Dropping the booster on trash cell 1 1 destroys it and gives 5 resources, starting from
        // 0.
        string melted = host.Run("mouse PlayerGrid/Cell 0 0\ndown\nmouse TrashGrid/Cell 1 1\nup");
        Assert.Contains("Sound: trashItems", melted);
        Assert.True(item == null);
        Assert.Equal(5, GameManager.Instance.Resource.ValueCount);
    }

    [Fact]
    public void UnlockingALayerPaysAndAddsItsRowsTurretsAndObjects()
    {
        var host = Play.Start();
        // Without resources the first click leaves layer 2 locked, so its overlay remains.
        host.Run("click UnlockLayer2");
        Assert.NotNull(GameObject.Find("GeneratorGrid/Layer2Overlay"));

        // With 12 resources the unlock costs 10, leaving 2. It removes the overlay and the button,
        // adds a second turret, lifts the bubble to y 2 and creates LayerRing2.
        GameManager.Instance.Resource.AddValue(12);
        host.Run("click UnlockLayer2\nwait 0.1");
        Assert.Equal(2, GameManager.Instance.Resource.ValueCount);
        Assert.Null(GameObject.Find("GeneratorGrid/Layer2Overlay"));
        Assert.Null(GameObject.Find("UnlockLayer2"));
        Assert.Equal(2, Object.FindObjectsByType<TurretLogic>(FindObjectsSortMode.None).Length);
        Assert.Equal(2f, Play.Find<BubbleGrowth>().transform.position.y);
        Assert.NotNull(GameObject.Find("Generator/LayerRing2"));

        var item = Play.GainBooster(BoosterType.Damage);
        // After the unlock, generator cell 1 1 accepts a booster.
        host.Run("mouse PlayerGrid/Cell 0 0\ndown\nmouse GeneratorGrid/Cell 1 1\nup");
        Assert.Equal(new Vector2Int(1, 1), item.Position);
    }

    [Fact]
    public void SkillsCostResourcesAndCoolDown()
    {
        var host = Play.Start();
        // Q with 10 resources plays the shock wave and costs 5, and 1.5 seconds later its cooldown
        // image is about half filled. A second Q during that cooldown costs nothing.
        GameManager.Instance.Resource.AddValue(10);
        Assert.Contains("Sound: bubbleShockWave", host.Run("key Q\nwait 1.5"));
        Assert.InRange(Play.Find<Image>("ShockWaveSkill/Cooldown").fillAmount, 0.45f, 0.55f);
        Assert.Equal(5, GameManager.Instance.Resource.ValueCount);
        host.Run("key Q");
        Assert.Equal(5, GameManager.Instance.Resource.ValueCount);

        // E spends the other 5 resources to add 0.3 to the bubble's progress.
        var bubble = Play.Find<BubbleGrowth>();
        float progress = bubble.Progress;
        host.Run("key E");
        Assert.InRange(bubble.Progress, progress + 0.3f, progress + 0.31f);
        Assert.Equal(0, GameManager.Instance.Resource.ValueCount);
    }

    [Fact]
    public void LabelsFollowScoreAndResources()
    {
        var host = Play.Start();
        // A new game shows 0 resources with an R suffix.
        Assert.Contains("Resource: 0R", host.Run("show ResourceLabel"));
        host.Run("wait 4");
        GameManager.Instance.Resource.AddValue(7);
        // The labels are shown right after AddValue with no wait command in between.
        string labels = host.Run("show Label");
        Assert.Contains("Score: " + GameManager.Instance.Score.ValueCount, labels);
        Assert.Contains("Resource: 7R", labels);
    }
}

internal static class Play
{
    // A new game in this process: statics that a fresh player process would start empty are emptied.
    public static Host New(int seed = 1)
    {
        // The list object is emptied rather than replaced, so anything already holding it sees the
        // change; InteractablesOnScene reads the same list.
        var pickups = (List<IInteractable>)typeof(ArenaManager).GetField("interactablesOnScene", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        pickups.Clear();
        return new Host(seed);
    }

    public static Host Start(int seed = 1)
    {
        // The shared opening for most tests: half a second of intro, a click on the start button,
        // then another half second.
        var host = New(seed);
        host.Run("wait 0.5\nclick StartButton\nwait 0.5");
        return host;
    }

    // Plays on until the condition holds, and returns what the game printed meanwhile.
    public static string Until(Host host, System.Func<bool> condition)
    {
        string output = "";
        // Allows at most 60 rounds of 0.5 seconds, which is 30 seconds of game time. The condition
        // is checked before each wait, so a condition that already holds returns an empty string
        // without waiting.
        for (int i = 0; i < 60 && !condition(); i++)
        {
            output += host.Run("wait 0.5");
        }
        // Fails the test if the condition is still false after the last round.
        Assert.True(condition());
        return output;
    }

    // A pickup of the type that no other pickup covers, so that a click takes that one.
    public static T Apart<T>() where T : IInteractable => ArenaManager.InteractablesOnScene.OfType<T>().FirstOrDefault(pickup => pickup != null
        && ArenaManager.InteractablesOnScene.All(other => other == null || other == pickup || Vector3.Distance(other.transform.position, pickup.transform.position) > 1.5f));

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// GameObject.Find gives null for a path that matches nothing, and then GetComponent throws a
    /// NullReferenceException.
    /// </summary>
    public static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();

    public static string Mouse(Vector3 world)
    {
        // The numbers are written with the invariant culture, so the decimal separator is a dot
        // whatever the machine's culture.
        var point = Camera.main.WorldToScreenPoint(world);
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", point.x, point.y);
    }

    // Moves the held item over the enemy and lets it fall there.
    public static string DropOn(Host host, Enemy enemy) => host.Run(Mouse(enemy.transform.position) + "\nwait 0.1\nup\nwait 0.5");

    public static void Turrets(bool enabled)
    {
        // Only turrets that exist at the call are changed, which is why tests call this again
        // after adding turrets.
        foreach (var turret in Object.FindObjectsByType<TurretLogic>(FindObjectsSortMode.None))
        {
            turret.enabled = enabled;
        }
    }

    // Gains a booster of the type through the same calls as a booster pickup.
    public static InventoryItem GainBooster(BoosterType type)
    {
        ItemData data;
        // Draws random booster data until it matches the type; this needs the randomizer to be
        // able to produce that type, or the loop does not end.
        do
        {
            data = BoosterRandomizer.Instance.GetRandomBoosterItemData();
        }
        while (data.BoosterType != type);
        GridInventoryController.Instance.InventoryGrid.AddItemToInventory(data);
        // FindObjectOfType returns any one InventoryItem, so this is the item just added only when
        // the inventory held no other.
        return Find<InventoryItem>();
    }
}
