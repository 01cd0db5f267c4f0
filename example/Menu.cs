/*
 * Builds the objects of two scenes: Build makes the main menu, and Concept makes a smaller scene
 * offset to z = 30 with its own templates. Build creates the camera, sounds, loader and save data
 * first. It then binds each menu button to a method of a component created just before it: level
 * choice through RotatePlanet and LevelStateController, settings through SettingsMenu, and loading
 * and quitting through small scene components and an animator. Concept wires a one-enemy template,
 * a waypoint path, three hand-written waves and a shooting gun.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Build;

/// <summary>The main menu (build index 0) and Level1Concept, the older manual-wave scene that LoadScenes adds.</summary>
public static class Menu
{
    public static void Build()
    {
        var prefabs = Obj("Prefabs", active: false).transform;
        MainCamera(0, 50, 0);
        // With a null parent, the Sounds and SpeechVisualizer objects become roots.
        Sounds(null);
        var canvas = Obj("Canvas").transform;
        var loader = Loader(canvas);
        var saveData = Add<SaveData>(Obj("SaveData"), s => s.menuTotalScore = Tmp("TotalScore", canvas));

        // The planet turns toward the chosen level and shows only its indicator, whose PlayButton loads it.
        var planet = Obj("Planet", null, 0, 0, 0);
        Art(planet);
        planet.AddComponent<SphereCollider>().radius = 3;
        planet.AddComponent<SelectionVisualiser>();
        var rotate = planet.AddComponent<RotatePlanet>();
        var indicators = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            indicators[i] = Obj("LevelIndicator" + (i + 1), canvas, active: false);
            // The copy is needed because the click lambda runs later and the for loop shares one
            // i. Capturing i directly would make every PlayButton call LoadLevel(8), since i is 7
            // when the loop ends.
            int index = i + 1;
            Label("Title", indicators[i].transform, "Level " + index);
            Btn("PlayButton", indicators[i].transform, () => loader.LoadLevel(index));
        }
        // levelIndicatorN takes indicators[N - 1].
        rotate.levelIndicator1 = indicators[0]; rotate.levelIndicator2 = indicators[1]; rotate.levelIndicator3 = indicators[2]; rotate.levelIndicator4 = indicators[3];
        rotate.levelIndicator5 = indicators[4]; rotate.levelIndicator6 = indicators[5]; rotate.levelIndicator7 = indicators[6];
        // The target is a marker 3 units out along the planet's x axis, on the surface of its
        // radius-3 collider, so it turns with the planet.
        Add<PointAtObject>(Obj("LevelPointer", canvas, 10, 10, 0), p => p.target = Obj("Marker", planet.transform, 3, 0, 0).transform);
        var levelSelect = Obj("LevelSelect", canvas);
        // choose[i] belongs to the button for level i + 1, so the two must stay in the same order.
        UnityEngine.Events.UnityAction[] choose = { rotate.RotateToLevelOne, rotate.RotateToLevelTwo, rotate.RotateToLevelThree, rotate.RotateToLevelFour, rotate.RotateToLevelFive, rotate.RotateToLevelSix, rotate.RotateToLevelSeven };
        var buttons = new Button[7];
        for (int i = 0; i < 7; i++)
        {
            buttons[i] = Btn("Level" + (i + 1) + "Button", levelSelect.transform, choose[i]);
            Label("Text", buttons[i].transform, "Level " + (i + 1));
            Obj("Lock", buttons[i].transform).AddComponent<Image>();
        }
        Btn("HideIndicatorsButton", levelSelect.transform, rotate.HideAllIndicators);
        // Only the buttons for levels 2 to 7 are passed; the level 1 button is not.
        Add<LevelStateController>(levelSelect, l =>
        {
            l.saveData = saveData;
            l.level2Button = buttons[1]; l.level3Button = buttons[2]; l.level4Button = buttons[3];
            l.level5Button = buttons[4]; l.level6Button = buttons[5]; l.level7Button = buttons[6];
        });
        // Add returns the UnlockAllLevels component, so its UnlockLevels can be bound in the same
        // statement.
        Btn("UnlockAllButton", canvas, Add<UnlockAllLevels>(levelSelect, u => u.saveData = saveData).UnlockLevels);

        var settingsObj = Obj("Settings", canvas);
        var settings = Add<SettingsMenu>(settingsObj, s => s.audioMixer = Host.NewMixer("MainMixer", "Volume"));
        // Volume runs from -80 to 0 and starts at 0.
        SliderObj("VolumeSlider", settingsObj.transform, -80, 0, 0, settings.SetVolume);
        // Quality runs from 0 to 2 and starts at 2, cast to int for SetQuality. wholeNumbers is
        // set after the value, which is already whole.
        var quality = SliderObj("QualitySlider", settingsObj.transform, 0, 2, 2, v => settings.SetQuality((int)v));
        quality.wholeNumbers = true;
        Btn("FullscreenButton", settingsObj.transform, settings.ToggleFullscreen);

        // Scene and quit controls; the menu animator's states load level 1 or quit on entering.
        var controls = Obj("MenuControls", canvas);
        Btn("ExitButton", controls.transform, controls.AddComponent<ExitGame>().CloseGame);
        Btn("QuitButton", controls.transform, controls.AddComponent<ExitGameOnClick>().Quit);
        var byIndex = controls.AddComponent<LoadSceneOnClick>();
        // The tutorial button loads build index 1 through LoadSceneOnClick, and the concept button
        // goes through LoadScenes.
        Btn("TutorialButton", controls.transform, () => byIndex.LoadByIndex(1));
        Btn("ConceptButton", controls.transform, controls.AddComponent<LoadScenes>().LoadLevelOne);
        var animator = controls.AddComponent<Animator>();
        Host.AddState(animator, "Idle", 1f);
        // The StartGame and QuitGame states carry LoadOnEnter and QuitOnEnter. Both are reached
        // from Idle only through the Start and Quit triggers that the two buttons below set.
        Host.AddState(animator, "StartGame", 1f, ScriptableObject.CreateInstance<LoadOnEnter>());
        Host.AddState(animator, "QuitGame", 1f, ScriptableObject.CreateInstance<QuitOnEnter>());
        Host.AddTransition(animator, "Idle", "StartGame", "Start");
        Host.AddTransition(animator, "Idle", "QuitGame", "Quit");
        Btn("StartGameButton", controls.transform, () => animator.SetTrigger("Start"));
        Btn("QuitGameButton", controls.transform, () => animator.SetTrigger("Quit"));

        // The terminal that types its text in and out.
        var terminal = Obj("Terminal", canvas);
        var tracking = terminal.AddComponent<StateTracking>();
        // ScreenTyping goes on the TextMeshPro object, and its message and delays are set after it
        // is added.
        var typing = Tmp("TerminalText", terminal.transform).gameObject.AddComponent<ScreenTyping>();
        typing.msg = "Incoming transmission: the rails are ours to hold.";
        typing.startDelay = 1f;
        typing.typeDelay = 0.05f;
        Btn("TerminalButton", terminal.transform, tracking.BeginMenu);

        var popup = Obj("Popup", canvas);
        var popupAnimator = popup.AddComponent<Animator>();
        Host.AddState(popupAnimator, "PopUp", 1.5f);
        popup.AddComponent<Text>().text = "Welcome back!";
        Add<PopupText>(popup, p => p.animator = popupAnimator);
        Obj("PopupTextController", canvas).AddComponent<PopupTextController>();
        Obj("RotateToLevel", canvas).AddComponent<RotateToLevel>();

        // Decoration.
        var introTower = Obj("IntroTower", null, -10, 0, -5);
        Art(introTower);
        introTower.AddComponent<IntroRotateTower>();
        var gun = Obj("IntroGun", introTower.transform, 0, 1, 0.5f);
        gun.AddComponent<ParticleSystem>();
        var shot = Obj("IntroShot", prefabs);
        Art(shot);
        shot.AddComponent<IntroBullet>();
        // Body runs inside init, so the shot template gets a dynamic Rigidbody that is passed as
        // shot. The next line finds that body and turns its gravity off.
        Add<IntroPlayParticles>(gun, p => { p.shot = Body(shot, false); p.flash = Particles("Flash", gun.transform); });
        shot.GetComponent<Rigidbody>().useGravity = false;
        var fleet = Obj("Fleet", null, 0, 10, 20);
        Art(fleet);
        fleet.AddComponent<MoveFleet>();
        Add<PlayPlanetExplosions>(Obj("PlanetExplosions"), p => { p.p1 = Particles("Explosion1", planet.transform); p.p2 = Particles("Explosion2", planet.transform); });
        var moon = Obj("Moon", null, 8, 0, 0);
        Art(moon);
        Add<Rotator>(moon, r => r.rotateSpeed = 20);
        Add<RotateWhilePaused>(Obj("LoadingIcon", canvas), r => { r.space = Space.Self; r.speed = new Vector3(0, 0, 1); });
        var wheel = Obj("Wheel", null, 10, 0, 8);
        // Body returns the Rigidbody, so gravity is switched off in the same statement. Art's
        // renderer becomes the controller's motionVectorRenderer.
        Body(wheel, false).useGravity = false;
        Add<ExampleWheelController>(wheel, w => { w.acceleration = 20; w.motionVectorRenderer = Art(wheel); });
    }

    public static void Concept()
    {
        var prefabs = Obj("ConceptPrefabs", active: false).transform;
        var gibs = Obj("Gibs", prefabs);
        Add<GibsExplosion>(gibs, g => g.explosionEffect = Particles("Dust", prefabs).gameObject);
        var enemy = Obj("Enemy_Basic", prefabs, 0, 0.5f, 0, "Enemy");
        Art(enemy);
        Box(enemy, 1, 1, 1);
        Body(enemy);
        enemy.AddComponent<NavMeshAgent>();
        Add<EnemyMovement>(enemy, m => m.movementSpeed = 2);
        // The health value is passed as the float 30f to the field that Set writes by reflection.
        Set(Add<EnemyHealth>(enemy, h => { h.explosionEffect = gibs; h.energyOnDeath = 10; }), "health", 30f);
        Obj("HealthBar", enemy.transform, 0, 1.2f, 0).AddComponent<Slider>().value = 1;

        // The scene's objects hang under this root at (0, 0, 30), so their positions are relative
        // to it: the spawn is at world (-10, 0, 30) and the end at (10, 0.5, 30).
        var root = Obj("Level1Concept", null, 0, 0, 30);
        var spawn = Obj("ConceptSpawn", root.transform, -10, 0, 0);
        var end = Obj("ConceptEnd", root.transform, 10, 0.5f, 0);
        // A child of the spawn at local (0, 0.5, 0), so it sits just above the spawn point and
        // leads straight to the end.
        var wp = Obj("ConceptWaypoint", spawn.transform, 0, 0.5f, 0);
        var sphere = wp.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        Add<Waypoint>(wp, w => w.nextWaypoint = end.transform);
        var waves = Add<Waves>(Obj("Waves", root.transform), w =>
        {
            w.waveInfo = Label("WaveInfo", root.transform, "Wave Info:");
            // Wave n holds n copies of the same enemy entry, each with a 1 s spawn delay, so the
            // waves have one, two and three enemies. Enumerable.Repeat(0, n) only supplies the
            // count.
            w.waves = new[] { 1, 2, 3 }.Select(n => new Waves.Wave
            {
                waveName = "Wave " + n,
                waveStartDelay = 1,
                spawnPoint = spawn.transform,
                enemyUnits = Enumerable.Repeat(0, n).Select(_ => new Waves.EnemyUnit { enemySpawnDelay = 1, enemyObject = enemy }).ToList(),
            }).ToArray();
        });
        // Only the level 3 projectile and the two effects are filled in on this BulletObject.
        var bullets = ScriptableObject.CreateInstance<BulletObject>();
        var projectile = Obj("Bullet_L3", prefabs);
        Art(projectile);
        bullets.bulletProjectileLevel3 = projectile;
        bullets.bulletImpactEffect = Particles("BulletImpact", prefabs).gameObject;
        bullets.bulletMuzzleEffect = Particles("MuzzleFlash", prefabs).gameObject;
        var gun = Obj("Gun", root.transform, 0, 0, 3);
        Art(gun);
        var turret = Obj("Turret", gun.transform, 0, 0.5f, 0);
        Add<Shooting>(gun, s =>
        {
            s.range = 8;
            s.partToRotate = turret.transform;
            s.muzzlePositions = new[] { Obj("Muzzle", turret.transform, 0, 0, 0.7f).transform };
            s.bulletObject = bullets;
            s.fireRate = 2;
            s.damage = 10;
            s.bulletSpeed = 25; // closes on an enemy walking at 2 (at 10 the lerp trails it by more than the 0.1 hit distance)
        });
    }
}
