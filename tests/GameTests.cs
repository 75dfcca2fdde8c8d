/*
 * Runs the game end to end through the host. Each test starts a level with Host.Start and feeds it
 * text commands one at a time through Host.Command. It then checks PlayerPrefs, GUI objects found
 * by name, components on cars found by tag, and the engine's log, level and quit flag. The
 * constructor wipes PlayerPrefs before each test, and the assembly attribute runs the tests one at
 * a time because the host, engine and preferences are static state that all tests share. Play, Do,
 * Race and Lap build up the commands, while Label, Text, Texture, Car and FrontLeft read the
 * results back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a level that the host builds and plays it with the host's commands, from fresh PlayerPrefs.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new GameTests for each test, so this runs before every test. A test that
    /// seeds PlayerPrefs does so after this and before Play.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Host.Start loads the level before any command runs. A later Do carries on in the same level,
    /// while a second Play reloads from scratch but keeps whatever PlayerPrefs hold by then.
    /// </summary>
    static void Play(string level, params string[] commands)
    {
        Host.Start(level);
        Do(commands);
    }

    static void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Command(command);
    }

    /// <summary>
    /// 3.1 seconds is past the traffic light: RaceStartsAfterTheTrafficLight sees the player car
    /// disabled at 1.1 s and enabled at 3.1 s. The Track5 tests also seed SelectedTrack 4 before
    /// calling this.
    /// </summary>
    static void Race(string level = "Track1") => Play(level, "wait 3.1");
    /// <summary>
    /// One full lap visits the three intermediate checkpoints in order and then Checkpoint_0, the
    /// finish line, last.
    /// </summary>
    static void Lap(string car) => Do($"move {car} Checkpoint_1", $"move {car} Checkpoint_2", $"move {car} Checkpoint_3", $"move {car} Checkpoint_0");
    static GUIText Label(string name) => GameObject.Find(name).GetComponent(typeof(GUIText)) as GUIText;
    static string Text(string name) => Label(name).text;
    /// <summary>
    /// Reads the name of the texture a GUITexture shows, which tells button states (Race or
    /// RaceOver) and track pictures apart.
    /// </summary>
    static string Texture(string name) => GameObject.Find(name).guiTexture.texture.name;
    /// <summary>
    /// Finds a car by its tag, Player or Enemy, through Host.Find and returns its component of type
    /// T.
    /// </summary>
    static T Car<T>(string tag) where T : Component => Host.Find(tag).GetComponent(typeof(T)) as T;
    /// <summary>
    /// The front-left wheel collider under the car's WheelColliders child, where steerAngle and
    /// motorTorque are read.
    /// </summary>
    static WheelCollider FrontLeft(string tag) => Host.Find(tag).transform.Find("WheelColliders/FL").GetComponent(typeof(WheelCollider)) as WheelCollider;

    [Fact]
    public void FirstLaunchGivesMoneyAndGoesToTheMenu()
    {
        // With no Money key, the splash screen grants 2000 and records the device type within 0.1
        // s. One second later the main menu has loaded.
        Play("Splash", "wait 0.1");
        Assert.Equal(2000, PlayerPrefs.GetInt("Money"));
        Assert.Equal("Big", PlayerPrefs.GetString("DeviceType"));
        Assert.False(iPhoneSettings.screenCanDarken);
        Do("wait 1");
        Assert.Equal("MainMenu", Engine.level);
    }

    [Fact]
    public void FirstLaunchMoneyIsGivenOnce()
    {
        // A Money value that is already stored, here 50, must be left as it is.
        PlayerPrefs.SetInt("Money", 50);
        Play("Splash", "wait 0.1");
        Assert.Equal(50, PlayerPrefs.GetInt("Money"));
    }

    [Fact]
    public void FadesInAndLoadsTheLevelOneSecondAfterFadingOut()
    {
        // After 1 s the fade-in has reached alpha 0, checked to 3 decimals. Escape starts the
        // fade-out, which is close to opaque at 0.9 s while the old level is still loaded, and the
        // new level loads at 1.0 s.
        Play("Help_iOS", "wait 1");
        Assert.Equal(0, GUI.color.a, 3);
        Do("key Escape", "wait 0.9");
        Assert.Equal("Help_iOS", Engine.level);
        Assert.True(GUI.color.a > 0.9f);
        Do("wait 0.1");
        Assert.Equal("MainMenu", Engine.level);
    }

    [Fact]
    public void ButtonsAnswerMouseAndTouch()
    {
        Play("MainMenu", "click AppStore");
        Assert.Contains("opens itms-apps://farm-kart", Engine.log);
        Do("hover Race");
        Assert.Equal("RaceOver", Texture("Race"));
        Do("leave Race");
        Assert.Equal("Race", Texture("Race"));
        // A touch that begins and ends at (512, 460) acts on the Race button like a click: it
        // plays the click sound and, after the one-second fade, loads TrackSelection.
        Do("touch 512 460 began", "touch 512 460 ended", "wait 1");
        Assert.Contains("Race plays Click", Engine.log);
        Assert.Equal("TrackSelection", Engine.level);
    }

    [Fact]
    public void MainMenuScalesToTheScreenOpensTheDashboardAndHelpAndQuits()
    {
        PlayerPrefs.SetString("DeviceType", "Big");
        // With DeviceType Big at 2048 x 1536, the menu hides the AppStore and Android buttons,
        // makes the title 256 wide and uses the Caption2x font.
        Host.Start("MainMenu", "-screen-width", "2048", "-screen-height", "1536");
        Do("wait 0.1");
        Assert.Null(GameObject.Find("AppStore"));
        Assert.Null(GameObject.Find("Android"));
        Assert.Equal(256, GameObject.Find("Title").guiTexture.pixelInset.width);
        Assert.Equal("Caption2x", Label("Caption").font.name);
        Do("click OpenFeint");
        Assert.Contains("OpenFeint: the dashboard would open", Engine.log);
        Do("click Help", "wait 1");
        Assert.Equal("Help_iOS", Engine.level);
        // Play reloads MainMenu, and Escape there sets the quit flag instead of loading a level.
        Play("MainMenu", "key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HelpAndDemoGoBackToTheMenu()
    {
        Play("Help_iOS", "key Escape", "wait 1");
        Assert.Equal("MainMenu", Engine.level);
        Play("Demo", "click Demo");
        Assert.Equal("MainMenu", Engine.level);
    }

    [Fact]
    public void TrackSelectionRacesTheTrackShown()
    {
        // UnLockedTrack 2 opens on the track whose texture is Track3, because indices start at 0
        // and names start at 1. LeftArrow moves to index 1, which is stored as SelectedTrack, and
        // Race then loads Track2.
        PlayerPrefs.SetInt("UnLockedTrack", 2);
        Play("TrackSelection", "wait 0.1");
        Assert.Equal("Track3", Texture("Tracks"));
        Do("click LeftArrow", "click Race", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedTrack"));
        Assert.Equal("Track2", Engine.level);
    }

    [Fact]
    public void TracksAreLockedUntilUnlockedAndTrack7IsNotAvailable()
    {
        // Fresh prefs leave only index 0 open, so RightArrow shows Track2 with no Race button.
        // With 6 unlocked the screen opens on Track7. RightArrow then wraps to Track1, and
        // LeftArrow wraps back to Track7, which still has no Race button.
        Play("TrackSelection", "wait 0.1", "click RightArrow");
        Assert.Equal("Track2", Texture("Tracks"));
        Assert.Null(GameObject.Find("Race"));
        PlayerPrefs.SetInt("UnLockedTrack", 6);
        Play("TrackSelection", "wait 0.1", "click RightArrow");
        Assert.Equal("Track1", Texture("Tracks"));
        Assert.NotNull(GameObject.Find("Race"));
        Do("click LeftArrow");
        Assert.Equal("Track7", Texture("Tracks"));
        Assert.Null(GameObject.Find("Race"));
    }

    [Fact]
    public void CarStoreSellsTheNextCar()
    {
        // With 12,000 held and the first car offered at 10,000, Result shows 2,000. The 20,000 car
        // is out of reach, so Next hides Buy. Buying car 1 leaves 12,000 - 10,000 = 2,000, marks
        // Car1 as owned and selects it, and the store returns to the menu after a second.
        PlayerPrefs.SetInt("Money", 12000);
        Play("CarStore", "wait 0.1");
        Assert.Equal(("10,000", "2,000"), (Text("Price"), Text("Result")));
        Assert.Equal(-4, Camera.main.transform.position.x, 2);
        Do("click Next");
        Assert.Equal("20,000", Text("Price"));
        Assert.Null(GameObject.Find("Buy"));
        Do("click Prev", "click Buy");
        Assert.Equal((2000, 1, 1), (PlayerPrefs.GetInt("Money"), PlayerPrefs.GetInt("Car1"), PlayerPrefs.GetInt("SelectedCar")));
        Assert.Contains("OpenFeint: car 1 acquired", Engine.log);
        Do("wait 1");
        Assert.Equal("MainMenu", Engine.level);
    }

    [Fact]
    public void CarStoreWrapsAndSellsNeitherTheCurrentCarNorAnUnaffordableOneAndAnOwnedCarIsFree()
    {
        // The store opens on the selected car 3 at 40,000 and shows no Buy, even though 100,000
        // would cover it. Next shows the 5,000 car and then car 1, which is owned through Car1 =
        // 1. Buying car 1 charges nothing and only selects it.
        PlayerPrefs.SetInt("Money", 100000);
        PlayerPrefs.SetInt("SelectedCar", 3);
        PlayerPrefs.SetInt("Car1", 1);
        Play("CarStore", "wait 0.1");
        Assert.Equal("40,000", Text("Price"));
        Assert.Null(GameObject.Find("Buy"));
        Do("click Next");
        Assert.Equal("5,000", Text("Price"));
        Assert.NotNull(GameObject.Find("Buy"));
        Do("click Next", "click Buy");
        Assert.Equal((100000, 1), (PlayerPrefs.GetInt("Money"), PlayerPrefs.GetInt("SelectedCar")));
    }

    [Fact]
    public void WorkshopSellsUpgrades()
    {
        // Upgrade keys are Upgrade{car}-{item}. Item2 at level 0 costs 200, so money drops from
        // 2000 to 1800 and the level becomes 1. After that the price reads 400, the texture is
        // Level2 and the wheel material is Tyre1. Item4 at level 4 shows no Plus4, and clicking
        // Item3, already at 5, leaves both money and level unchanged.
        PlayerPrefs.SetInt("Money", 2000);
        PlayerPrefs.SetInt("Upgrade0-4", 4);
        PlayerPrefs.SetInt("Upgrade0-3", 5);
        Play("Workshop", "wait 0.1", "hover Item2");
        Assert.Equal("$ 200", Text("Price"));
        // OpenFeintScript.unlocked is static and is not cleared by the constructor, so this only
        // checks that the id is somewhere in the set by this point.
        Assert.Contains("831242", OpenFeintScript.unlocked);
        Do("click Item2", "wait 0.1");
        Assert.Equal((1800, 1), (PlayerPrefs.GetInt("Money"), PlayerPrefs.GetInt("Upgrade0-2")));
        Assert.Equal(("$ 400", "1,800", "Level2"), (Text("Price"), Text("Money"), Texture("Item2")));
        Assert.Equal("Tyre1", GameObject.Find("Workshop").transform.Find("Car0(Clone)/FL/Wheel").GetComponent<Renderer>().material.name);
        Assert.Null(GameObject.Find("Plus4"));
        Do("click Item3");
        Assert.Equal((1800, 5), (PlayerPrefs.GetInt("Money"), PlayerPrefs.GetInt("Upgrade0-3")));
    }

    [Fact]
    public void WorkshopPricesGrowWithCarAndLevelAndAnUnaffordableClickBuysNothing()
    {
        // For car 1, Item0 at level 2 costs 1200, more than the 1000 held. Plus0 is therefore
        // hidden, Plus1 still shows, and the click changes nothing.
        PlayerPrefs.SetInt("Money", 1000);
        PlayerPrefs.SetInt("SelectedCar", 1);
        PlayerPrefs.SetInt("Upgrade1-0", 2);
        Play("Workshop", "wait 0.1", "hover Item0");
        Assert.Equal("$ 1200", Text("Price"));
        Assert.Null(GameObject.Find("Plus0"));
        Assert.NotNull(GameObject.Find("Plus1"));
        Do("click Item0");
        Assert.Equal((1000, 2), (PlayerPrefs.GetInt("Money"), PlayerPrefs.GetInt("Upgrade1-0")));
    }

    [Fact]
    public void RaceStartsAfterTheTrafficLight()
    {
        // Car 2 with Item0 at level 3 and Item3 at level 1 gets 91 torque and 4 tomatoes, while
        // the Track1 opponents keep 65. At 1.1 s the light is red, four cars exist and the player
        // car is still disabled.
        PlayerPrefs.SetInt("SelectedCar", 2);
        PlayerPrefs.SetInt("Upgrade2-0", 3);
        PlayerPrefs.SetInt("Upgrade2-3", 1);
        Play("Track1", "wait 1.1");
        Assert.Equal(4, Engine.objects.Count(g => g.GetComponent(typeof(CarBehaviour))));
        Assert.Equal("Red", Texture("TrafficLight"));
        Assert.Equal("1 / 3 Laps", Text("Lap"));
        Assert.False(Car<CarBehaviour>("Player").enabled);
        Do("wait 2");
        Assert.Contains("TrafficLight plays Start", Engine.log);
        Assert.True(Car<CarBehaviour>("Player").enabled);
        Assert.Equal(91, Car<CarBehaviour>("Player").engineTorque);
        Assert.Equal("4", Text("Tomatoes"));
        Assert.Equal(65, Car<CarBehaviour>("Enemy").engineTorque);
    }

    [Fact]
    public void OpponentsAndLapsFollowTheSelectedTrack()
    {
        // On Track5 (SelectedTrack 4) the race lasts one lap, and the opponents get 105 torque and
        // 12 bullets.
        PlayerPrefs.SetInt("SelectedTrack", 4);
        Race("Track5");
        Assert.Equal("1 / 1 Laps", Text("Lap"));
        Assert.Equal(105, Car<CarBehaviour>("Enemy").engineTorque);
        Assert.Equal(12, Car<FighterBehaviour>("Enemy").GetBullets());
    }

    [Fact]
    public void PlayerSteersFullThrottleAndBrakes()
    {
        // Full right input gives steer 25 and motor torque 65, and at speed 30 the steer falls to
        // about 15. Braking gives -32.5, which is 65 halved and reversed, and releasing the brake
        // restores 65. Moving onto the opponent plays the collision sound.
        Race();
        Do("axis Horizontal 1");
        Assert.Equal((25f, 65f), (FrontLeft("Player").steerAngle, FrontLeft("Player").motorTorque));
        Do("push Player 30", "wait 0.1");
        Assert.Equal(15, FrontLeft("Player").steerAngle, 1);
        Do("press Brake");
        Assert.Equal(-32.5f, FrontLeft("Player").motorTorque);
        Do("release Brake", "move Player Enemy");
        Assert.Equal(65, FrontLeft("Player").motorTorque);
        Assert.Contains("Car0(Clone) plays Collision", Engine.log);
    }

    [Fact]
    public void OpponentsSteerToTheCheckpointBackUpAndThrow()
    {
        // The opponent starts with negative steer, reverses after 1.5 s and drives forward again
        // after 2 s. With the player at (9, 0, 20) its bullets drop to 1 and the player's yaw
        // changes. With the player at (9, 0, -20) it uses its grenade and an egg appears. Facing
        // 270 at (0, 0, 56), it steers the full 25.
        Race();
        Assert.True(FrontLeft("Enemy").steerAngle < 0);
        Do("wait 1.5");
        Assert.True(FrontLeft("Enemy").motorTorque < 0);
        Do("wait 0.5");
        Assert.True(FrontLeft("Enemy").motorTorque > 0);
        Do("move Player 9 0 20", "wait 4");
        Assert.Equal(1, Car<FighterBehaviour>("Enemy").GetBullets());
        Assert.NotEqual(0, Host.Find("Player").transform.rotation.eulerAngles.y);
        Do("move Player 9 0 -20", "wait 4");
        Assert.Equal(0, Car<FighterBehaviour>("Enemy").GetGranades());
        Assert.NotNull(GameObject.Find("Egg(Clone)"));
        Host.Find("Enemy").transform.rotation = Quaternion.Euler(0, 270, 0);
        Do("move Enemy 0 0 56");
        Assert.Equal(25, FrontLeft("Enemy").steerAngle);
    }

    [Fact]
    public void TomatoesAndEggsWithinAmmoAndHeatRefilledEachLap()
    {
        // Two Fire1 presses in one step leave 1 tomato. Further throws with Shoot, Fire2 and Bomb
        // bring both counts to 0, yet only two Tomato clones exist. A finished lap refills the
        // counts to 2 tomatoes and 1 egg. A throw from (3, 0, -15) then hits, which turns the
        // opponent standing at x 3.
        Race();
        Do("button Fire1", "button Fire1", "wait 0.1");
        Assert.Equal("1", Text("Tomatoes"));
        Do("wait 0.5", "click Shoot", "click Shoot", "wait 0.5", "button Fire2", "click Bomb");
        Assert.Equal(("0", "0"), (Text("Tomatoes"), Text("Eggs")));
        Assert.Equal(2, Engine.objects.Count(g => g.name == "Tomato(Clone)"));
        Lap("Player");
        Do("wait 0.1");
        Assert.Equal(("2", "1"), (Text("Tomatoes"), Text("Eggs")));
        Do("move Player 3 0 -15", "button Fire1", "wait 1.5");
        Assert.Contains("Car0(Clone)was hitted", Engine.log);
        Assert.NotEqual(0, Engine.objects.First(g => g.tag == "Enemy" && g.transform.position.x == 3).transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void GrassPushesSlowZonesSlowAndAnimalsCount()
    {
        // On Track5 the lawn plays Turbo and keeps the player above 5 after a push of 5. A Reduce
        // zone keeps an opponent pushed to 20 under 16. Two chickens and one pig show as 320 and
        // 160 five seconds after the single lap.
        PlayerPrefs.SetInt("SelectedTrack", 4);
        Race("Track5");
        Do("move Player Lawn", "push Player 5", "wait 0.5");
        Assert.Contains("Car0(Clone) plays Turbo", Engine.log);
        Assert.True(Host.Find("Player").rigidbody.velocity.magnitude > 5);
        Do("move Enemy Reduce", "push Enemy 20", "wait 0.2");
        Assert.True(Host.Find("Enemy").rigidbody.velocity.magnitude < 16);
        Do("move Player Chicken", "move Player Pig", "move Player Chicken");
        Lap("Player");
        Do("wait 5");
        Assert.Equal(("320", "160"), (Text("ChickenBonus"), Text("PigBonus")));
    }

    [Fact]
    public void RaceHUDShowsPositionLapTimeAndWrongWay()
    {
        // One second into the race the player is 1st of 4, and the lap time reads 00:01:03, which
        // is 1.03 s as mm:ss:hh. An opponent reaching Checkpoint_1 first drops the player to 2nd.
        // After Checkpoint_2, a push of 5 shows WrongWay.
        Race();
        Do("wait 1");
        Assert.Equal(("1st / 4", "00:01:03"), (Text("Position"), Text("LapTime1")));
        Do("move Enemy Checkpoint_1");
        Assert.Equal("2nd / 4", Text("Position"));
        Do("move Player Checkpoint_1", "move Player Checkpoint_2");
        Assert.Null(GameObject.Find("WrongWay"));
        Do("push Player 5", "wait 0.1");
        Assert.NotNull(GameObject.Find("WrongWay"));
    }

    [Fact]
    public void PositionCountsTheFinishLineAsTheLastCheckpoint()
    {
        // Checkpoint_0 counts as the last checkpoint. The player, past checkpoints 1 and 2 and
        // standing beyond them, therefore ranks 2nd behind the opponent, which is at checkpoint 3.
        Race();
        Do("move Enemy Checkpoint_1", "move Enemy Checkpoint_2", "move Enemy Checkpoint_3");
        Do("move Player Checkpoint_1", "move Player Checkpoint_2", "move Player 60 0 0", "wait 0.1");
        Assert.Equal("2nd / 4", Text("Position"));
    }

    [Fact]
    public void LapsAreCountedAtTheFinishLineInOrderAndTimedAsMinutesSecondsHundredths()
    {
        // Checkpoints taken out of order (2, 0, 1) count no lap, even after 61 s. Taking 2, 3 and
        // then 0 completes the lap: the display shows 2 / 3 Laps and a first lap time of 01:01:19,
        // which is 1 min 1.19 s, while LapTime2 is still zero.
        Race();
        Do("move Player Checkpoint_2", "move Player Checkpoint_0", "move Player Checkpoint_1", "wait 61");
        Assert.Equal(1, Car<CarBehaviour>("Player").GetLap());
        Do("move Player Checkpoint_2", "move Player Checkpoint_3", "move Player Checkpoint_0");
        Assert.Equal(("2 / 3 Laps", "01:01:19"), (Text("Lap"), Text("LapTime1")));
        Assert.Equal("00:00:00", Text("LapTime2"));
    }

    [Fact]
    public void TheLastLapEndsTheRaceWithBonusesAndTheNextTrack()
    {
        // Three laps on Track1 end the race. Pause disappears, the camera distance becomes 5,
        // index 1 unlocks, and Money becomes 2000 + 10 chicken + 0 pig + 1000 victory = 3010
        // straight away. The summary appears only at 5 s, in place of Position.
        PlayerPrefs.SetInt("Money", 2000);
        PlayerPrefs.SetInt("SelectedTrack", 0);
        Race();
        Do("move Player Chicken");
        Lap("Player"); Lap("Player"); Lap("Player");
        Assert.Null(GameObject.Find("Pause"));
        Assert.Equal(5, Camera.main.GetComponent<CameraBehaviour>().distance);
        Assert.Equal((1, 3010), (PlayerPrefs.GetInt("UnLockedTrack"), PlayerPrefs.GetInt("Money")));
        Assert.Contains("OpenFeint: race complete, position 1", Engine.log);
        Do("wait 4.9");
        Assert.Null(GameObject.Find("Total"));
        Do("wait 0.1");
        Assert.Equal(("2000", "10", "0", "1000", "3010"), (Text("Money"), Text("ChickenBonus"), Text("PigBonus"), Text("VictoryBonus"), Text("Total")));
        Assert.Null(GameObject.Find("Position"));
        Do("click Continue", "wait 1");
        Assert.Equal("MainMenu", Engine.level);
    }

    [Fact]
    public void SecondPlaceEarnsHalfTheVictoryBonusAndUnlocksNothingNorDoesWinningAnEarlierTrack()
    {
        // Finishing behind the opponent on Track5 pays an 8000 victory bonus. With Money unset and
        // no animals, Total equals that bonus, and UnLockedTrack stays at 4. A second race on the
        // same prefs, won with 6 already unlocked, leaves UnLockedTrack at 6.
        PlayerPrefs.SetInt("SelectedTrack", 4);
        PlayerPrefs.SetInt("UnLockedTrack", 4);
        Race("Track5");
        Lap("Enemy");
        Lap("Player");
        Do("wait 5");
        Assert.Equal(("8000", "8000"), (Text("VictoryBonus"), Text("Total")));
        Assert.Equal(4, PlayerPrefs.GetInt("UnLockedTrack"));
        PlayerPrefs.SetInt("UnLockedTrack", 6);
        Race("Track5");
        Lap("Player");
        Assert.Equal(6, PlayerPrefs.GetInt("UnLockedTrack"));
    }
}
