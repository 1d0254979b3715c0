/*
 * Tests the racing game end to end, from the menu and the ready countdown through steering, AI
 * cars, winning, falling, ad and coin revives, the shop and reloads. Each test builds a fresh
 * Game, then drives it with clicks, taps, keys and timed Run or RunUntil steps, and checks the
 * state found on Game.Manager, Game.Player, PlayerPrefs, the audio sources and scene objects.
 * Start, Win and Fall move a race into a known state, so later steps can assume it.
 */
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Searches the scene again on every read, so a destroyed car drops out of the array and a
    /// count taken after a Run sees only the cars still alive.
    /// </summary>
    static AICarScript[] AICars => Object.FindObjectsOfType<AICarScript>();
    /// <summary>
    /// Looks up the object named "Ground" followed by the number, so Ground(3) finds "Ground3"; if
    /// no such object exists the GetComponent call fails with a null reference.
    /// </summary>
    static GroundScript Ground(int n) => GameObject.Find("Ground" + n).GetComponent<GroundScript>();

    [Fact]
    public void LevelStartShowsTheMenuAndTheSavedLevel()
    {
        // No setup callback is passed, so the level comes from the saved preference, which the
        // test expects to be 1.
        new Game();
        GameManager gm = Game.Manager;
        Assert.True(gm.mainMenu.activeSelf);
        Assert.False(gm.settings.activeSelf || gm.carSelector.activeSelf || gm.gameOverUI.activeSelf || gm.gameCompleteUI.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Current Level"));
        Assert.Single(gm.levels, l => l.activeSelf);
        Assert.True(gm.levels[0].activeSelf);
        Assert.Equal("1", gm.currentLevelText.text);
        Assert.Equal("+120", gm.awardCount.text);
        Assert.All(GameObject.FindGameObjectsWithTag("Ground"), g => Assert.NotNull(g.GetComponent<GroundScript>()));
    }

    [Fact]
    public void PastLevelSixteenOneOfTheFirstFifteenIsShown()
    {
        // Twenty seeds give the random level choice several draws, and each draw must land on one
        // of the first fifteen levels.
        for (int seed = 0; seed < 20; seed++)
        {
            // The callback saves level 17 and seeds Random, so the test relies on it taking effect
            // before the level is picked and shown.
            new Game(() => { PlayerPrefs.SetInt("Current Level", 17); Random.InitState(seed); });
            int shown = System.Array.FindIndex(Game.Manager.levels, l => l.activeSelf);
            Assert.InRange(shown, 0, 14);
            Assert.Single(Game.Manager.levels, l => l.activeSelf);
            Assert.Equal("17", Game.Manager.currentLevelText.text);
        }
    }

    [Fact]
    public void PlayCountsDownThenDrives()
    {
        var game = new Game();
        game.Click("Play");
        Assert.True(Game.Manager.readyTimePanel.activeSelf);
        Assert.False(Game.Manager.mainMenu.activeSelf);
        Assert.Equal(EscapeType.Gaming, GameSetting.escapeType);
        // At 1.7 seconds the countdown already reads "GO" but the race has not begun; after 0.4
        // more seconds, 2.1 in all, the player is moving at speed 70.
        game.Run(1.7f);
        Assert.False(Game.Manager.started);
        Assert.Equal("GO", Game.Find("Count").GetComponent<Text>().text);
        game.Run(0.4f);
        Assert.True(Game.Manager.started);
        Assert.Equal(70, Game.Player.speed);
        Assert.False(Game.Manager.readyTimePanel.activeSelf);
        Assert.True(Com_Audio.ShotAud.Heard("go"));
    }

    [Fact]
    public void TapTurnsTheCarAndSpaceTurnsItBack()
    {
        var game = new Game();
        game.Start();
        Vector3 before = Game.Player.transform.position;
        game.Run(0.5f);
        // At speed 70 the car covers 70 × 0.5 = 35 units along z in half a second, checked to
        // whole units.
        Assert.Equal(35, Game.Player.transform.position.z - before.z, 0);
        game.Tap();
        Assert.Equal("Skid", Game.Player.GetComponent<Animator>().State);
        Assert.True(Com_Audio.ShotAud.Heard("skid"));
        game.Run(0.5f);
        Assert.Equal(90, Game.Player.transform.eulerAngles.y, 0);
        Assert.True(Game.Player.rotate90);
        Assert.Equal("Move", Game.Player.GetComponent<Animator>().State);
        // Space undoes the turn, so the heading goes back to about 0 degrees, which is why the
        // check accepts values just under 360 as well.
        Host.Key(KeyCode.Space);
        game.Run(0.5f);
        Assert.True(Game.Player.transform.eulerAngles.y < 1 || Game.Player.transform.eulerAngles.y > 359);
    }

    [Fact]
    public void ProgressFillsAtTheLevelsLengthAndFiveTimesAfterAWin()
    {
        var game = new Game();
        game.Start();
        float before = Game.Manager.level.value;
        game.Run(1f);
        float perSecond = Game.Manager.levelLength[0];
        // Over one second the slider gains the first level's levelLength value, so that entry
        // works as a rate per second.
        Assert.Equal(perSecond, Game.Manager.level.value - before, 2);
        game.Win();
        game.Run(0.6f);
        // Resetting the slider isolates the rate after a win: over 0.1 seconds it must rise by 5 ×
        // perSecond × 0.1, half of one second's normal gain.
        Game.Manager.level.value = 0;
        game.Run(0.1f);
        Assert.Equal(5 * perSecond * 0.1f, Game.Manager.level.value, 2);
    }

    [Fact]
    public void AICarsDriveAfterTheStartAndTurnAtTheRotateWall()
    {
        var game = new Game();
        Vector3[] start = AICars.Select(ai => ai.transform.position).ToArray();
        game.Run(1f);
        // The AI cars stay where they were for a full second before Start, so they wait for the
        // race to begin.
        Assert.Equal(start, AICars.Select(ai => ai.transform.position));
        Assert.Equal(2, Ground(1).AICount);
        game.Start();
        // The tap comes once the player passes z = 120, and the AI cars must then turn to 90
        // degrees within three seconds while still between z 125 and 155.
        game.RunUntil(() => Game.Player.transform.position.z >= 120);
        game.Tap();
        game.RunUntil(() => AICars.All(ai => ai.transform.eulerAngles.y >= 90), 3f);
        Assert.All(AICars, ai => Assert.InRange(ai.transform.position.z, 125, 155));
        game.RunUntil(() => AICars.All(ai => ai.transform.position.x > 20), 2f);
        Assert.Equal(2, Ground(2).AICount);
    }

    [Fact]
    public void AnAICarOffTheGroundIsDestroyedASecondLater()
    {
        var game = new Game();
        game.Start();
        AICarScript ai = AICars[0];
        // Moving the car to x = 100 takes it off every ground; it must still exist after 0.9
        // seconds and be gone by 1.1 seconds.
        ai.transform.position = new Vector3(100, 0, 50);
        game.Run(0.9f);
        // Unity's implicit bool conversion turns false once the object is destroyed, which is what
        // the two checks rely on.
        Assert.True(ai);
        game.Run(0.2f);
        Assert.False(ai);
        Assert.Single(AICars);
    }

    [Fact]
    public void ATurningAICarLeavesSkidMarksAtItsOwnWheels()
    {
        var game = new Game();
        game.Start();
        AICarScript second = AICars.First(a => a.name == "AICar2");
        // Setting rotate and calling RotateStart by hand makes only AICar2 turn, so each mark must
        // be near that car, beyond x = 2.
        second.rotate = true;
        second.RotateStart();
        game.Run(0.2f);
        var marks = Object.FindObjectOfType<Skidmarks>().Marks;
        Assert.NotEmpty(marks);
        Assert.All(marks, m => Assert.True(m.position.x > 2, "a mark at the other car"));
    }

    [Fact]
    public void FirstAtTheFinishCompletesTheLevel()
    {
        var game = new Game();
        game.Win();
        Assert.Equal(EscapeType.SucceedPanel, GameSetting.escapeType);
        Assert.True(Com_Audio.ShotAud.Heard("victory"));
        Assert.True(Game.Manager.explosion.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("rate_reqcount"));
        Assert.False(Game.Manager.Comment.gameObject.activeSelf);
        game.Run(1f);
        Assert.Equal(0, Game.Player.speed);
    }

    [Fact]
    public void ALostRaceShowsThePlainFailurePanel()
    {
        var game = new Game();
        game.Start();
        // Putting an AI car on the finish point makes it arrive first, so the player loses at the
        // line instead of falling.
        AICars[0].transform.position = GameObject.FindGameObjectWithTag("Finish Point").transform.position;
        game.DriveLevelOne();
        game.RunUntil(() => Game.Manager.gameOverUI.activeSelf);
        Assert.True(Game.Manager.FailurePanel.activeSelf);
        Assert.False(Game.Manager.ResurgencePanel.activeSelf);
        Assert.Equal(2, GameObject.FindGameObjectWithTag("Finish Point").GetComponent<FinishPoint>().player);
    }

    [Fact]
    public void AFallOffersTheReviveWithItsCountdown()
    {
        var game = new Game();
        int vibrations = Handheld.Vibrations;
        game.Fall();
        GameManager gm = Game.Manager;
        Assert.True(gm.ResurgencePanel.activeSelf);
        Assert.False(gm.FailurePanel.activeSelf);
        Assert.Equal(EscapeType.FailurePanel, GameSetting.escapeType);
        // The percent is cut down by the int cast, while RegamePercent is rounded: a value of
        // 0.456 shows 45 in the panel text and "46%" in RegamePercent.
        int percent = (int)(gm.level.value * 100);
        Assert.InRange(percent, 30, 60);
        Assert.Equal($"已完成 {percent} %", gm.resurgencePercentText.text);
        Assert.Equal(Mathf.Round(gm.level.value * 100) + "%", Game.Find("RegamePercent").GetComponent<Text>().text);
        Assert.Equal(0, Game.Player.speed);
        Assert.True(Com_Audio.ShotAud.Heard("failed"));
        Assert.Equal(vibrations + 1, Handheld.Vibrations);
        Assert.Equal("3", gm.countDownText.text);
        Assert.True(gm.adButton.interactable);
        // The revive countdown starts at "3" and reaches "0" within 4.1 seconds, after which the
        // ad button is disabled.
        game.Run(4.1f);
        Assert.Equal("0", gm.countDownText.text);
        Assert.False(gm.adButton.interactable);
    }

    [Fact]
    public void AWatchedAdRevivesOnTheGroundWithMostAICars()
    {
        var game = new Game();
        game.Start();
        // Shifting every AI car by (160, 0, 180) places them on Ground3 before the player falls,
        // and the revive position there is expected to be (160, 15.5, 192.5).
        foreach (AICarScript ai in AICars) ai.transform.position += new Vector3(160, 0, 180);
        game.RunUntil(() => Game.Manager.gameOverUI.activeSelf);
        Assert.Equal(2, Ground(3).AICount);
        // The platform is set to Android so the ad revive goes through AndroidUtil, whose
        // ReceiverResult is then called directly with the JSON result.
        Host.Platform = RuntimePlatform.Android;
        game.Click("AdRevive");
        Assert.Equal(EscapeType.AD, GameSetting.escapeType);
        Assert.False(Com_Audio.ShotAud.enabled);
        Object.FindObjectOfType<AndroidUtil>().ReceiverResult("{\"code\":2200,\"flag\":1}");
        Assert.False(Game.Manager.gameOverUI.activeSelf);
        Assert.Equal(new Vector3(160, 15.5f, 192.5f), Game.Player.transform.position);
        Assert.Equal(EscapeType.Gaming, GameSetting.escapeType);
        Assert.True(Com_Audio.ShotAud.enabled);
        game.Tap();
        // A tap right after the revive leaves turnAngle at 0, and the car reaches speed 70 again
        // after 2.1 seconds, the same span as the first countdown.
        Assert.Equal(0, Game.Player.turnAngle);
        game.Run(2.1f);
        Assert.Equal(70, Game.Player.speed);
    }

    [Fact]
    public void AnAdNotWatchedBringsTheAudioBackButNotTheSoundsWhenTheyAreOff()
    {
        var game = new Game();
        // Turning sound off in the settings must keep ShotAud disabled after the ad, even though
        // the background music resumes.
        game.Click("Settings");
        game.Click("Sound");
        game.Click("Close");
        game.Fall();
        Host.Platform = RuntimePlatform.Android;
        game.Click("AdRevive");
        Assert.True(Com_Audio.BgAud.isPaused);
        Object.FindObjectOfType<AndroidUtil>().ReceiverResult("{\"code\":2200,\"flag\":0}");
        Assert.True(Com_Audio.BgAud.isPlaying);
        Assert.False(Com_Audio.ShotAud.enabled);
        Assert.Equal(EscapeType.FailurePanel, GameSetting.escapeType);
        Assert.True(Game.Manager.ResurgencePanel.activeSelf);
    }

    [Fact]
    public void ContinueSavesTheAwardAndShowsTheNextLevel()
    {
        var game = new Game();
        game.Win();
        game.Click("Continue");
        // Continue writes the coin total, the next level and the rate request count at once,
        // before any frame runs; the scene change shows only after Run(0.1).
        Assert.Equal(320, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("rate_reqcount"));
        Assert.Equal(2, PlayerPrefs.GetInt("Current Level"));
        game.Run(0.1f);
        Assert.True(Game.Manager.levels[1].activeSelf);
        Assert.Equal("2", Game.Manager.currentLevelText.text);
        Assert.Equal("320", Game.Find("Coins").GetComponent<Text>().text);
    }

    [Fact]
    public void ShipReloadsTheSameLevel()
    {
        var game = new Game();
        game.Fall();
        GameManager before = Game.Manager;
        Game.Manager.Ship();
        game.Run(0.1f);
        // Ship loads a new scene, so Game.Manager must be a different instance, back on level 1,
        // not started and with no errors logged.
        Assert.NotSame(before, Game.Manager);
        Assert.True(Game.Manager.mainMenu.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Current Level"));
        Assert.False(Game.Manager.started);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheCameraFollowsWithItsOffsetsAndHoldsStillInTheShop()
    {
        var game = new Game();
        var camera = Object.FindObjectOfType<CameraFollow>();
        game.Win();
        game.Run(2f);
        // After a win the camera sits at the player plus afterStartoffset, and after Continue it
        // sits at the player plus startOffset.
        Assert.True(Vector3.Distance(Game.Player.transform.position + camera.afterStartoffset, camera.transform.position) < 0.01f);
        game.Click("Continue");
        game.Run(1f);
        Assert.True(Vector3.Distance(Game.Player.transform.position + camera.startOffset, Object.FindObjectOfType<CameraFollow>().transform.position) < 0.01f);
        game.Click("Shop");
        camera = Object.FindObjectOfType<CameraFollow>();
        // In the shop the camera is placed at the origin by hand and must stay there, so following
        // is off while the shop is open.
        camera.transform.position = Vector3.zero;
        game.Run(0.5f);
        Assert.Equal(Vector3.zero, camera.transform.position);
    }

    [Fact]
    public void AfterTheShopTheRaceReadsAndRevivesTheNewCar()
    {
        // Saving "Car 2" as 1 before the level loads lets the shop select Car2, which then appears
        // in the race as "Car2(Clone)".
        var game = new Game(() => PlayerPrefs.SetInt("Car 2", 1));
        game.Click("Shop");
        game.Click("Car2");
        game.Click("Select");
        game.Click("Close");
        game.Fall();
        Assert.Equal("Car2(Clone)", Game.Player.name);
        float progress = Game.Manager.level.value;
        game.Run(0.5f);
        // While the player lies fallen the progress slider does not move, and ContinueByCoins then
        // revives the car at (0, 15.5, 37.5).
        Assert.Equal(progress, Game.Manager.level.value);
        Object.FindObjectOfType<FailPanel>().ContinueByCoins();
        Assert.Equal(new Vector3(0, 15.5f, 37.5f), Game.Player.transform.position);
    }
}
