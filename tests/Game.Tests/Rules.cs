/*
 * Checks the game's rules by driving a real scene. Each test loads a scene index and feeds it
 * typed commands. It then runs frames until a condition holds and asserts on objects, node
 * occupancy, UI text, PlayerPrefs and the captured console log. Because the class inherits from
 * Game, every test starts with its own prefs file, and Load resets host state. Scene 2 holds most
 * rule cases, scene 0 shows the level buttons and total score, and scene 1 holds the tutorial.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Node.OccupyState;

/// <summary>The rules the features rest on, related cases grouped.</summary>
public class Rules : Game
{
    [Fact]
    public void AStarSearch()
    {
        Load(2);
        // Buys a bullet tower and places it at (-4,0), then selects it again and sends it to
        // (4,0), which forces a detour.
        Do("wait 0.1; press BuyBulletTower; click -4 0; wait 0.1; click -4 0; click 4 0; wait 0.05");
        var wagon = O("Tower_Bullet_L01(Clone)");
        var path = wagon.GetComponent<Unit>().path;
        // Around the missing rail at (0,0); only the turns and the target, not the start.
        Assert.Equal(new[] { V(-2, 0), V(-2, -2), V(4, -2), V(4, 0) }, path.Where((p, i) => i == 0 || p != path[i - 1]));
        // Every node on the route is reserved and turns yellow while the wagon travels, including
        // straight runs such as (0,-2) and (2,-2) that the turn filter above drops; the start
        // stays OCCUPIED and nodes off the route stay EMPTY.
        Assert.All(new[] { (-2, 0), (-2, -2), (0, -2), (2, -2), (4, -2), (4, 0) }, n => Assert.Equal((RESERVED, Color.yellow), (NodeAt(n.Item1, n.Item2), NodeColor(n.Item1, n.Item2))));
        Assert.Equal((OCCUPIED, EMPTY, EMPTY), (NodeAt(-4, 0), NodeAt(-2, 2), NodeAt(2, 2)));
        Assert.True(Until(() => wagon.transform.position == V(4, 0), 5));
        Do("wait 0.05");
        // On arrival the target becomes OCCUPIED, and the start and the passed route nodes return
        // to EMPTY.
        Assert.Equal((OCCUPIED, EMPTY, EMPTY, EMPTY), (NodeAt(4, 0), NodeAt(-4, 0), NodeAt(-2, -2), NodeAt(2, -2)));
        // Selects the laser at (-4,-4) and clicks near (4,0), which is now occupied, so the move
        // must be refused.
        Do("click -4 -4; click 4.8 0; wait 1");
        Assert.Contains("Target node is reserved/occupied", Log);
        Assert.Equal(V(-4, -4), O("Tower_Laser_L01(Clone)").transform.position);
        // A refused move reserves nothing along the route it would have taken.
        Assert.Equal((EMPTY, EMPTY), (NodeAt(-4, -2), NodeAt(2, 0)));
    }

    [Fact]
    public void AStarRefusesARouteThroughAnOccupiedNode()
    {
        Load(2);
        // The bullet tower at (-2,-4) sits between the laser and (0,-4), so the route is refused,
        // the laser stays put and (0,-4) is never reserved.
        Do("wait 0.1; press BuyBulletTower; click -2 -4; wait 0.1; click -4 -4; click 0 -4; wait 3");
        Assert.Contains("Pathing through a reserved/occupied node", Log);
        Assert.Equal((V(-4, -4), EMPTY), (O("Tower_Laser_L01(Clone)").transform.position, NodeAt(0, -4)));
    }

    [Fact]
    public void TowerCostRaisePerTowerCount()
    {
        Load(2);
        // Sells the starting laser, then opens the debug panel, turns on infinite energy and
        // closes it, so the six purchases below never run short.
        Do("wait 0.1; click -4 -4; press SellTowerButton; press DebugButton; press InfiniteEnergyButton; press DebugButton; wait 0.1");
        var cost = C<BuyTowerButton>("BuyBulletTower").towerCostText;
        var prices = new System.Collections.Generic.List<string> { cost.text };
        foreach (var (x, z) in new[] { (-2, -4), (0, -4), (2, -4), (4, -4), (-4, -2), (-2, -2) })
        {
            Do($"press BuyBulletTower; click {x} {z}; wait 0.05");
            prices.Add(cost.text);
        }
        // The first price is read before any purchase and one more after each buy. The price
        // climbs 100, 150, 220, 320, 420, 520 and stays at 520 for the seventh reading, so the
        // raise stops there.
        Assert.Equal(new[] { 100, 150, 220, 320, 420, 520, 520 }.Select(p => p + " Energy"), prices);
        Do("click -2 -2; press SellTowerButton; wait 0.05");
        // Selling down to five towers keeps 520, and selling down to four gives 420, so the price
        // follows the current tower count.
        Assert.Equal("520 Energy", cost.text);
        Do("click -4 -2; press SellTowerButton; wait 0.05");
        Assert.Equal("420 Energy", cost.text);
    }

    [Fact]
    public void ScoreKeeping()
    {
        SavedScores("scoreLevel_01=300\nscoreLevel_02=900\ntotalScore=1200\n");
        Load(2);
        Do("wait 0.1");
        var home = Object.FindObjectOfType<HomebaseHealth>();
        home.baseHealth = 8;
        SaveData.instance.CalculateScore();
        // A run that scores lower leaves the saved level best, the total and the shown high score
        // unchanged.
        Assert.Equal((900, 1200, "900"), (PlayerPrefs.GetInt("scoreLevel_02"), PlayerPrefs.GetInt("totalScore"), Txt("HighScore")));
        home.baseHealth = 10;
        SaveData.instance.CalculateScore();
        // Full health scores 1000, and the total grows only by the improvement: 1200 - 900 + 1000
        // = 1300.
        Assert.Equal((1000, 1300, "1000"), (PlayerPrefs.GetInt("scoreLevel_02"), PlayerPrefs.GetInt("totalScore"), Txt("HighScore")));
        home.baseHealth = 9.57f;
        SaveData.instance.CalculateScore();
        // A fractional health of 9.57 does not beat the stored 1000.
        Assert.Equal((1000, 1300), (PlayerPrefs.GetInt("scoreLevel_02"), PlayerPrefs.GetInt("totalScore")));
        // After totalScore is overwritten with 5000, scene 0 is still expected to show 1300.
        PlayerPrefs.SetInt("totalScore", 5000);
        Load(0);
        Do("wait 0.1");
        Assert.Equal("1300", Txt("TotalScore"));
    }

    [Fact]
    public void LevelUnlocking()
    {
        SavedScores("scoreLevel_01=100\nscoreLevel_03=50\nscoreLevel_06=1\n");
        Load(0);
        Do("wait 0.3");
        var buttons = Enumerable.Range(2, 6).Select(n => C<Button>($"Level{n}Button")).ToArray();
        // A button unlocks when the previous level has any positive score, even 1: levels 2, 4 and
        // 7 open, while 3, 5 and 6 have no prior score.
        Assert.Equal(new[] { true, false, true, false, false, true }, buttons.Select(b => b.interactable));
        // Locked buttons show the Lock image with a gray label; open ones hide it and use white.
        Assert.All(buttons, b => Assert.Equal((!b.interactable, b.interactable ? Color.white : Color.gray),
            (b.transform.Find("Lock").GetComponent<Image>().enabled, b.GetComponentInChildren<Text>().color)));
        // The host refuses a press on a locked button with a message.
        Assert.Equal("Level3Button is not interactable", Host.Press("Level3Button"));
    }

    [Fact]
    public void BuyingWithTooLittleEnergy()
    {
        Load(2);
        // With 150 energy left after the bullet tower, the gatling purchase fails: no ghost
        // appears and both refusal sounds play.
        Do("wait 0.1; press BuyBulletTower; click -2 -4; wait 0.1; press BuyGatlingTower");
        Assert.Empty(Tagged("TowerGhost"));
        Assert.Equal("150", Txt("EnergyText"));
        Assert.True(Played("notEnoughEnergy") && Played("uiCannotDo"));
        Assert.Same(C<AudioSource>("notEnoughEnergy"), SpeechVisualizer.newAudioSource);
        Do("click -4 -4; press UpgradeTowerButton; wait 0.1");
        Assert.Null(O("Tower_Laser_L02(Clone)"));
        Assert.Equal(("150", V(-4, -4)), (Txt("EnergyText"), O("Tower_Laser_L01(Clone)").transform.position));
    }

    [Fact]
    public void EndOfTheLastWave()
    {
        Load(2);
        var waves = Object.FindObjectOfType<WaveSystem>();
        waves.timeBetweenWaves = 1;
        // Two waves of one enemy each; every wave uses the scene object named after its enemy as
        // the template.
        waves.waves = new[] { "Enemy_Basic", "Enemy_Fast" }.Select(e => new WaveSystem.Wave { name = e, rate = 1, enemy = new[] { O(e).transform } }).ToArray();
        Time.timeScale = 3;
        Assert.True(Until(() => Txt("WaveNumber") == "2"));
        Assert.Equal((WaveSystem.SpawnState.COUNTING, false), (waves.state, Active("WinText")));
        // Once the last wave is out, the system waits with one enemy alive, and the win appears
        // only after that enemy is gone.
        Assert.True(Until(() => waves.state == WaveSystem.SpawnState.WAITING));
        Assert.Single(Tagged("Enemy"));
        Assert.False(Active("WinText"));
        Assert.True(Until(() => Active("WinText")));
        Assert.Empty(Tagged("Enemy"));
        Do("wait 5");
        Assert.Equal((WaveSystem.SpawnState.WINNING, "2", 0), (waves.state, Txt("WaveNumber"), Tagged("Enemy").Length));
        // The score is saved exactly once, even though WINNING lasts five more seconds.
        Assert.Single(Log.Split('\n'), l => l.Trim() == "saved");
    }

    [Fact]
    public void HomeBaseAtFiveAndAtZero()
    {
        Load(2);
        Do("wait 0.1");
        var home = Object.FindObjectOfType<HomebaseHealth>();
        home.BaseHealth = 6;
        Assert.False(Played("baseIsAboutToFall"));
        // The warning fires at 5 but not at 6, and it plays only once: dropping to 4 later adds no
        // second line.
        home.BaseHealth = 5;
        Assert.Equal(("5", true), (Txt("HealthText"), Played("baseIsAboutToFall")));
        Assert.Same(C<AudioSource>("baseIsAboutToFall"), SpeechVisualizer.newAudioSource);
        Do("wait 2");
        home.BaseHealth = 4;
        Assert.Single(Log.Split('\n'), l => l.StartsWith("♪ baseIsAboutToFall"));
        Assert.False(Active("LoseText"));
        Assert.True(Until(() => Tagged("Enemy").Length > 0, 5));
        var first = Tagged("Enemy")[0];
        // At zero the base object is destroyed, the end screen shows and the gameplay UI hides.
        home.BaseHealth = 0;
        Do("wait 0.05");
        Assert.Null(O("Homebase"));
        Assert.True(Played("baseWasDestroyed") && Active("LoseText") && Active("EndRetryButton") && Active("EndMenuButton"));
        Assert.False(Active("WinText") || Active("PlayerUI") || Active("TowerBuyUI") || Active("TowerUI"));
        // For 40 seconds after defeat no new enemy spawns and no win appears.
        Assert.False(Until(() => Active("WinText") || Tagged("Enemy").Any(e => e != first), 40));
        Assert.DoesNotContain("Exception", Log);
        // In the tutorial, unpausing spawning after defeat still produces no enemies.
        Load(1);
        Do("wait 0.1");
        Object.FindObjectOfType<HomebaseHealth>().BaseHealth = 0;
        Object.FindObjectOfType<Tutorial>().UnPauseSpawning();
        Assert.False(Until(() => Tagged("Enemy").Length > 0, 10));
    }

    [Fact]
    public void UpgradeAtTheFinalLevel()
    {
        Load(2);
        Do("wait 0.1; click -4 -4; press UpgradeTowerButton; wait 0.1");
        var final = O("Tower_Laser_L02(Clone)");
        // At level 2 the upgrade button reads FINAL and the sell button offers 100.
        Assert.Equal(("100", "FINAL", "Recycle\n100"), (Txt("EnergyText"), Txt("UpgradeTowerButton"), Txt("SellTowerButton")));
        Do("press UpgradeTowerButton; wait 0.1");
        // Neither the button nor a direct TowerUpgrade call changes anything at the final level:
        // energy, position and tower count all stay the same.
        final.GetComponent<Tower>().TowerUpgrade();
        Do("wait 0.1");
        Assert.Equal(("100", V(-4, -4)), (Txt("EnergyText"), final.transform.position));
        Assert.Single(Object.FindObjectsOfType<Tower>());
        Load(2);
        // Upgrading with the U key twice leaves a single shock wagon at (2,-4) and an L02 object
        // present.
        Do("wait 0.1; press BuyShockTower; click 2 -4; wait 0.1; key U; wait 0.1; key U; wait 0.1");
        Assert.Equal(V(2, -4), Assert.Single(Tagged("TowerWagon"), g => g.name.StartsWith("Tower_Shock")).transform.position);
        Assert.NotNull(O("Tower_Shock_L02(Clone)"));
    }
}
