// The part of Unity's scene and prefab files: lays out the game's scenes in code, fields set as the inspector would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Enemies;
using Game;
using Map;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Game and Arena scenes in code. Register maps scene indexes to the two builders.
/// BuildGame creates objects and wires components to each other through named fields that Set fills
/// by reflection. The helpers at the bottom create objects, UI elements and assets.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The pixel size of one inventory cell. A grid of w by h cells is w·Cell by h·Cell pixels, so
    /// the 4×3 player grid is 200×150.
    /// </summary>
    private const float Cell = 50f;
    /// <summary>
    /// Created at the start of BuildGame. Image, Pickup's item data and the inventory item read it,
    /// so they only work during or after BuildGame.
    /// </summary>
    private static Sprite blank;

    public static void Register()
    {
        // The layer names are set before any scene is built, because the builders look layers up
        // by name. Ground is 6, Interactable is 7 and Enemy is 8.
        LayerMask.SetLayerName(6, "Ground");
        LayerMask.SetLayerName(7, "Interactable");
        LayerMask.SetLayerName(8, "Enemy");
        // Index 0 is the scene Host loads. Index 1 is the scene that ScenesToLoad passes to
        // ScenesSetupManager.
        UnityEngine.SceneManagement.SceneManager.RegisterScene(0, "Game", BuildGame);
        UnityEngine.SceneManagement.SceneManager.RegisterScene(1, "Arena", BuildArena);
    }

    private static void BuildArena()
    {
        // A 60×60 box centred at y = -0.5 with height 1, so its top face lies at y = 0. It is
        // placed on the Ground layer, the same layer that the groundLayer and groundMask fields
        // below select.
        var ground = Obj("ArenaGround", null, new Vector3(0f, -0.5f, 0f));
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 60f);
        ground.AddComponent<MeshRenderer>().sharedMaterial = Mat("Ground");
    }

    private static void BuildGame()
    {
        blank = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f));

        // Tagged MainCamera so that Camera.main, which Host.ScreenPoint uses, finds it. The
        // orthographic size 15 is half the visible height in world units.
        var cameraObject = Obj("Main Camera", null, new Vector3(0f, 50f, 0f));
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 15f;

        var sfx = new Dictionary<SFXType, AudioClip>();
        // One 0.3 s clip per SFXType value, so the dictionary has an entry for each enum member.
        foreach (SFXType type in Enum.GetValues(typeof(SFXType)))
        {
            sfx[type] = Clip(type.ToString(), 0.3f);
        }
        var audioObject = Obj("AudioManager");
        var soundtrack = Obj("Soundtrack", audioObject.transform).AddComponent<AudioSource>();
        soundtrack.clip = Clip("Soundtrack", 60f);
        soundtrack.loop = true;
        soundtrack.playOnAwake = false;
        // Add takes alternating field names and values and sets them on the new component.
        Add<AudioManager>(audioObject, "_sfxDictionary", sfx, "soundtrackAudioSrc", soundtrack);

        Add<CursorManager>(Obj("CursorManager"), "cursors", new Dictionary<CursorType, Texture2D>
        {
            { CursorType.Normal, new Texture2D(32, 32) },
            { CursorType.HoldingItem, new Texture2D(32, 32) },
        }, "delay", 0.2f);

        Add<ArenaManager>(Obj("Arena"), "arenaRadius", 12f);

        // Generator, bubble and turret layers.
        var generatorObject = Obj("Generator");
        generatorObject.AddComponent<MeshRenderer>().sharedMaterial = Mat("Generator");
        var generatorHealth = generatorObject.AddComponent<Health>();
        var bubble = Obj("Bubble", generatorObject.transform, new Vector3(0f, 1f, 0f));
        bubble.AddComponent<MeshRenderer>().sharedMaterial = Mat("Bubble");
        // The progress, visuals, growth and animation components all sit on the bubble object and
        // refer to one another only through the fields set here.
        var progress = Add<BubbleGrowthProgress>(bubble, "timeToGrow", 8f, "regrowAfterHitCooldown", 2f,
            "regrowAfterFullGrow", 2f, "progressLossOnHit", 0.25f);
        // The start and end positions both point at the bubble's own transform, so the two ends
        // share one position, while the scale goes from 1 to 3.
        var visuals = Add<BubbleGrowthVisuals>(bubble, "bubbleTransform", bubble.transform, "startPosition", bubble.transform,
            "endPosition", bubble.transform, "startScale", Vector3.one, "endScale", Vector3.one * 3f, "visualProgressGrowSpeed", 0.5f);
        var growth = Add<BubbleGrowth>(bubble, "growthProgress", progress, "growthVisuals", visuals);
        // A second bubble object at the same spot, handed to BubbleAnimation separately from the
        // real bubble.
        var fakeBubble = Obj("FakeBubble", generatorObject.transform, new Vector3(0f, 1f, 0f));
        fakeBubble.AddComponent<MeshRenderer>().sharedMaterial = Mat("Bubble");
        Add<BubbleAnimation>(bubble, "bubbleGrowth", growth, "fakeBubble", fakeBubble.transform, "startPosition", bubble.transform,
            "distanceToFlew", 5f, "animDuration", 1f);
        // Wraps the generator's Health together with the bubble growth. Generator and the health
        // bar UI both take this controller, not Health directly.
        var healthController = Add<GeneratorHealthController>(generatorObject, "bubbleGrowth", growth,
            "generatorHealth", generatorHealth, "healPerSec", 5f);

        var layerPositions = new List<Transform>();
        var bubblePositions = new List<Transform>();
        var layerDatas = new List<TurretsVisualController.LayerData>();
        // Builds four stacked layers under the generator. Layer i+1 gets a turret point at y =
        // 2+i, a bubble position at y = 1+i and a ring at y = 2+i. For example, layer 3 has its
        // turret at 4 and its bubble at 3. Each ring starts inactive and is listed in
        // objectsToEnable for its layer.
        for (int i = 0; i < 4; i++)
        {
            layerPositions.Add(Obj($"TurretLayer{i + 1}", generatorObject.transform, new Vector3(0f, 2f + i, 0f)).transform);
            bubblePositions.Add(Obj($"BubblePosition{i + 1}", generatorObject.transform, new Vector3(0f, 1f + i, 0f)).transform);
            var ring = Obj($"LayerRing{i + 1}", generatorObject.transform, new Vector3(0f, 2f + i, 0f));
            ring.AddComponent<MeshRenderer>().sharedMaterial = Mat("Ring");
            ring.SetActive(false);
            layerDatas.Add(new TurretsVisualController.LayerData { objectsToEnable = new List<GameObject> { ring } });
        }

        var layerBoosters = new List<BoostersHandler.LayerBoostersData>();
        for (int i = 0; i < 4; i++)
        {
            // The booster data is numbered 0 to 3, while the turret layers, grid rows and unlock
            // buttons are numbered 1 to 4.
            layerBoosters.Add(Set(new BoostersHandler.LayerBoostersData(), "layerNumber", i));
        }
        var boostersHandler = Add<BoostersHandler>(Obj("BoostersHandler"), "layerBoostersDatas", layerBoosters);

        // NewTurretsController and TurretsVisualController are plain objects, not components. They
        // are created with new, filled by Set and stored in Generator's fields.
        var generator = Add<Generator>(generatorObject, "generatorHealth", healthController, "enemiesReachRadius", 1.5f,
            "newTurretsController", Set(new NewTurretsController(), "layerPositions", layerPositions),
            "turretsVisualController", Set(new TurretsVisualController(), "bubblePositions", bubblePositions,
                "bubbleTransform", bubble.transform, "layerDatas", layerDatas),
            "boostersHandler", boostersHandler);

        var projectile = Obj("Projectile");
        projectile.AddComponent<MeshRenderer>().sharedMaterial = Mat("Projectile");
        // The pool manager maps a projectile type to its prefab, so the pool for
        // SimpleTurretProjectile is built from this object.
        var projectilePrefab = EngineLoop.Prefab(Add<SimpleTurretProjectile>(projectile, "dmg", 10f, "speed", 25f));
        var projectilePools = Add<ProjectilePoolsManager>(Obj("ProjectilePools"), "projectileDatas",
            new List<ProjectilePoolsManager.TypePerPrefabData>
            {
                new ProjectilePoolsManager.TypePerPrefabData { type = typeof(SimpleTurretProjectile), prefab = projectilePrefab },
            });

        var turret = Obj("Turret");
        turret.AddComponent<MeshRenderer>().sharedMaterial = Mat("Turret");
        var firePoint = Obj("FirePoint", turret.transform, new Vector3(0f, 0f, 0.5f));
        // The fire point sits 0.5 units along +z from the turret. The turret prefab also keeps the
        // projectile prefab it shoots.
        var turretPrefab = EngineLoop.Prefab(Add<TurretLogic>(turret, "projectilePrefab", projectilePrefab,
            "firePoint", firePoint.transform, "fireRate", 3f, "rotationSpeed", 720f));
        // Pools are keyed by component type, and this one entry maps the TurretLogic type to the
        // turret prefab.
        var turretPools = Add<TurretsPoolsManager>(Obj("TurretsPools"), "typesPerTurretPrefab",
            new Dictionary<Type, TurretLogic> { { typeof(TurretLogic), turretPrefab } });

        // Particles and decals.
        var particles = new List<Particle>
        {
            PlainParticle("DeathParticle", ParticleType.ParticleDeath),
            PlainParticle("BombasticParticle", ParticleType.BubbleBombastic),
            PlainParticle("ParalizationParticle", ParticleType.BubbleParalization),
        };
        var shockWave = Obj("ShockWave");
        // The shock wave's checker is a child trigger box 1×2×1. The fields that follow set how
        // long and how fast it scales.
        var checker = Obj("ShockWaveChecker", shockWave.transform);
        var checkerCollider = checker.AddComponent<BoxCollider>();
        checkerCollider.isTrigger = true;
        checkerCollider.size = new Vector3(1f, 2f, 1f);
        particles.Add(EngineLoop.Prefab(Add<ShockWave>(shockWave, "particleType", ParticleType.ShockWave,
            "particleSystem", shockWave.AddComponent<ParticleSystem>(), "autoDestroyTime", 2f,
            "checker", checker.AddComponent<ShockWaveCollisionChecker>(), "checkerScaleDuration", 1f, "checkerScaleSpeed", 40f)));
        // All four particle prefabs, the shock wave included, are registered with one manager.
        Add<ParticlesManager>(Obj("ParticlesManager"), "particlePrefabs", particles);

        var decal = Obj("Decal");
        var projector = decal.AddComponent<UnityEngine.Rendering.Universal.DecalProjector>();
        Add<DecalManager>(Obj("DecalManager"), "baseDecal", EngineLoop.Prefab(Add<Decal>(decal, "projector", projector)));

        // Pickups.
        var boosterPickup = Pickup<BoosterInteractable>("BoosterPickup");
        // The resource pickup sets its own resourceValue before Pickup adds the fields every
        // pickup shares.
        var resourcePickup = Pickup<ResourceInteractable>("ResourcePickup", "resourceValue", 10);
        // The two usable items differ only in the particle type they carry. The soap item also
        // gets two extra child visuals.
        var bubbleItem = Usable<BubbleItem>("BubbleItem", ParticleType.BubbleParalization);
        var soapItem = Usable<SoapItem>("SoapItem", ParticleType.BubbleBombastic);
        var soap = Obj("Soap", soapItem.transform).AddComponent<MeshRenderer>();
        var cage = Obj("Cage", soapItem.transform).AddComponent<MeshRenderer>();
        // Soap and cage start hidden and are stored in SoapItem's soapObj and cageObj.
        soap.gameObject.SetActive(false);
        cage.gameObject.SetActive(false);
        Set(soapItem, "soapObj", soap, "cageObj", cage);

        // GetMask returns an int bit mask, and the cast turns it into a LayerMask. Interactable,
        // layer 7, gives 1<<7 = 128, and Ground, layer 6, gives 64.
        Add<InteractableSystem>(Obj("InteractableSystem"), "interactableObjectLayer", (LayerMask)LayerMask.GetMask("Interactable"),
            "groundLayer", (LayerMask)LayerMask.GetMask("Ground"), "yOffset", 2f);

        // Enemies.
        var enemy = Obj("Enemy");
        // Enemy is layer 8, which is mask 256, the enemyMask that Usable passes to the items. The
        // enemy's box collider is a trigger.
        enemy.layer = LayerMask.NameToLayer("Enemy");
        enemy.AddComponent<BoxCollider>().isTrigger = true;
        var enemyRenderer = enemy.AddComponent<MeshRenderer>();
        enemyRenderer.sharedMaterial = Mat("Enemy");
        var stunBubble = Obj("StunBubble", enemy.transform);
        stunBubble.AddComponent<MeshRenderer>().sharedMaterial = Mat("Bubble");
        // HideBubble is set to fire the OnAnimationEnd event when it finishes, while ShowBubble
        // fires none. The stun bubble starts inactive.
        var stunAnimator = stunBubble.AddComponent<Animator>();
        stunAnimator.AddClip("ShowBubble", 0.3f, null);
        stunAnimator.AddClip("HideBubble", 0.3f, "OnAnimationEnd");
        var stunHandler = Add<AnimationEventHandler>(stunBubble, "animator", stunAnimator);
        stunBubble.SetActive(false);
        var enemyPrefab = EngineLoop.Prefab(Add<Enemy>(enemy, "enemyHealth", enemy.AddComponent<Health>(),
            "trail", enemy.AddComponent<TrailRenderer>(), "bubbleAnimationEventHandler", stunHandler, "meshRenderer", enemyRenderer));

        var enemiesObject = Obj("EnemyManager");
        // ColorConfig is a non-public nested type, so it is reached by reflection. Its entries go
        // into a List of that exact type through ListOf, because FieldInfo.SetValue rejects a list
        // whose element type does not match the field.
        var colorConfig = typeof(EnemyViewManager).GetNestedType("ColorConfig", BindingFlags.NonPublic);
        var enemyView = Add<EnemyViewManager>(enemiesObject, "randColorConfigs", ListOf(colorConfig,
            New(colorConfig, "BaseColor", Color.red, "EyeEmmisionColor", Color.yellow),
            New(colorConfig, "BaseColor", Color.blue, "EyeEmmisionColor", Color.white)));
        // Both death strategies share yPosition 0.5 and an active limit of 5. Their weights are
        // equal, 1 each.
        var deathStrategies = Add<DeathStrategyRandomizer>(enemiesObject, "deathStrategies", new List<IDeathStrategy>
        {
            Set(new SpawnBoosterOnDeath(), "boosterPickupable", boosterPickup, "material", Mat("Booster"), "yPosition", 0.5f, "activeOnSceneLimit", 5),
            Set(new SpawnResourceOnDeath(), "resourcePickupable", resourcePickup, "material", Mat("Resource"), "yPosition", 0.5f, "activeOnSceneLimit", 5),
        }, "overallProbability", 0.7f, "logicWeights", new Dictionary<DeathStrategyType, float>
        {
            { DeathStrategyType.SpawnBooster, 1f },
            { DeathStrategyType.SpawnResource, 1f },
        });
        var enemyManager = Add<EnemyManager>(enemiesObject, "baseSettings",
            new EnemiesSettings { movementSpeed = 3f, dmgToDeal = 20f, health = 20f }, "enemyViewManager", enemyView,
            "deathStrategyRandomizer", deathStrategies, "enemyPrefab", enemyPrefab, "spawnInterval", 1.5f);

        // Like ColorConfig, the spawner type is non-public, so a typed array is built with
        // Array.CreateInstance. It has one slot for the bubble item and one for the soap item,
        // with identical settings.
        var spawnerType = typeof(GameProgressManager).GetNestedType("SpawnerWithPropability", BindingFlags.NonPublic);
        var spawners = Array.CreateInstance(spawnerType, 2);
        spawners.SetValue(New(spawnerType, "spawnPropability", 0.6f, "spawnedElementPrefab", bubbleItem, "itemsSpawnInterval", 2f,
            "offsetSpawnPos", new Vector3(0f, 1.5f, 0f), "activeOnSceneLimit", 2), 0);
        spawners.SetValue(New(spawnerType, "spawnPropability", 0.6f, "spawnedElementPrefab", soapItem, "itemsSpawnInterval", 2f,
            "offsetSpawnPos", new Vector3(0f, 1.5f, 0f), "activeOnSceneLimit", 2), 1);
        // The difficulty rates and the EnemyManager it drives are handed over together.
        var progressManager = Add<GameProgressManager>(Obj("GameProgressManager"), "interactableSpawner", spawners,
            "diffSettings", new GameProgressManager.EnemiesDifficultySettings
            {
                enemiesSpeedDifficultyRate = 0.02f,
                enemiesDmgDifficultyRate = 0.1f,
                enemiesSpawnIntervalRate = 0.01f,
                enemiesHealthRateChange = 0.2f,
                enemiesSpawnIntervalMutliplier = 0.99f,
            }, "enemyManager", enemyManager);

        // Boosters the randomizer rolls, with their tiers.
        var boostersList = new List<ItemDataSO>();
        var tiersPerType = new Dictionary<BoosterType, List<BoosterTier>>();
        // There is one entry per tier, so this relies on BoosterTier.MAX being at most 4, or
        // steps[tier - 1] would go out of range.
        float[] steps = { 0.25f, 0.5f, 0.75f, 1f };
        foreach (BoosterType type in new[] { BoosterType.Damage, BoosterType.AttackSpeed, BoosterType.RotationSpeed, BoosterType.TurretAmount, BoosterType.DropRate })
        {
            var tiers = new List<BoosterTier>();
            for (int tier = 1; tier <= BoosterTier.MAX; tier++)
            {
                // TurretAmount uses integer division, (tier+1)/2, which gives 1, 1, 2, 2 for tiers
                // 1 to 4. Every other type takes 0.25, 0.5, 0.75 or 1.
                float value = type == BoosterType.TurretAmount ? (tier + 1) / 2 : steps[tier - 1];
                // Only AttackSpeed is flagged as ranged. Its range runs from value - 0.1 up to
                // value, so tier 2 covers 0.4 to 0.5.
                tiers.Add(new BoosterTier { Tier = tier, HasRange = type == BoosterType.AttackSpeed, ExactValue = value, MinValue = value - 0.1f, MaxValue = value });
            }
            tiersPerType[type] = tiers;
            var asset = ScriptableObject.CreateInstance<ItemDataSO>();
            asset.name = type + "Booster";
            // For example, the Damage type becomes an asset named "DamageBooster" with item name
            // "Damage Booster". Every booster shape is 1×1 except DropRate, which is 1 wide and 2
            // high.
            boostersList.Add(Set(asset, "_itemData", New(typeof(ItemData), "_itemName", type + " Booster",
                "_inventoryShape", Shape(1, type == BoosterType.DropRate ? 2 : 1), "_sprite", blank, "_boosterType", type, "_resourcesPerMelt", 5)));
        }
        var boosterRandomizer = Add<BoosterRandomizer>(Obj("BoosterRandomizer"), "boostersList", boostersList,
            "tierPerPropabilityBase", new Dictionary<int, float> { { 1, 0.4f }, { 2, 0.3f }, { 3, 0.2f }, { 4, 0.1f } },
            "boosterTiersPerType", tiersPerType);

        var scenesSetup = Add<ScenesSetupManager>(Obj("ScenesSetupManager"), "scenesToLoad", ScenesToLoad());

        // Screen UI, in screen pixels.
        var canvas = Ui("Canvas", null, 960f, 540f, 1920f, 1080f).transform;
        var score = Text("ScoreLabel", canvas, 150f, 1040f, "");
        var resource = Text("ResourceLabel", canvas, 150f, 1000f, "");

        var healthWindow = Ui("HealthWindow", canvas, 960f, 1040f, 300f, 40f);
        // The fill is 10 pixels smaller than the back in each dimension, which leaves a 5-pixel
        // border on every side.
        var healthBack = Image("HealthBack", healthWindow.transform, 960f, 1040f, 300f, 40f, Color.gray, false);
        var healthFill = Image("HealthFill", healthWindow.transform, 960f, 1040f, 290f, 30f, Color.green, false);
        var healthLabel = Text("HealthLabel", healthWindow.transform, 960f, 1040f, "Generator");
        Add<GeneratorHealthVisualController>(healthWindow, "allImages", new List<Image> { healthBack, healthFill },
            "allTexts", new List<TMP_Text> { healthLabel }, "content", healthWindow.transform, "fillImage", healthFill,
            "healthController", healthController, "minHealthPercentageToAlert", 0.5f, "defaultColor", Color.green, "alertColor", Color.red);

        // The item prefab has no parent and is one cell in size.
        var inventoryItem = Ui("InventoryItem", null, 0f, 0f, Cell, Cell);
        var inventoryImage = inventoryItem.AddComponent<Image>();
        inventoryImage.sprite = blank;
        var itemPrefab = EngineLoop.Prefab(Add<InventoryItem>(inventoryItem, "_image", inventoryImage));

        var itemTooltip = Ui("ItemTooltip", canvas, 960f, 540f, 220f, 80f);
        var infoPanel = Image("InfoPanel", itemTooltip.transform, 960f, 540f, 220f, 80f, Color.gray, false);
        var tooltip = Add<ItemTooltip>(itemTooltip, "rectTransform", itemTooltip.transform, "infoPanel", infoPanel.gameObject,
            "nameText", Text("ItemName", infoPanel.transform, 960f, 560f, ""),
            "descriptionText", Text("ItemDescription", infoPanel.transform, 960f, 520f, ""));
        // The panel is hidden only after its fields are set, so the tooltip keeps a reference to
        // it.
        infoPanel.gameObject.SetActive(false);

        var bonusesPanel = Image("BonusesPanel", canvas, 960f, 540f, 400f, 300f, Color.gray, false);
        var layerTooltips = new List<LayerTooltip>();
        for (int i = 0; i < 4; i++)
        {
            // The four layer texts are placed 60 pixels apart, at y = 640, 580, 520 and 460.
            layerTooltips.Add(new LayerTooltip { Layer = i + 1, TooltipTextField = Text($"Layer{i + 1}Bonuses", bonusesPanel.transform, 960f, 640f - i * 60f, "") });
        }
        // The hide position x = 2400 lies beyond the 1920-pixel-wide canvas.
        var tooltipPanel = Add<TooltipPanel>(bonusesPanel.gameObject, "layerTooltips", layerTooltips, "hidePosition", new Vector3(2400f, 540f, 0f));
        var bonusesToggle = Image("BonusesToggle", canvas, 1820f, 1040f, 150f, 40f, Color.white, true).gameObject.AddComponent<Toggle>();
        Text("BonusesLabel", bonusesToggle.transform, 1820f, 1040f, "Bonuses");
        // The toggle's bool goes straight into TooltipPanel.Show.
        bonusesToggle.onValueChanged.AddListener(tooltipPanel.Show);

        // The player grid is 4×3 cells, or 200×150 pixels. The generator grid is 4×4 cells, or
        // 200×200 pixels. Both are centred at x = 1600.
        var playerGrid = Grid<PlayerItemGrid>("PlayerGrid", canvas, 1600f, 780f, 4, 3, itemPrefab, "_itemTooltip", tooltip);
        var generatorGrid = Grid<GeneratorItemGrid>("GeneratorGrid", canvas, 1600f, 480f, 4, 4, itemPrefab, "_tooltipPanel", tooltipPanel, "_itemTooltip", tooltip);
        var rows = new List<GeneratorLayerRow>();
        Color[] rowColors = { new Color(0.6f, 0.9f, 1f), new Color(0.6f, 1f, 0.6f), new Color(1f, 0.9f, 0.5f), new Color(1f, 0.6f, 0.6f) };
        for (int i = 0; i < 4; i++)
        {
            GameObject overlay = null;
            if (i > 0)
            {
                // The generator grid spans y 380 to 580, so row i is centred at 555 - 50·i. Layer
                // 1 has no overlay. For i = 1, 2 and 3 the black overlays cover the rows at 505,
                // 455 and 405.
                overlay = Image($"Layer{i + 1}Overlay", generatorGrid.transform, 1600f, 480f + 75f - i * Cell, 4 * Cell, Cell, Color.black, false).gameObject;
            }
            rows.Add(new GeneratorLayerRow { GeneratorLayer = i + 1, RowColor = rowColors[i], BlockOverlay = overlay, Rows = new List<int> { i } });
        }
        // Each layer row lists the grid rows that belong to it, and here layer i+1 owns only row
        // i.
        Set(generatorGrid, "_generatorLayerRows", rows);
        Grid<TrashItemGrid>("TrashGrid", canvas, 1600f, 220f, 2, 2, itemPrefab);

        var popupPanel = Image("GainedPopup", canvas, 960f, 980f, 400f, 60f, Color.white, false);
        var popup = Add<ItemGainedPopup>(popupPanel.gameObject, "panel", popupPanel.transform,
            "gainedItem", Text("GainedText", popupPanel.transform, 960f, 980f, ""), "hidePosition", new Vector3(960f, 1200f, 0f));
        Add<GridInventoryController>(Obj("GridInventoryController"), "_inventoryGrid", playerGrid, "_itemGainedPopup", popup);

        for (int layer = 2; layer <= 4; layer++)
        {
            // Layers 2, 3 and 4 get buttons at y = 555, 480 and 405, which line up with their grid
            // rows. They cost 10, 20 and 30.
            var unlock = Button($"UnlockLayer{layer}", canvas, 1250f, 555f - (layer - 2) * 75f, 200f, 60f, out var costText);
            Add<UnlockLayerButton>(unlock.gameObject, "btn", unlock, "generatorGrid", generatorGrid,
                "blockingImage", Image("Blocker", unlock.transform, 1250f, 555f - (layer - 2) * 75f, 200f, 60f, Color.black, false),
                "costText", costText, "layerIndex", layer, "costForLayer", 10 * (layer - 1));
        }

        // The Q and E skills are buttons 200 pixels apart, each with a behaviour object set by
        // reflection. The E skill's field really is named "buble".
        Skill("ShockWaveSkill", canvas, 860f, 80f, KeyCode.Q, Set(new ShockWaveBehaviour(), "generatorTransform", generatorObject.transform));
        Skill("BubbleGrowthSkill", canvas, 1060f, 80f, KeyCode.E, Set(new BubbleGrowthIncreaseBehaviour(), "buble", growth, "increase", 0.3f));

        var fader = Image("Fader", canvas, 960f, 540f, 1920f, 1080f, Color.black, false);
        var imageFader = Add<ImageFader>(fader.gameObject, "fadeImage", fader);
        var introPanel = Image("IntroPanel", canvas, 960f, 540f, 800f, 400f, Color.white, true);
        Text("IntroTitle", introPanel.transform, 960f, 640f, "Bubble Generator");
        var startButton = Button("StartButton", introPanel.transform, 960f, 460f, 200f, 60f, out var startText);
        startText.text = "Start";
        // The intro panel is the main panel, and its start button calls UIManager.OnButtonStarted.
        var uiManager = Add<UIManager>(canvas.gameObject, "score", score, "resource", resource, "imageFader", imageFader, "mainPanel", introPanel.gameObject);
        startButton.onClick.AddListener(uiManager.OnButtonStarted);

        // GameManager receives its setup, pause and difficulty participants as lists of
        // interfaces, in the order written here.
        Add<GameManager>(Obj("GameManager"), "scenesSetupable", scenesSetup,
            "setupables", new List<ISetupable> { projectilePools, turretPools, boostersHandler, generator, enemyManager, progressManager },
            "pausables", new List<IPausable> { enemyManager, progressManager, generator },
            "difficultables", new List<IDifficulty> { progressManager, boosterRandomizer }, "uimanager", uiManager);
    }

    private static Array ScenesToLoad()
    {
        // SceneToLoadData is non-public. The one entry it holds loads build index 1, Arena, and
        // makes it the active scene.
        var dataType = typeof(ScenesSetupManager).GetNestedType("SceneToLoadData", BindingFlags.NonPublic);
        var scenes = Array.CreateInstance(dataType, 1);
        scenes.SetValue(New(dataType, "SceneToLoad", Set(new Alreto.SceneField(), "buildIndex", 1), "setAsActive", true), 0);
        return scenes;
    }

    private static Particle PlainParticle(string name, ParticleType type)
    {
        var go = Obj(name);
        // Each plain particle self-destroys after 1 s, while the shock wave uses 2 s.
        return EngineLoop.Prefab(Add<Particle>(go, "particleType", type, "particleSystem", go.AddComponent<ParticleSystem>(), "autoDestroyTime", 1f));
    }

    /// <summary>
    /// Builds a pickup prefab with a box collider, a renderer whose material is named after the
    /// object, and an animator whose single clip fires OnAnimationEnd. The caller's type-specific
    /// fields are set first. The fields every pickup shares come next, including a 10 s
    /// auto-destroy.
    /// </summary>
    private static T Pickup<T>(string name, params object[] fields) where T : IInteractable
    {
        var go = Obj(name);
        var collider = go.AddComponent<BoxCollider>();
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = Mat(name);
        var animator = go.AddComponent<Animator>();
        animator.AddClip("BubbleBombastic", 0.3f, "OnAnimationEnd");
        var item = Add<T>(go, fields);
        Set(item, "Collider", collider, "MeshRenderer", renderer, "animationEventHandler", Add<AnimationEventHandler>(go, "animator", animator),
            "autoDestroy", true, "timeToDestroy", 10f);
        return EngineLoop.Prefab(item);
    }

    private static T Usable<T>(string name, ParticleType particle) where T : UsableItem
    {
        // Usable items are pickups that also carry ground and enemy masks, a 4×4 decal, a particle
        // and a 2 s stun.
        var item = Pickup<T>(name, "groundMask", (LayerMask)LayerMask.GetMask("Ground"), "enemyMask", (LayerMask)LayerMask.GetMask("Enemy"),
            "decalData", Set(new DecalData(), "material", Mat("Decal"), "width", 4f, "height", 4f), "hasParticle", true, "particleType", particle,
            "stunEffectDuration", 2f);
        // The rigidbody has gravity switched off, and AxisMovement moves the item with an
        // amplitude of 0.5.
        var body = item.gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        var movement = item.gameObject.AddComponent<AxisMovement>();
        movement.amplitude = 0.5f;
        return Set(item, "Rigidbody", body, "axisMovement", movement);
    }

    private static T Grid<T>(string name, Transform parent, float x, float y, int width, int height, InventoryItem itemPrefab, params object[] fields) where T : ItemGrid
    {
        // The background image is sized from the cell count, and the grid component shares the
        // same object and RectTransform.
        var background = Image(name, parent, x, y, width * Cell, height * Cell, Color.gray, true);
        var grid = Add<T>(background.gameObject, "_inventoryShape", Shape(width, height), "_inventoryItemPrefab", itemPrefab,
            "_rectTransform", background.transform);
        Add<GridInteractableManager>(background.gameObject, "_grid", grid);
        // The caller's extra fields are applied last, so they can override the defaults set above.
        return Set(grid, fields);
    }

    private static void Skill(string name, Transform parent, float x, float y, KeyCode key, object behaviour)
    {
        var button = Button(name, parent, x, y, 180f, 60f, out var costText);
        // Every skill costs 5 and has a cooldown of 3. A black cooldown image covers the button.
        Add<PlayerSkill>(button.gameObject, "skillKey", key, "btn", button, "skillBehaviour", behaviour, "skillCost", 5, "skillCooldown", 3,
            "cooldownLoadingImg", Image("Cooldown", button.transform, x, y, 180f, 60f, Color.black, false), "costText", costText);
    }

    private static InventoryShape Shape(int width, int height)
    {
        var shape = ScriptableObject.CreateInstance<InventoryShape>();
        // Fills every cell, so any shape built here has no holes.
        shape.InitializeGrid(width, height);
        Array.Fill(shape.GridShape, true);
        return shape;
    }

    private static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        // SetParent keeps world position by default, and the position below is then set in world
        // space. Coordinates passed to Obj are therefore world coordinates, even for children.
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    private static GameObject Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        // UI objects get a RectTransform and are positioned directly in screen pixels. The canvas
        // is centred at (960, 540) and sized 1920×1080.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0f);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    private static Image Image(string name, Transform parent, float x, float y, float width, float height, Color color, bool raycastTarget)
    {
        var image = Ui(name, parent, x, y, width, height).AddComponent<Image>();
        image.sprite = blank;
        image.color = color;
        // Decorative images pass false here, so only panels and buttons intercept pointer
        // raycasts.
        image.raycastTarget = raycastTarget;
        return image;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text)
    {
        // Every label is a fixed 200×30 and is never a raycast target, so it does not block clicks
        // on the button beneath it.
        var label = Ui(name, parent, x, y, 200f, 30f).AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    private static Button Button(string name, Transform parent, float x, float y, float width, float height, out TextMeshProUGUI label)
    {
        var button = Image(name, parent, x, y, width, height, Color.white, true).gameObject.AddComponent<Button>();
        // The label is a child named after the button plus "Label". Its text starts empty.
        label = Text(name + "Label", button.transform, x, y, "");
        return button;
    }

    private static Material Mat(string name) => new Material { name = name };

    /// <summary>
    /// Mono audio at 1000 samples per second, so the length in samples is seconds × 1000. For
    /// example, 60 s gives 60000 samples.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000f), 1, 1000, false);

    private static T Add<T>(GameObject go, params object[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

    private static object New(Type type, params object[] fields)
    {
        // Uses a parameterless constructor, private ones included, when the type has one.
        // Otherwise GetUninitializedObject skips every constructor and field initializer, so only
        // the fields set here hold values. A value type stays boxed in the returned object, and
        // Set changes that box.
        bool constructible = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
        return Set(constructible ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type), fields);
    }

    private static IList ListOf(Type type, params object[] items)
    {
        // Builds a List<type> at run time so its element type matches a field whose element type
        // is not accessible at compile time.
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
        foreach (var item in items)
        {
            list.Add(item);
        }
        return list;
    }

    // Sets serialized fields by name, private ones too, as Unity's loader does.
    public static T Set<T>(T target, params object[] fields)
    {
        // Fields come in name, value pairs. An odd count throws IndexOutOfRangeException on the
        // last name.
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            // Climbs the base types, because GetField does not return private fields declared in a
            // base class.
            for (var type = target.GetType(); field == null && type != null; type = type.BaseType)
            {
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (field == null)
            {
                // A misspelled or renamed field name fails right away instead of being silently
                // ignored.
                throw new MissingFieldException(target.GetType().Name, (string)fields[i]);
            }
            field.SetValue(target, fields[i + 1]);
        }
        return target;
    }
}
