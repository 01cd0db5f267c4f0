/*
 * Builds a whole level scene for one level number in a fixed order: templates first, then the
 * scene objects and UI that refer to them. Templates (tower wagons, ghosts, enemies, projectiles
 * and effects) sit under an inactive Prefabs root. Tower levels are built from the highest down,
 * so each level can reference its upgrade. The camera, sounds, rail grid, enemy path, wave spawner
 * and UI panels follow, with each button's listeners bound to components created just before that
 * button. The level number sets the starting energy, the prebuilt wagon and the waves, and decides
 * whether the tutorial is added at the end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Build;

/// <summary>
/// A level scene (Level_01 to Level_07), as the editor would have saved it. Top-down: screen (x, y) is world (x, z).
/// The rail grid has 5 x 5 nodes at x and z of -4, -2, 0, 2, 4, with no rail at (0, 0) and slow rails (penalty 5)
/// along z = 4. A laser wagon is prebuilt on node (-4, -4), but not in the tutorial level. Enemies spawn at
/// (-16, -7), walk along z = -7 past the waypoints at x = -8 and 6, and reach the home base at (12, -7).
/// </summary>
public static class Level
{
    /// <summary>
    /// Used for both axes of the rail loop, giving 25 grid positions spaced 2 apart. The centre is
    /// skipped, which leaves 24 rails.
    /// </summary>
    public static readonly int[] NodeCoords = { -4, -2, 0, 2, 4 };

    /// <summary>
    /// Number 1 is the tutorial level: it gets 230 energy, six waves, no prebuilt wagon and the
    /// Tutorial objects. Numbers above 1 get the prebuilt laser wagon, and numbers above 3 also get
    /// a four-enemy second wave.
    /// </summary>
    public static void Build(int number)
    {
        // Children of this inactive root are inactive in the hierarchy, so their components stay
        // dormant in the scene while they serve as templates for other components' fields.
        var prefabs = Obj("Prefabs", active: false).transform;
        var buildEffect = Particles("BuildEffect", prefabs).gameObject;
        // One BulletObject and one LaserObject are shared by every tower template that the tower
        // builder below makes.
        var bullets = ScriptableObject.CreateInstance<BulletObject>();
        bullets.bulletProjectileLevel1 = Projectile("Bullet_L1", prefabs);
        bullets.bulletProjectileLevel2 = Projectile("Bullet_L2", prefabs);
        bullets.bulletProjectileLevel3 = Projectile("Bullet_L3", prefabs);
        bullets.bulletImpactEffect = Particles("BulletImpact", prefabs).gameObject;
        bullets.bulletMuzzleEffect = Particles("MuzzleFlash", prefabs).gameObject;
        var lasers = ScriptableObject.CreateInstance<LaserObject>();
        lasers.laserEffectLvl1 = Particles("LaserBeam_L1", prefabs).gameObject;
        lasers.laserEffectLvl2 = Particles("LaserBeam_L2", prefabs).gameObject;
        lasers.laserEffectLvl3 = Particles("LaserBeam_L3", prefabs).gameObject;
        lasers.laserImpactEffect = Particles("LaserImpact", prefabs).gameObject;

        // Builds a tower wagon template with a turret child, which becomes the Tower's
        // partToRotate, and one muzzle on that turret. maxUpgradeLevel is true exactly when no
        // upgrade is passed. Damage and fire rate scale with the integer value of the TowerLevel
        // enum, so reordering that enum changes them. The laser loop below overwrites both values,
        // and the shock loop adds its own component with separate values.
        System.Func<string, TowerType, TowerLevel, int, GameObject, GameObject> tower = (name, type, level, cost, upgrade) =>
        {
            var go = Obj(name, prefabs, tag: "TowerWagon");
            Art(go);
            Box(go, 1, 1, 1, cy: 0.5f);
            Body(go);
            Add<Unit>(go, u => u.speed = 5);
            var turret = Obj("Turret", go.transform, 0, 0.5f, 0);
            Art(turret);
            var t = Add<Tower>(go);
            t.towerType = type;
            t.towerLevel = level;
            t.towerName = name;
            t.range = 6;
            t.towerCost = cost;
            t.towerUpgrade = upgrade;
            t.maxUpgradeLevel = upgrade == null;
            t.towerBuildEffect = buildEffect;
            t.partToRotate = turret.transform;
            t.muzzlePositions = new[] { Obj("Muzzle", turret.transform, 0, 0.3f, 0.7f).transform };
            t.bulletObject = bullets;
            t.laserObject = lasers;
            t.damagePerHit = 10 + 5 * (int)level;
            t.fireRate = 2 + 0.5f * (int)level;
            t.bulletSpeed = 20;
            return go;
        };
        // Built from level 3 down because each level takes the already built next level as its
        // upgrade. L3 gets null and so is marked as the top level.
        var bulletL3 = tower("Tower_Bullet_L03", TowerType.BULLET, TowerLevel.LEVEL3, 200, null);
        var bulletL2 = tower("Tower_Bullet_L02", TowerType.BULLET, TowerLevel.LEVEL2, 150, bulletL3);
        var bulletL1 = tower("Tower_Bullet_L01", TowerType.BULLET, TowerLevel.LEVEL1, 100, bulletL2);
        foreach (var b in new[] { bulletL1, bulletL2, bulletL3 })
        {
            var t = b.GetComponent<Tower>();
            // Keeps the first muzzle and adds a second one on the same turret, offset 0.2 along x,
            // so all three bullet levels have two muzzles.
            t.muzzlePositions = new[] { t.muzzlePositions[0], Obj("Muzzle2", t.partToRotate, 0.2f, 0.3f, 0.7f).transform };
        }
        var laserL2 = tower("Tower_Laser_L02", TowerType.LASER, TowerLevel.LEVEL2, 200, null);
        var laserL1 = tower("Tower_Laser_L01", TowerType.LASER, TowerLevel.LEVEL1, 150, laserL2);
        foreach (var l in new[] { laserL1, laserL2 })
        {
            var t = l.GetComponent<Tower>();
            t.range = 7;
            // The two laser templates are told apart by reference: L1 deals 25 per hit and L2
            // deals 40.
            t.damagePerHit = l == laserL1 ? 25 : 40;
            t.fireRate = 0.5f;
            t.laserChargeTime = 1f;
            t.laserFireTime = 0.5f;
        }
        // Shock and gatling wagons carry a Tower of type SHOCK (no Tower shooting) for their cost, upgrade and
        // selection; their own component does the attacking.
        var lightning = Obj("Lightning", prefabs);
        Add<LightningEffect>(lightning);
        Particles("Spark", lightning.transform);
        var shockL2 = tower("Tower_Shock_L02", TowerType.SHOCK, TowerLevel.LEVEL2, 170, null);
        var shockL1 = tower("Tower_Shock_L01", TowerType.SHOCK, TowerLevel.LEVEL1, 120, shockL2);
        // The AoE component reuses the Tower's first muzzle, and its upgrade points at the same L2
        // template as the Tower's. L1 deals 5 damage and L2 deals 10.
        foreach (var s in new[] { shockL1, shockL2 })
            Add<ShootingAoE>(s, a =>
            {
                a.range = 4;
                a.damage = s == shockL1 ? 5 : 10;
                a.fireRate = 1;
                a.speedModifier = 0.5f;
                a.lightningPrefab = lightning;
                a.muzzle = s.GetComponent<Tower>().muzzlePositions[0];
                a.towerUpgrade = s == shockL1 ? shockL2 : null;
            });
        // No upgrade is passed, so the gatling wagon is its own top level.
        var gatling = tower("Tower_Gatling_L01", TowerType.SHOCK, TowerLevel.LEVEL1, 130, null);
        // The barrels are a child of the turret, so they follow its rotation, and the two muzzles
        // sit 0.1 to either side on the barrels.
        var barrels = Obj("Barrels", gatling.GetComponent<Tower>().partToRotate, 0, 0.3f, 0.5f);
        Add<RotateBarrel>(barrels);
        var gatlingBullet = Obj("GatlingBullet", prefabs);
        Art(gatlingBullet);
        Add<TowerBullet>(gatling, g =>
        {
            g.gimbal = gatling.GetComponent<Tower>().partToRotate;
            g.muzzles = new[] { Obj("Muzzle1", barrels.transform, 0.1f, 0, 0.2f).transform, Obj("Muzzle2", barrels.transform, -0.1f, 0, 0.2f).transform };
            // Add returns the Bullet it puts on the GatlingBullet template, so projectile refers
            // to that component rather than to the object.
            g.projectile = Add<Bullet>(gatlingBullet, b => b.speed = 20);
            g.range = 6;
            g.damagePerHit = 5;
            g.attackRate = 4;
            g.targetCheckRate = 10;
        });

        // Index i ties three arrays together: ghosts[i] builds towers[i] and is used by the
        // buyNames[i] button, in the order bullet, laser, shock, gatling. Only the L1 templates
        // and the gatling are listed here; the higher levels are referenced only through upgrades.
        var ghosts = new GameObject[4];
        var towers = new[] { bulletL1, laserL1, shockL1, gatling };
        for (int i = 0; i < 4; i++)
        {
            ghosts[i] = Obj("Ghost_" + towers[i].name, prefabs, tag: "TowerGhost");
            Art(ghosts[i]);
            var built = towers[i];
            Add<TowerGhost>(ghosts[i], g => g.towerToBuild = built);
        }

        var dust = Particles("Dust", prefabs).gameObject;
        var floating = Obj("FloatingText", prefabs);
        floating.AddComponent<TextMesh>();
        Add<FloatingText>(floating, f => { f.destroyTime = 1f; f.offset = new Vector3(0, 1, 0); f.randomizedIntensity = new Vector3(0.2f, 0.2f, 0.2f); });
        // Builds an enemy template with its own gibs template of three dynamic, gravity-driven
        // pieces spaced 0.3 apart. Health is written through Set by field name, and the other
        // EnemyHealth values are assigned in init.
        System.Func<string, float, float, Transform> enemy = (name, speed, health) =>
        {
            var gibs = Obj(name + "_Gibs", prefabs);
            Add<GibsExplosion>(gibs, g => g.explosionEffect = dust);
            for (int i = 0; i < 3; i++)
            {
                var gib = Obj("Gib" + i, gibs.transform, i * 0.3f, 0.5f, 0);
                Art(gib);
                Body(gib, false);
            }
            var go = Obj(name, prefabs, 0, 0.5f, 0, "Enemy");
            Art(go);
            Box(go, 1, 1, 1);
            Body(go);
            go.AddComponent<NavMeshAgent>();
            Add<EnemyMovement>(go, m => m.movementSpeed = speed);
            var h = Add<EnemyHealth>(go, e => { e.energyOnDeath = 10; e.explosionEffect = gibs; e.floatingTextPrefab = floating; });
            Set(h, "health", health);
            var bar = Obj("HealthBar", go.transform, 0, 1.2f, 0);
            Add<Slider>(bar, s => s.value = 1);
            Add<UIFaceCamera>(bar);
            return go.transform;
        };
        // Speed and health trade off: the basic enemy moves at 2 with 30 health, the fast one at 4
        // with 15, and the heavy one at 1 with 80.
        var basic = enemy("Enemy_Basic", 2, 30);
        var fast = enemy("Enemy_Fast", 4, 15);
        var heavy = enemy("Enemy_Heavy", 1, 80);
        // Each call makes a separate Image template for one wave icon.
        System.Func<string, GameObject> icon = name => { var i = Obj(name, prefabs); i.AddComponent<Image>(); return i; };

        // Fifty units up, looking down, shifted 3 from the grid centre toward the enemy path at z
        // = -7.
        MainCamera(0, 50, -3);
        var core = Obj("--- CORE ---");
        var sounds = Sounds(core.transform);
        var canvas = Obj("Canvas").transform;

        // The rail grid: rails on layer 8 (penalty 0) and 9 (slow, penalty 5), a NodeSelect tile over each.
        var aStar = Obj("A*");
        // The railable mask sets bits 8 and 9: 256 + 512 = 768. A 10-unit square divided by the
        // node diameter of 2 gives 5 nodes per side, which matches the five NodeCoords.
        Add<Grid>(aStar, g =>
        {
            g.railableMask = (1 << 8) | (1 << 9);
            g.gridWorldSize = new Vector2(10, 10);
            g.nodeRadius = 1;
            g.walkableRegions = new[] { new Grid.TerrainType { terrainMask = 1 << 8, terrainPenalty = 0 }, new Grid.TerrainType { terrainMask = 1 << 9, terrainPenalty = 5 } };
        });
        aStar.AddComponent<Pathfinding>();
        aStar.AddComponent<PathRequestManager>();
        foreach (int x in NodeCoords)
            foreach (int z in NodeCoords)
            {
                // Skipping (0, 0) leaves a hole in the grid, with neither a rail nor a node tile
                // there.
                if (x == 0 && z == 0) continue;
                var rail = Obj("Rail (" + x + "," + z + ")", aStar.transform, x, -0.3f, z);
                // Only the z = 4 row goes on the slow layer 9: (2, 4) is slow and (2, 2) is not.
                rail.layer = z == 4 ? 9 : 8;
                Art(rail);
                // The rail is a solid collider just below ground. The node tile above it is a
                // slightly larger trigger tagged Node.
                Box(rail, 1.6f, 0.2f, 1.6f);
                var tile = Obj("Node (" + x + "," + z + ")", aStar.transform, x, 0, z, "Node");
                Art(tile);
                Box(tile, 1.8f, 0.2f, 1.8f, true);
                // init runs inside Add, so x, z and number are read immediately. Only the tile at
                // (-4, -4) gets the laser L1 template as its prebuild, and only for numbers above
                // 1.
                Add<NodeSelect>(tile, n => n.prebuildTower = x == -4 && z == -4 && number > 1 ? laserL1 : null);
            }

        // Enemy path, home base and the wave spawner.
        var homebase = Obj("Homebase", null, 12, 0.5f, -7);
        Art(homebase);
        Box(homebase, 2, 2, 2, true);
        var health = Add<HomebaseHealth>(homebase, h => h.deathEffect = dust);
        var wp2 = Obj("Waypoint_2", null, 6, 0.5f, -7);
        var wp1 = Obj("Waypoint_1", null, -8, 0.5f, -7);
        // Both waypoints get trigger spheres of radius 1 at the path's height of 0.5.
        foreach (var wp in new[] { wp1, wp2 })
        {
            var sphere = wp.AddComponent<SphereCollider>();
            sphere.radius = 1;
            sphere.isTrigger = true;
        }
        // The chain runs from the spawn to wp1 at x -8, then wp2 at x 6, then the homebase at x
        // 12, all on z = -7. The spawner's waveTarget is wp1.
        Add<Waypoint>(wp1, w => w.nextWaypoint = wp2.transform);
        Add<Waypoint>(wp2, w => w.nextWaypoint = homebase.transform);
        var spawn = Obj("SpawnPoint", null, -16, 0, -7);
        var arrow = Obj("Arrow", spawn.transform, 0, 1, 0, active: false);
        Art(arrow);

        var playerUI = Obj("PlayerUI", canvas);
        // The energy text goes to CurrencyManager and the wave number to WaveSystem. The health
        // text and the icon display carry tags instead of being passed as references.
        var energyText = Label("EnergyText", playerUI.transform, "0");
        Label("HealthText", playerUI.transform, "10", "PlayerHealthText");
        var waveNumber = Label("WaveNumber", playerUI.transform, "1");
        Obj("IconDisplay", playerUI.transform, tag: "IconDisplay");
        var currentScore = Tmp("CurrentScore", playerUI.transform);
        var highScore = Tmp("HighScore", playerUI.transform);

        var waveSpawner = Obj("WaveSpawner");
        Add<WaveSystem>(waveSpawner, w =>
        {
            w.timeBetweenWaves = 5;
            w.waves = Waves(number, basic, fast, heavy);
            w.spawnPoints = new[] { spawn.transform };
            w.waveTarget = wp1.transform;
            w.waveNumber = waveNumber;
            w.arrow = arrow;
            w.basicIcon = icon("Icon_Basic");
            w.fastIcon = icon("Icon_Fast");
            w.tankIcon = icon("Icon_Heavy");
        });

        // In the tutorial the first upgrade's energy is won in the fight, and the second tower costs what it tops up to.
        Add<CurrencyManager>(core, c => { c.playerEnergy = number == 1 ? 230 : 300; c.textComponentEnergy = energyText; });
        var selection = core.AddComponent<SelectionManager>();
        var rangeEffect = Particles("RangeEffect", prefabs).gameObject;

        // Buying: one button per tower, locked together by the panel's GraphicRaycaster.
        var buyUI = Obj("TowerBuyUI", canvas);
        buyUI.AddComponent<GraphicRaycaster>();
        // These names must stay in the same order as ghosts and towers.
        string[] buyNames = { "BuyBulletTower", "BuyLaserTower", "BuyShockTower", "BuyGatlingTower" };
        for (int i = 0; i < 4; i++)
        {
            // Btn gets no actions because OnButtonClick belongs to the BuyTowerButton added after
            // it; that listener is attached once the component exists.
            var button = Btn(buyNames[i], buyUI.transform);
            var buy = Add<BuyTowerButton>(button.gameObject);
            buy.towerGhost = ghosts[i];
            buy.towerNameText = Label("Name", button.transform, towers[i].name);
            buy.towerCostText = Label("Cost", button.transform, "");
            buy.fillImage = Obj("Fill", button.transform).AddComponent<Image>();
            button.onClick.AddListener(buy.OnButtonClick);
        }

        // The tower panel that follows the selected wagon.
        var towerUIObj = Obj("TowerUI", canvas);
        var towerAnimator = towerUIObj.AddComponent<Animator>();
        Host.AddState(towerAnimator, "Closed", 0.3f);
        Host.AddState(towerAnimator, "Expanded", 0.3f);
        Host.AddTransition(towerAnimator, "Closed", "Expanded", "ExpandTowerUI");
        Host.AddTransition(towerAnimator, "Expanded", "Closed", "CollapseTowerUI");
        Host.AddTransition(towerAnimator, "Expanded", "Closed", "CollapseTowerUIInstant");
        Host.AddTransition(towerAnimator, "Expanded", "Closed", "CloseUI");
        Host.AddTransition(towerAnimator, "Closed", "Closed", "CloseUI"); // the closed panel takes the close set every frame
        var towerUI = Add<TowerUI>(towerUIObj, t => t.towerRangeEffect = rangeEffect);
        Btn("ToggleTowerUIButton", towerUIObj.transform, towerUI.SwitchTowerUIState);
        // The upgrade and sell buttons get no listeners here. The sell button is handed to TowerUI
        // as sellButton.
        Tmp("Label", Btn("UpgradeTowerButton", towerUIObj.transform).transform, "Up");
        var sell = Btn("SellTowerButton", towerUIObj.transform);
        Tmp("Label", sell.transform, "Recycle");
        towerUI.sellButton = sell;

        // Built before the end screen and pause menu because their buttons bind its RestartLevel,
        // LoadMenuScene and LoadNextLevel.
        var loader = Loader(canvas);
        // SaveData gets the homebase health component. Its levelScoreTextDisplay is set further
        // down, once the win background exists.
        var saveData = Add<SaveData>(Obj("SaveData"), s =>
        {
            s.homebase = health;
            s.currentScoreTextDisplay = currentScore;
            s.highScoreTextDisplay = highScore;
        });

        // End screen: its children in the order EndLevel uses them.
        var end = Obj("EndScreen", canvas);
        var endLevel = Add<EndLevel>(end, e => { e.saveData = saveData; e.playerUI = playerUI; e.towerBuyUI = buyUI; e.towerUI = towerUIObj; });
        Label("WinText", end.transform, "Level complete!").gameObject.SetActive(false);
        Label("LoseText", end.transform, "The home base has fallen.").gameObject.SetActive(false);
        Btn("EndRetryButton", end.transform, loader.RestartLevel).gameObject.SetActive(false);
        Btn("EndMenuButton", end.transform, loader.LoadMenuScene).gameObject.SetActive(false);
        var winBackground = Obj("WinBackground", end.transform, active: false);
        saveData.levelScoreTextDisplay = Tmp("LevelScore", winBackground.transform);
        var socials = Obj("Socials", end.transform, active: false);
        var endMenu = Add<EndScreenMenu>(socials);
        Btn("PlayTutorialButton", socials.transform, endMenu.OnClickLoad);
        // Created after Socials, so it comes later in child order than the menu button, even
        // though they are both end buttons.
        Btn("EndNextLevelButton", end.transform, loader.LoadNextLevel).gameObject.SetActive(false);
        Obj("LoseBackground", end.transform, active: false);

        // Pause menu (Escape or P), time controls, debug GUI.
        var pauseUI = Obj("PauseMenu", canvas, active: false);
        var pause = Add<PauseMenu>(Obj("PauseMenuController"), p => p.ui = pauseUI);
        var pauseSound = pauseUI.AddComponent<PauseMenuSound>();
        pauseUI.AddComponent<PauseWhileOpen>();
        var options = Obj("Options", pauseUI.transform, active: false);
        var confirmation = Obj("Confirmation", pauseUI.transform, active: false);
        Add<ResetPauseMenu>(pauseUI, r => { r.options = options; r.confirmation = confirmation; });
        // The pause buttons run their action first and their sound second, in the order of Btn's
        // arguments. Confirm and Restart have no sound.
        Btn("ResumeButton", pauseUI.transform, pause.Toggle, pauseSound.PlaySound);
        Btn("OptionsButton", pauseUI.transform, () => options.SetActive(true), pauseSound.PlaySound);
        Btn("CloseOptionsButton", options.transform, () => options.SetActive(false), pauseSound.CloseWindow);
        Btn("PauseMenuButton", pauseUI.transform, () => confirmation.SetActive(true), pauseSound.PlaySound);
        Btn("ConfirmMenuButton", confirmation.transform, loader.LoadMenuScene);
        Btn("PauseRestartButton", pauseUI.transform, loader.RestartLevel);

        var timeControls = Obj("TimeControls", canvas);
        var speed = timeControls.AddComponent<TimeSpeedControll>();
        Btn("SpeedUpButton", timeControls.transform, speed.SpeedUpTime);
        Btn("SlowDownButton", timeControls.transform, speed.SlowDownTime);
        Btn("ResetSpeedButton", timeControls.transform, speed.ResetTime);

        var debugToggle = Obj("DebugToggle", canvas);
        debugToggle.AddComponent<PauseGame>();
        var debugGUI = Obj("DebugGUI", debugToggle.transform, active: false);
        var toggle = Add<ToggleDebugGUI>(debugToggle, t => t.debugGUI = debugGUI);
        Btn("DebugButton", debugToggle.transform, toggle.ToggleGUI);
        // InfiniteEnergy is added to the inactive DebugGUI, so it does not wake until the GUI is
        // shown, but its SetInfinite is bound at once.
        Btn("InfiniteEnergyButton", debugGUI.transform, debugGUI.AddComponent<InfiniteEnergy>().SetInfinite);

        // Encyclopedia with the enemy details.
        var enzycObj = Obj("Enzyclopedia", canvas);
        var enzycPause = enzycObj.AddComponent<PauseGame>();
        var buttonCanvas = Obj("EnzycButtons", enzycObj.transform, active: false);
        var enzyc = Add<Enzyclopedia>(enzycObj, e =>
        {
            e.buttonCanvas = buttonCanvas;
            // Each panel's label is the entry name minus its first five characters, plus " enemy":
            // "EntryBasic" gives "Basic enemy". The panels are created active and switched off in
            // the same init.
            e.enzycArray = new[] { "EntryBasic", "EntryFast", "EntryHeavy" }.Select(n => new Enzyclopedia.EnzyclopediaEntries { panel = Label(n, enzycObj.transform, n.Substring(5) + " enemy").gameObject }).ToArray();
            foreach (var entry in e.enzycArray) entry.panel.SetActive(false);
        });
        Btn("OpenEnzycButton", enzycObj.transform, enzyc.toggleEnzyc, enzycPause.PlaySound);
        Btn("NextRightButton", buttonCanvas.transform, enzyc.nextPanelRight);
        Btn("NextLeftButton", buttonCanvas.transform, enzyc.nextPanelLeft);
        Btn("CloseEnzycButton", buttonCanvas.transform, enzyc.CloseEnzyc);
        var details = Obj("EnemyDetails", buttonCanvas.transform, tag: "EnemyDetails").AddComponent<Animator>();
        // Idle plus one state per enemy, each reached from Any on a trigger that has the state's
        // own name.
        Host.AddState(details, "Idle", 1f);
        foreach (var show in new[] { "ShowBasicOn", "ShowFastOn", "ShowTankOn" })
        {
            Host.AddState(details, show, 1f);
            Host.AddTransition(details, "Any", show, show);
        }
        var info = buttonCanvas.AddComponent<EnemyInfoAnimationTrigger>();
        Btn("ShowBasicButton", buttonCanvas.transform, info.OnClickBasicButton);
        Btn("ShowFastButton", buttonCanvas.transform, info.OnClickFastButton);
        Btn("ShowTankButton", buttonCanvas.transform, info.OnClickTankButton);

        // Placed at (-8, 0, 6), away from the grid, with the shared build effect template.
        var depot = Obj("RailDepot", null, -8, 0, 6);
        Art(depot);
        Add<TowerShaderEffects>(depot, t => t.towerBuildEffect = buildEffect);

        // Last, because Tutorial looks up the camera by the name "Main Camera" and needs the buy
        // panel and the spawner to exist.
        if (number == 1) Tutorial(canvas, buyUI, waveSpawner);
    }

    static GameObject Projectile(string name, Transform prefabs)
    {
        var go = Obj(name, prefabs);
        Art(go);
        return go;
    }

    /// <summary>Three waves (six in the tutorial level); later levels send more enemies, faster.</summary>
    static WaveSystem.Wave[] Waves(int number, Transform basic, Transform fast, Transform heavy)
    {
        // The first wave has 1 + number basic enemies: 2 in level 1 and 8 in level 7.
        System.Func<string, float, Transform[], WaveSystem.Wave> wave = (name, rate, enemies) => new WaveSystem.Wave { name = name, rate = rate, enemy = enemies };
        var first = new Transform[1 + number];
        for (int i = 0; i < first.Length; i++) first[i] = basic;
        // Wave 2 grows from three to four enemies after level 3. Wave 3's rate is 0.5 + 0.1 ×
        // number, about 0.6 in level 1 and 1.2 in level 7.
        var waves = new[]
        {
            wave("Wave 1", 1, first),
            wave("Wave 2", 1, number > 3 ? new[] { basic, fast, fast, basic } : new[] { basic, fast, basic }),
            wave("Wave 3", 0.5f + 0.1f * number, new[] { heavy, fast }),
        };
        // The tutorial level sends them twice, so it lasts until the tutorial is through.
        return number == 1 ? waves.Concat(waves).ToArray() : waves;
    }

    /// <summary>Level_01's tutorial: windows A to H, and the buttons the player presses in them.</summary>
    static void Tutorial(Transform canvas, GameObject buyUI, GameObject waveSpawner)
    {
        var go = Obj("Tutorial", canvas);
        go.AddComponent<AudioSource>();
        var tutorial = go.AddComponent<Tutorial>();
        tutorial.cameraController = GameObject.Find("Main Camera");
        tutorial.transitionSpeed = 2;
        // Equals the 150 cost of the Tower_Bullet_L02 template.
        tutorial.firstUpgradeCost = 150;
        tutorial.spawner = new[] { new Tutorial.WaveSpawner { waveSpawner = waveSpawner } };
        tutorial.towerBuyUI = buyUI;
        tutorial.placeTowerClip = Clip("placeTower", 3);
        tutorial.upgradeTowerClip = Clip("upgradeTower", 3);
        tutorial.moveTowerClip = Clip("moveTower", 3);
        tutorial.secondTowerClip = Clip("secondTower", 3);
        tutorial.text = Tmp("TutorialText", go.transform, "Welcome, commander.");
        string[] texts =
        {
            "A: Energy buys towers. Press Continue.", "B: Buy a bullet tower.", "C: Place it on a free node with a left click.",
            "D: Enemies come in 25 seconds. Skip to start now.", "E: You have enough energy: upgrade your tower.",
            "F: Select the upgraded wagon and click a node to move it.", "G: Buy and place a second bullet tower.", "H: Well done. Finish the tutorial.",
        };
        var windows = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // (char)('A' + i) names the windows A to H for i from 0 to 7. Each window starts
            // hidden and holds its text.
            windows[i] = Obj("TutorialWindow" + (char)('A' + i), go.transform, active: false);
            Label("Text", windows[i].transform, texts[i]);
        }
        tutorial.tutorialWindowA = windows[0]; tutorial.tutorialWindowB = windows[1]; tutorial.tutorialWindowC = windows[2]; tutorial.tutorialWindowD = windows[3];
        tutorial.tutorialWindowE = windows[4]; tutorial.tutorialWindowF = windows[5]; tutorial.tutorialWindowG = windows[6]; tutorial.tutorialWindowH = windows[7];
        // Only windows A, D and H get buttons. SkipTutorialButton sits outside the windows and
        // shares EndTutorial with the finish button.
        tutorial.startTutorial = Btn("TutorialContinueButton", windows[0].transform, tutorial.BuyTowerTutorial);
        Btn("TutorialSkipWaitButton", windows[3].transform, tutorial.SkipFirstEncounterText);
        tutorial.endTutorial = Btn("TutorialFinishButton", windows[7].transform, tutorial.EndTutorial);
        Btn("SkipTutorialButton", go.transform, tutorial.EndTutorial);
    }
}
