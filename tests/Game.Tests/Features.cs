/*
 * Drives the example game through scripted input and checks what a player would see afterwards:
 * texts, positions, active objects, node states, sounds, scene names and saved scores. Each test
 * loads one of the example scenes by number and feeds semicolon-joined commands such as press,
 * click, move, key and wait. Outcomes without a fixed frame are polled under a time limit. Longer
 * tests raise Time.timeScale to 3 to reach late events sooner. Clicks, particle play counts and
 * the PlayerPrefs file go through the stub Host, so refused presses and data written to disk can
 * be checked directly.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static WaveSystem;

/// <summary>One test per feature of the game, driving the scenes example/ builds; each asserts the feature's visible result.</summary>
public class Features : Game
{
    [Fact]
    public void EnergyAndBuying()
    {
        Load(2);
        Do("wait 0.1");
        var buy = C<BuyTowerButton>("BuyBulletTower");
        Assert.Equal(("300", "150 Energy", Color.green), (Txt("EnergyText"), buy.towerCostText.text, buy.fillImage.color));
        // Pressing the buy button twice before placing must not charge twice: after one click,
        // energy is 150 of 300, exactly one ghost exists, and a click at x −3.2 is expected to
        // leave it at x −4.
        Do("press BuyBulletTower; press BuyBulletTower; click -3.2 -4");
        Assert.Equal("150", Txt("EnergyText"));
        Assert.Equal(V(-4, -4), Assert.Single(Tagged("TowerGhost")).transform.position);
        // This click with a third argument ends with energy back at 300 and no ghost, so it
        // cancels the pending purchase and refunds it.
        Do("click 2 -2 1; wait 0.1");
        Assert.Equal("300", Txt("EnergyText"));
        Assert.Empty(Tagged("TowerGhost"));
        Do("press BuyBulletTower; move 2 -2");
        Assert.Equal(V(2, -2), Tagged("TowerGhost")[0].transform.position);
        Do("click -2 -4; wait 0.1");
        Assert.Equal(V(-2, -4), Assert.Single(Tagged("TowerWagon"), g => g.name == "Tower_Bullet_L01(Clone)").transform.position);
        Assert.Empty(Tagged("TowerGhost"));
        // After one purchase the next price is 220, and with only 150 energy the cost is shown in
        // yellow instead of green.
        Assert.Equal(("150", "220 Energy", Color.yellow), (Txt("EnergyText"), buy.towerCostText.text, buy.fillImage.color));
        // The fill is energy over the next price: 150 / 220 ≈ 0.682, compared to three decimal
        // places.
        Assert.Equal(150 / 220f, buy.fillImage.fillAmount, 3);
    }

    [Fact]
    public void MovingAWagon()
    {
        Load(2);
        Do("wait 0.1; click -4 -4");
        var laser = O("Tower_Laser_L01(Clone)");
        Assert.Same(laser, SelectionManager.instance.currentSelection);
        // While the selected laser tower travels to (2, −4), its target node is RESERVED and
        // yellow. Two seconds later it has arrived, that node is OCCUPIED and red, and the node it
        // left is EMPTY and gray.
        Do("click 2 -4; wait 0.3");
        Assert.Equal((Node.OccupyState.RESERVED, Color.yellow), (NodeAt(2, -4), NodeColor(2, -4)));
        Do("wait 2");
        Assert.Equal(V(2, -4), laser.transform.position);
        Assert.Equal((Node.OccupyState.OCCUPIED, Color.red), (NodeAt(2, -4), NodeColor(2, -4)));
        Assert.Equal((Node.OccupyState.EMPTY, Color.gray), (NodeAt(-4, -4), NodeColor(-4, -4)));
        // A copy of the A* grid placed 20 units along x checks that node lookup follows the copy's
        // own position: (22, −4) maps to a walkable node at that point, while (20, 0) is not
        // walkable.
        var moved = Object.Instantiate(C<Grid>("A*"), V(20, 0), Quaternion.identity);
        Assert.Equal((V(22, -4), true, false), (moved.NodeFromWorldPoint(V(22, -4)).worldPosition, moved.NodeFromWorldPoint(V(22, -4)).walkable, moved.NodeFromWorldPoint(V(20, 0)).walkable));
    }

    [Fact]
    public void UpgradeAndSell()
    {
        Load(2);
        // The first click at (−2, −4) places the tower and the second selects it, so the panel
        // buttons below act on that tower.
        Do("wait 0.1; press BuyBulletTower; click -2 -4; wait 0.1; click -2 -4; press ToggleTowerUIButton");
        var ui = C<Animator>("TowerUI");
        Assert.Equal("Expanded", Host.State(ui));
        Do("press ToggleTowerUIButton");
        Assert.Equal(("Closed", "CollapseTowerUI"), (Host.State(ui), Host.Triggers(ui).Last()));
        Assert.Equal(("Up\n150", "Recycle\n50"), (Txt("UpgradeTowerButton"), Txt("SellTowerButton")));
        // Upgrading costs the 150 its label showed, taking energy from 150 to 0. The level-two
        // tower replaces the old one on the same node and stays selected.
        Do("press UpgradeTowerButton; wait 0.1");
        var up = O("Tower_Bullet_L02(Clone)");
        Assert.Null(O("Tower_Bullet_L01(Clone)"));
        Assert.Equal((V(-2, -4), "0"), (up.transform.position, Txt("EnergyText")));
        Assert.Same(up, SelectionManager.instance.currentSelection);
        Assert.Equal(("Up\n200", "Recycle\n75", Node.OccupyState.OCCUPIED), (Txt("UpgradeTowerButton"), Txt("SellTowerButton"), NodeAt(-2, -4)));
        // Selling the level-two tower returns the 75 its label showed, frees its node and closes
        // the panel.
        Do("press SellTowerButton; wait 0.1");
        Assert.Null(O("Tower_Bullet_L02(Clone)"));
        Assert.Equal(("75", Node.OccupyState.EMPTY, "Closed"), (Txt("EnergyText"), NodeAt(-2, -4), Host.State(ui)));
    }

    [Fact]
    public void Waves()
    {
        Load(2);
        Do("wait 0.1");
        var waves = Object.FindObjectOfType<WaveSystem>();
        Transform icons = O("IconDisplay").transform, spawn = O("SpawnPoint").transform;
        Assert.Equal((SpawnState.COUNTING, "1", true), (waves.state, Txt("WaveNumber"), Active("Arrow")));
        Assert.Equal(new[] { "Icon_Basic(Clone)", "Icon_Basic(Clone)", "Icon_Basic(Clone)" }, icons.Cast<Transform>().Select(t => t.name));
        // Counts only Enemy-tagged children of the spawn point, so other objects under it are
        // never counted.
        System.Func<int> spawned = () => spawn.Cast<Transform>().Count(t => t.CompareTag("Enemy"));
        Assert.True(Until(() => spawned() == 1, 5));
        Assert.Equal((SpawnState.SPAWNING, false), (waves.state, Active("Arrow")));
        // Measured from the frame in which the first enemy appeared: there is still one after 0.9
        // s and two after 1.1 s, which puts the gap between spawns inside that window.
        Do("wait 0.9");
        Assert.Equal(1, spawned());
        Do("wait 0.2");
        Assert.Equal(2, spawned());
        Time.timeScale = 3;
        Assert.True(Until(() => Txt("WaveNumber") == "2"));
        Do("wait 0.1");
        // Once wave 2 is counting down, no enemy is left under the spawn point, and the icon strip
        // has moved on, now listing a fast enemy second.
        Assert.Equal((SpawnState.COUNTING, true, 0), (waves.state, Active("Arrow"), spawned()));
        Assert.Equal(new[] { "Icon_Basic(Clone)", "Icon_Fast(Clone)", "Icon_Basic(Clone)" }, icons.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void Enemies()
    {
        Load(2);
        Assert.True(Until(() => Tagged("Enemy").Length > 0, 6));
        var enemy = Tagged("Enemy")[0];
        var move = enemy.GetComponent<EnemyMovement>();
        var health = enemy.GetComponent<EnemyHealth>();
        // A new enemy heads for Waypoint_1 with its health bar hidden, and later retargets to
        // Waypoint_2.
        Assert.Equal(O("Waypoint_1").transform, move.navTarget);
        Assert.False(enemy.transform.Find("HealthBar").gameObject.activeSelf);
        Assert.True(Until(() => move.navTarget == O("Waypoint_2").transform, 10));
        // The first hit takes health from 30 straight to 5, a single 25-point hit. Only then is
        // the bar shown, at 5 / 30 ≈ 0.167, turned within one degree of the main camera's
        // rotation.
        Assert.True(Until(() => health.Health < 30, 10));
        Assert.Equal(5, health.Health);
        var bar = enemy.transform.Find("HealthBar");
        Assert.Equal((true, 5 / 30f), (bar.gameObject.activeSelf, bar.GetComponent<Slider>().value));
        Assert.InRange(Quaternion.Angle(bar.rotation, Camera.main.transform.rotation), 0, 1);
        var text = enemy.transform.Find("FloatingText(Clone)");
        Assert.Equal("5", text.GetComponent<TextMesh>().text);
        // The damage number 5 floats about a unit above the enemy and is gone within 1.05 s.
        // Assert.False relies on Unity's Object bool conversion, which is false once the object is
        // destroyed.
        Assert.InRange(text.localPosition.y, 0.8f, 1.2f);
        Do("wait 1.05");
        Assert.False(text);
        // The enemy's death leaves dust and gibs whose rigidbodies all move upward, and energy
        // rises from 300 to 310.
        Assert.True(Until(() => !enemy, 5));
        Do("wait 0.05");
        Assert.NotNull(O("Dust(Clone)"));
        Assert.All(O("Enemy_Basic_Gibs(Clone)").GetComponentsInChildren<Rigidbody>(), r => Assert.True(r.velocity.y > 0));
        Assert.Equal("310", Txt("EnergyText"));
    }

    [Fact]
    public void HomeBase()
    {
        Load(2);
        // Selling the level's only tower leaves nothing to shoot, so the first enemy reaches the
        // base. The health text drops to 9, the enemy is destroyed a moment later, and gibs
        // remain.
        Do("wait 0.1; click -4 -4; press SellTowerButton");
        Time.timeScale = 3;
        Assert.True(Until(() => Tagged("Enemy").Length > 0));
        var first = Tagged("Enemy")[0];
        Assert.True(Until(() => Txt("HealthText") == "9"));
        Do("wait 0.1");
        Assert.False(first);
        Assert.NotNull(O("Enemy_Basic_Gibs(Clone)"));
        Assert.Equal("375", Txt("EnergyText"));
    }

    [Fact]
    public void BulletTower()
    {
        Load(2);
        // The laser tower is sold and a bullet tower is bought and placed at (−2, −4), which
        // starts with six bullet objects among its children.
        Do("wait 0.1; click -4 -4; press SellTowerButton; wait 0.1; press BuyBulletTower; click -2 -4; wait 0.1");
        var tower = O("Tower_Bullet_L01(Clone)");
        var turret = tower.transform.Find("Turret");
        Assert.Equal(6, tower.GetComponentsInChildren<Transform>().Count(t => t.name == "Bullet_L1(Clone)"));
        Assert.True(Until(() => Tagged("Enemy").Any(e => e.GetComponent<EnemyHealth>().Health < 30)));
        Assert.NotEqual(0, turret.eulerAngles.y);
        var flashes = tower.GetComponentsInChildren<ParticleSystem>().Where(p => p.name == "MuzzleFlash(Clone)").ToArray();
        Assert.Equal(2, flashes.Length);
        Assert.True(Until(() => O("Enemy_Basic_Gibs(Clone)") != null, 10));
        // Host.Plays counts every Play call, so each of the two muzzle flashes must have been
        // started at least once.
        Assert.All(flashes, f => Assert.True(Host.Plays(f) > 0));
        Do("wait 0.05");
        Assert.Equal("285", Txt("EnergyText"));
        var bullets = tower.GetComponentsInChildren<Transform>().Where(t => t.name == "Bullet_L1(Clone)").ToArray();
        System.Func<float> health = () => Tagged("Enemy").Sum(e => e.GetComponent<EnemyHealth>().Health);
        // A bullet above y −50 counts as fired here. The enemies' summed health is recorded while
        // one is.
        Assert.True(Until(() => bullets.Any(b => b.position.y > -50)));
        float before = health();
        // With range cut to zero, health still falls within a second, so a bullet that has already
        // been fired keeps going to its target.
        tower.GetComponent<Tower>().range = 0;
        Assert.True(Until(() => health() < before, 1));
    }

    [Fact]
    public void LaserTower()
    {
        Load(2);
        // The charge sound comes first, and the beam appears only after it, within 1.1 s.
        Assert.True(Until(() => Played("laserCharge"), 10));
        Assert.Null(O("LaserBeam_L1(Clone)"));
        Assert.True(Until(() => O("LaserBeam_L1(Clone)") != null, 1.1f));
        // The beam is parented under the --- CORE --- object rather than the tower, and its hit
        // leaves an enemy at 5 of 30.
        Assert.Same(O("--- CORE ---").transform, O("LaserBeam_L1(Clone)").transform.parent);
        Assert.True(Played("laserShot"));
        Assert.Contains(Tagged("Enemy"), e => e.GetComponent<EnemyHealth>().Health == 5);
    }

    [Fact]
    public void ShockTower()
    {
        Load(2);
        Do("wait 0.1; click -4 -4; press SellTowerButton; wait 0.1; press BuyShockTower; click -2 -4; wait 0.1");
        // A shocked enemy has a speed modifier of 0.5 and an agent speed of 1, half of the 2 it
        // has again once released.
        Assert.True(Until(() => Tagged("Enemy").Any(e => e.GetComponent<EnemyMovement>().movementSpeedModifier == 0.5f)));
        var enemy = Tagged("Enemy")[0];
        var lightning = C<LightningEffect>("Lightning(Clone)").transform;
        Do("wait 0.1");
        Assert.Equal(1, enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
        Assert.InRange(Vector3.Angle(lightning.forward, enemy.transform.position - lightning.position), 0, 1);
        // Health is 25 after the first hit of 5 and 20 a second later.
        Assert.Equal(25, enemy.GetComponent<EnemyHealth>().Health);
        Do("wait 1");
        Assert.Equal(20, enemy.GetComponent<EnemyHealth>().Health);
        // Selecting the tower and moving it to (−2, 0) takes the enemy out of reach, so within two
        // seconds the slow is lifted and agent speed is back to 2.
        Do("click -2 -4; click -2 0");
        Assert.True(Until(() => enemy.GetComponent<EnemyMovement>().movementSpeedModifier == 1, 2));
        Assert.Equal(2, enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
        // The U key upgrades the selected tower in place: the level-two shock tower stands where
        // the first one was moved to.
        Do("wait 1; key U; wait 0.1");
        Assert.Null(O("Tower_Shock_L01(Clone)"));
        Assert.Equal(V(-2, 0), O("Tower_Shock_L02(Clone)").transform.position);
        Do("click -2 0; click -2 -4");
        Assert.True(Until(() => Txt("EnergyText") == "265", 10));
    }

    [Fact]
    public void GatlingTower()
    {
        Load(2);
        Do("wait 0.1; click -4 -4; press SellTowerButton; wait 0.1; press BuyGatlingTower; click -2 -4; wait 0.1");
        var gatling = O("Tower_Gatling_L01(Clone)");
        var barrel = gatling.GetComponentInChildren<RotateBarrel>();
        Assert.False(barrel.isFiring);
        Assert.True(Until(() => gatling.GetComponentInChildren<Bullet>() != null));
        var bullet = gatling.GetComponentInChildren<Bullet>();
        var target = bullet.target.GetComponent<EnemyHealth>();
        // A bullet exists and the barrel is firing, yet the target is still at 30. Damage lands
        // later, within half a second, as a 5-point hit down to 25.
        Do("wait 0.06");
        Assert.Equal((30f, true), (target.Health, barrel.isFiring));
        Assert.True(Until(() => target.Health < 30, 0.5f));
        Assert.Equal(25, target.Health);
        Do("wait 0.05");
        Assert.NotEqual(Quaternion.identity, barrel.transform.localRotation);
        Assert.True(Until(() => !target, 5));
        Do("wait 0.05");
        Assert.Equal("255", Txt("EnergyText"));
    }

    [Fact]
    public void Score()
    {
        // The saved scores give a high score of 100 before play, and the level starts with a
        // current score of 1000.
        SavedScores("scoreLevel_02=100\ntotalScore=100\n");
        Load(2);
        Do("wait 0.1");
        Assert.Equal(("1000", "100"), (Txt("CurrentScore"), Txt("HighScore")));
        Time.timeScale = 3;
        Assert.True(Until(() => Active("WinText"), 200));
        var score = Txt("CurrentScore");
        Assert.Equal((score, score), (Txt("LevelScore"), Txt("HighScore")));
        // The score is the remaining health followed by two zeros, that is health × 100 (9 health
        // gives 900). It is saved under scoreLevel_02 and, beating 100, becomes the high score.
        Assert.Equal((Txt("HealthText") + "00", int.Parse(score)), (score, PlayerPrefs.GetInt("scoreLevel_02")));
        Assert.True(Active("WinBackground") && Active("EndNextLevelButton") && !Active("PlayerUI"));
    }

    [Fact]
    public void EndOfLevelAndLoading()
    {
        Load(2);
        Do("wait 0.1");
        EndLevel.instance.GameWon();
        Do("press EndNextLevelButton; wait 0.02");
        Assert.True(Active("LoadingScreen"));
        var bar = C<Slider>("ProgressBar");
        // Just after Next is pressed, the load is still in progress, strictly between 1 % and 99
        // %. 0.1 s later it is complete and waits for any key.
        Assert.InRange(bar.value, 0.01f, 0.99f);
        Do("wait 0.1");
        Assert.Equal((1f, "100 %", true), (bar.value, Txt("ProgressText"), Active("PressAnyKey")));
        Assert.Equal("Level_02", Scenes);
        // After Space the BlendOut trigger is set, but the scene is still Level_02 after 1.1 s and
        // switches to Level_03 only 0.2 s later.
        Do("key Space; wait 1.1");
        Assert.Contains("BlendOut", Host.Triggers(C<Animator>("BlendOut")));
        Assert.Equal("Level_02", Scenes);
        Do("wait 0.2");
        Assert.Equal("Level_03", Scenes);
        // Restarting from the pause menu reloads Level_03 with energy back at 300 and time at 1,
        // although a purchase was started and the game was paused.
        Do("press BuyBulletTower; key Escape; wait 0.1; press PauseRestartButton; wait 0.1");
        Assert.Equal(("Level_03", "300", 1f), (Scenes, Txt("EnergyText"), Time.timeScale));
        EndLevel.instance.GameLost();
        Do("press EndMenuButton; wait 0.2; key Space; wait 1.3");
        Assert.Equal("MainMenu", Scenes);
        Load(2);
        Do("wait 0.1");
        EndLevel.instance.GameWon();
        Do("press PlayTutorialButton; wait 0.02");
        Assert.Equal("Level_01", Scenes);
    }

    [Fact]
    public void PauseAndTime()
    {
        Load(2);
        Do("wait 0.1; key Escape");
        var waves = Object.FindObjectOfType<WaveSystem>();
        // The countdown is read while paused: a second spent in the options leaves it unchanged,
        // and resuming makes it fall again.
        var countdown = waves.waveCountdown;
        Assert.Equal((true, 0f), (Active("PauseMenu"), Time.timeScale));
        Do("press OptionsButton; wait 1");
        Assert.Equal((true, countdown), (Active("Options"), waves.waveCountdown));
        Do("press ResumeButton; wait 0.1");
        Assert.Equal((false, 1f), (Active("PauseMenu"), Time.timeScale));
        Assert.True(waves.waveCountdown < countdown);
        Do("key P");
        Assert.Equal((true, false, 0f), (Active("PauseMenu"), Active("Options"), Time.timeScale));
        // Each speed button steps by 0.1: two presses up give 1.2, and one press down gives 1.1.
        Do("key P; press SpeedUpButton; press SpeedUpButton");
        Assert.Equal(1.2f, Time.timeScale, 3);
        Do("press SlowDownButton");
        Assert.Equal(1.1f, Time.timeScale, 3);
        // Twelve steps down from 1.1 would reach −0.1, so the expected 0.1 shows the speed stops
        // there.
        Do(string.Join(";", Enumerable.Repeat("press SlowDownButton", 12)));
        Assert.Equal(0.1f, Time.timeScale, 3);
        Do("press ResetSpeedButton; press DebugButton");
        Assert.Equal((true, 0f), (Active("DebugGUI"), Time.timeScale));
        Do("press InfiniteEnergyButton; press DebugButton; press BuyLaserTower; click 2 2; wait 0.1");
        Assert.Equal((false, 1f), (Active("DebugGUI"), Time.timeScale));
        Assert.NotNull(O("Tower_Laser_L01(Clone)"));
        // With infinite energy the laser tower is still bought, and energy stays at positive
        // infinity.
        Assert.Equal(float.PositiveInfinity, CurrencyManager.instance.currentEnergy);
    }

    [Fact]
    public void Tutorial()
    {
        Load(1);
        Do("wait 0.4");
        Assert.True(Active("TutorialWindowA"));
        // At the first tutorial window the wave spawner is inactive and selling is disabled.
        Assert.False(Active("WaveSpawner") || C<Button>("SellTowerButton").enabled);
        // Host.Press returns null only when a click is taken, so a non-null reason means buying is
        // still refused at this step.
        Assert.NotNull(Host.Press("BuyBulletTower"));
        Do("press TutorialContinueButton; press BuyBulletTower");
        Assert.True(Active("TutorialWindowC") && !Active("TutorialWindowB"));
        Do("click -2 -4; wait 0.1");
        Assert.True(Active("TutorialWindowD") && !Active("TutorialWindowC"));
        Assert.NotNull(Host.Press("BuyBulletTower"));
        Do("press TutorialSkipWaitButton; wait 0.1");
        Assert.True(Active("WaveSpawner") && !Active("TutorialWindowD"));
        Time.timeScale = 3;
        // With time tripled, the next window appears within 30 s and the spawner is inactive again
        // until the tower is selected and upgraded.
        Assert.True(Until(() => Active("TutorialWindowE"), 30));
        Assert.False(Active("WaveSpawner"));
        Do("click -2 -4; press UpgradeTowerButton; wait 0.1");
        Assert.True(Active("WaveSpawner") && !Active("TutorialWindowE"));
        Assert.True(Until(() => Active("TutorialWindowF"), 30));
        Do("click -2 -4; click -2 2");
        Assert.True(Until(() => Active("TutorialWindowG"), 20));
        Assert.False(Active("TutorialWindowF"));
        Do("press BuyBulletTower; click 2 -4; wait 0.1");
        Assert.True(Active("TutorialWindowH") && !Active("TutorialWindowG"));
        Assert.True(C<Button>("SellTowerButton").enabled);
        Do("press TutorialFinishButton; wait 0.1");
        // Finishing removes the Tutorial object. On a reload, Skip does the same at once and
        // leaves buying open.
        Assert.Null(O("Tutorial"));
        Load(1);
        Do("wait 0.1; press SkipTutorialButton; wait 0.1");
        Assert.Equal((null, true), (O("Tutorial"), Active("WaveSpawner")));
        Assert.Null(Host.Press("BuyBulletTower"));
    }

    [Fact]
    public void Encyclopedia()
    {
        Load(2);
        Do("wait 0.1; press OpenEnzycButton");
        Assert.Equal((true, 0f), (Active("EntryBasic"), Time.timeScale));
        // Three presses from the first of three entries end on the last one instead of wrapping
        // round, and presses to the left likewise stop at the first entry.
        Do("press NextRightButton; press NextRightButton; press NextRightButton");
        Assert.Equal((false, false, true), (Active("EntryBasic"), Active("EntryFast"), Active("EntryHeavy")));
        Do("press NextLeftButton");
        Assert.Equal((false, true, false), (Active("EntryBasic"), Active("EntryFast"), Active("EntryHeavy")));
        Do("press NextLeftButton; press NextLeftButton");
        Assert.Equal((true, false, false), (Active("EntryBasic"), Active("EntryFast"), Active("EntryHeavy")));
        Do("press ShowFastButton; press ShowTankButton");
        Assert.Equal(new[] { "ShowFastOn", "ShowTankOn" }, Host.Triggers(C<Animator>("EnemyDetails")));
        Do("press CloseEnzycButton");
        // Opening the encyclopedia pauses the game; closing it hides the entries and buttons and
        // sets time back to 1.
        Assert.Equal((false, false, 1f), (Active("EntryBasic"), Active("EnzycButtons"), Time.timeScale));
    }

    [Fact]
    public void Sounds()
    {
        Load(2);
        Do("wait 0.1");
        Assert.True(Played("backgroundMusic"));
        Do("press BuyBulletTower; click -2 -4; wait 0.1");
        Assert.True(Played("uiTowerBuild") && Played("towerBuild"));
        Do("click -2 -4; click 2 -4; wait 0.1");
        Assert.True(Played("towerSelect") && Played("railSelect") && C<AudioSource>("railStatic").isPlaying);
        Do("wait 2");
        Assert.False(C<AudioSource>("railStatic").isPlaying);
        Do("press SellTowerButton; wait 0.1");
        Assert.True(Played("assetSold"));
        // The sell sound's AudioSource is the one SpeechVisualizer holds as newAudioSource.
        Assert.Same(C<AudioSource>("assetSold"), SpeechVisualizer.newAudioSource);
        Do("press ToggleTowerUIButton; key Escape; key Escape; press OpenEnzycButton");
        Assert.True(Played("windowOpen") && Played("uiCursorHover"));
        Time.timeScale = 3;
        Assert.True(Until(() => Played("enemyMovement") && Played("waveHasSpawned") && Played("laserCharge") && Played("studExplosion"), 20));
    }

    [Fact]
    public void ScoresAndUnlocking()
    {
        SavedScores("scoreLevel_01=700\nscoreLevel_02=500\n");
        Load(0);
        Do("wait 0.3");
        // The saved scores give 700 + 500 = 1200. With scores for levels 1 and 2, buttons 2 and 3
        // are open and button 4 is locked.
        Assert.Equal("1200", Txt("TotalScore"));
        Assert.Equal(new[] { true, true, false }, new[] { 2, 3, 4 }.Select(n => C<Button>($"Level{n}Button").interactable));
        Do("press UnlockAllButton");
        Assert.Equal("1207", Txt("TotalScore"));
        // Setting Host.PrefsPath makes PlayerPrefs reread the file, so the reload below checks
        // what was written to disk, not the values kept in memory.
        Host.PrefsPath = Prefs;
        Load(0);
        Do("wait 0.3");
        Assert.Equal("1207", Txt("TotalScore"));
        Assert.All(Enumerable.Range(2, 6), n => Assert.True(C<Button>($"Level{n}Button").interactable));
    }

    [Fact]
    public void LevelSelect()
    {
        Load(0);
        Do("wait 0.1; press Level2Button; press Level1Button");
        Assert.Equal(new[] { 1 }, Enumerable.Range(1, 7).Where(n => Active("LevelIndicator" + n)));
        var planet = O("Planet").transform;
        var target = Quaternion.Euler(-21.023f, 0, -15.224f);
        float before = Quaternion.Angle(planet.rotation, target);
        Do("wait 3");
        // Within three seconds the planet closes at least three quarters of its angle to the
        // chosen level's target rotation.
        Assert.InRange(Quaternion.Angle(planet.rotation, target), 0, before / 4);
        var marker = O("Marker").transform.position;
        Assert.InRange(Vector3.Angle(O("LevelPointer").transform.right, new Vector3(marker.x - 10, marker.z - 10, 0)), 0, 1);
        Do("press HideIndicatorsButton");
        Assert.DoesNotContain(Enumerable.Range(1, 7), i => Active("LevelIndicator" + i));
    }

    [Fact]
    public void Settings()
    {
        Load(0);
        bool full = Screen.fullScreen;
        // A press with a number sets a slider instead of clicking a button: volume −20 reaches the
        // audio mixer's Volume, quality 0 is applied, and fullscreen flips.
        Do("wait 0.1; press VolumeSlider -20; press QualitySlider 0; press FullscreenButton");
        Assert.True(C<SettingsMenu>("Settings").audioMixer.GetFloat("Volume", out float volume));
        Assert.Equal((-20f, 0, !full), (volume, QualitySettings.GetQualityLevel(), Screen.fullScreen));
        Do("press QualitySlider 2; press FullscreenButton");
        Assert.Equal((2, full), (QualitySettings.GetQualityLevel(), Screen.fullScreen));
    }

    [Fact]
    public void SceneAndQuitControls()
    {
        // Each menu button is tried on a fresh main menu. The concept button's expected value
        // lists two scenes.
        foreach (var (button, scenes) in new[] { ("TutorialButton", "Level_01"), ("StartGameButton", "Level_01"), ("ConceptButton", "MainMenu,Level1Concept") })
        {
            Load(0);
            Do("wait 0.1; press " + button + "; wait 0.05");
            Assert.Equal(scenes, Scenes);
        }
        foreach (var button in new[] { "ExitButton", "QuitButton", "QuitGameButton" })
        {
            Load(0);
            Do("wait 0.1; press " + button + "; wait 0.05");
            Assert.True(Host.QuitRequested, button);
        }
    }

    [Fact]
    public void MenuTexts()
    {
        Load(0);
        var text = C<TMP_Text>("TerminalText");
        string msg = C<ScreenTyping>("TerminalText").msg;
        Do("wait 0.9");
        // Nothing is typed for the first 0.9 s; once 10 characters show, 0.05 s later there are
        // exactly 11.
        Assert.Equal("", text.text);
        Assert.True(Until(() => text.text.Length == 10, 1));
        Do("wait 0.05");
        Assert.Equal(msg.Substring(0, 11), text.text);
        Assert.True(Played("tutorialSound"));
        Do("wait 3");
        Assert.Equal(msg, text.text);
        Do("press TerminalButton; wait 4; press TerminalButton; wait 0.5");
        // xUnit's StartsWith takes the expected start first, so this checks that the shown text is
        // a prefix of msg, with characters erased from the end.
        Assert.StartsWith(text.text, msg);
        // Half a second after the second press, between 1 and msg.Length − 5 characters remain,
        // and the text is empty within three seconds.
        Assert.InRange(text.text.Length, 1, msg.Length - 5);
        Assert.True(Until(() => text.text == "", 3));
        // Before a level is chosen, the tip is empty and the loading image has no sprite. Choosing
        // and playing picks one tip and one sprite from the configured lists.
        Assert.Equal(("", null), (Txt("Tip"), O("LoadingBackground").GetComponentInChildren<Image>(true).sprite));
        Do("press Level1Button; press PlayButton");
        Assert.Contains(Txt("Tip"), C<RandomTooltips>("Tip").tips);
        Assert.Contains(O("LoadingBackground").GetComponentInChildren<Image>().sprite, C<RandomBackground>("LoadingBackground").sprite);
    }

    [Fact]
    public void ManualWavesAndOldGun()
    {
        Load(0);
        Do("press ConceptButton; wait 0.1; key Space");
        // Space starts the next wave by hand, and the info text names the wave and its remaining
        // enemy count.
        Assert.Contains("Current Wave: Wave 1 - \n - Enemies remaining: 1", Txt("WaveInfo"));
        Assert.True(Until(() => Tagged("Enemy").Length == 1, 2.5f));
        var enemy = Tagged("Enemy")[0];
        Assert.True(Until(() => enemy.GetComponent<EnemyHealth>().Health == 20, 6));
        Assert.True(Until(() => !enemy, 6));
        Do("key Space");
        Assert.Contains("Current Wave: Wave 2 - \n - Enemies remaining: 2", Txt("WaveInfo"));
        Do("key Space; key Space");
        Assert.Equal(2, C<Waves>("Waves").currentWaveIndex);
        Assert.Contains("Current Wave: Wave 3 - ", Txt("WaveInfo"));
        // Reloading the menu and the concept scene starts again from wave 1.
        Load(0);
        Do("press ConceptButton; wait 0.1; key Space");
        Assert.Contains("Current Wave: Wave 1 - ", Txt("WaveInfo"));
    }

    [Fact]
    public void DecorationAndEffects()
    {
        Load(0);
        Do("wait 0.1");
        Transform tower = O("IntroTower").transform, fleet = O("Fleet").transform, moon = O("Moon").transform, icon = O("LoadingIcon").transform;
        var (towerTurn, fleetAt, moonTurn, iconTurn) = (tower.rotation, fleet.position, moon.rotation, icon.rotation);
        Do("wait 7");
        // The tower and the moon each turned 140° in 7 s, 20° a second, and the fleet moved 0.7
        // units, 0.1 a second.
        Assert.Equal(140, Quaternion.Angle(towerTurn, tower.rotation), 0);
        Assert.Equal(140, Quaternion.Angle(moonTurn, moon.rotation), 0);
        Assert.Equal(0.7f, Vector3.Distance(fleetAt, fleet.position), 2);
        // The loading icon turns 350 × 1.1 = 385° in that time. Quaternion.Angle gives the
        // smallest angle between the rotations, so the expected value is 385 − 360 = 25°.
        Assert.Equal(350 * 1.1f - 360, Quaternion.Angle(iconTurn, icon.rotation), 0);
        var shots = Host.AllObjects.Where(g => g.name == "IntroShot(Clone)").ToArray();
        Assert.InRange(shots.Length, 5, 11);
        Assert.Equal(10, shots[0].GetComponent<Rigidbody>().velocity.magnitude, 2);
        Assert.True(Host.Plays(C<ParticleSystem>("IntroGun")) > 0 && Host.Plays(C<ParticleSystem>("Flash")) > 0);
        Assert.Equal((1, 0), (Host.Plays(C<ParticleSystem>("Explosion1")), Host.Plays(C<ParticleSystem>("Explosion2"))));
        Assert.Null(O("Popup"));
        Do("move 20 20; move 0 0");
        // Hovering the planet tints it cyan, a click turns it (0, 0.9, 0) green, and moving away
        // sets it back to white.
        Assert.Equal(Color.cyan, C<Renderer>("Planet").material.color);
        Do("click 0 0");
        Assert.Equal(new Color(0, 0.9f, 0), C<Renderer>("Planet").material.color);
        Do("move 20 20");
        Assert.Equal(Color.white, C<Renderer>("Planet").material.color);
        Load(2);
        Do("wait 0.5");
        var depot = C<Renderer>("RailDepot").material;
        Assert.InRange(depot.GetFloat("_height"), -0.9f, 1);
        Do("click -4 -4; wait 0.05");
        // This material is kept and read again after the next click, so the new values must be set
        // on this same instance. Selected, it has _EdgeSpread 15 and _Power 2; deselected, 0 and
        // 15.
        var laser = O("Tower_Laser_L01(Clone)").GetComponent<Renderer>().material;
        Assert.Equal((15f, 2f), (laser.GetFloat("_EdgeSpread"), laser.GetFloat("_Power")));
        Do("click 4 -20; wait 0.05");
        Assert.Equal((0f, 15f), (laser.GetFloat("_EdgeSpread"), laser.GetFloat("_Power")));
    }

    [Fact]
    public void PostProcessingHelpers()
    {
        var factory = new UnityEngine.PostProcessing.MaterialFactory();
        // The factory returns one cached material per shader name, named with a PostFX prefix.
        var material = factory.Get("Standard");
        Assert.Same(material, factory.Get("Standard"));
        Assert.Equal("PostFX - Standard", material.name);
        // Shader.Find returns null for a name not registered through Host.AddShader, and the
        // factory is expected to throw ArgumentException then.
        Assert.Throws<System.ArgumentException>(() => factory.Get("Hidden/Missing"));
        Load(0);
        factory.Dispose();
        Do("wait 0.02; key UpArrow 1");
        // Unity's Object == null is true for a destroyed object, so this checks that Dispose
        // destroyed the material, while Assert.Null would only test the reference.
        Assert.True(material == null);
        var wheel = C<Renderer>("Wheel").material;
        Assert.Equal(0.2f, wheel.GetFloat("_MotionAmount"), 1);
        Do("key UpArrow 1");
        // Further UpArrow adds only 0.05, so the amount tops out at 0.25. DownArrow then drives it
        // down to about −0.2.
        Assert.Equal(0.25f, wheel.GetFloat("_MotionAmount"));
        Do("key DownArrow 3");
        Assert.Equal(-0.2f, wheel.GetFloat("_MotionAmount"), 1);
    }
}
