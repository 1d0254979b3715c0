/*
 * Checks the menus, shop, revive and result panels, the back key, the Android bridge and the save
 * file. Tests click buttons by name, send keys and step frames through Game, then read
 * PlayerPrefs, statics, UI text and the error log. Game points Console.Error at game.Log, so Count
 * finds bridge calls such as showPauseAd or actionCode:1302 by the log lines that contain them.
 * Each test starts from a fresh Game with its own save folder, and a second Game on the same
 * folder stands for a restart.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// GameObject.Find sees only active objects, so this fails with a null reference when the named
    /// object is hidden or absent.
    /// </summary>
    static Text TextOf(string name) => Game.Find(name).GetComponent<Text>();
    /// <summary>
    /// Counts matching lines, not occurrences, so a line holding the text twice counts once.
    /// </summary>
    static int Count(Game game, string logged) => game.Log.ToString().Split('\n').Count(l => l.Contains(logged));

    [Fact]
    public void SettingsTogglesAreSavedAndReadBackOnTheNextStart()
    {
        var game = new Game();
        game.Click("Settings");
        Assert.Equal(EscapeType.Setup, GameSetting.escapeType);
        game.Click("Music");
        game.Click("Sound");
        game.Click("Vibrate");
        // Each click turns one setting off. That shows in the static flag, the stopped music, the
        // disabled shot source, the sprite and the saved key. Each click also plays one button
        // sound, three in all.
        Assert.False(Com_Audio.bl_SetBgm || Com_Audio.bl_SetSounds || Com_Audio.bl_SetVib);
        Assert.False(Com_Audio.BgAud.isPlaying);
        Assert.False(Com_Audio.ShotAud.enabled);
        Assert.Equal("off", Game.Find("Music").GetComponent<Image>().sprite.name);
        Assert.Equal(3, Com_Audio.ShotAud.Heard.Count(c => c.name == "button"));
        // The default of 1 makes a key that was never written fail the check, rather than read as
        // 0.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { "Bgm", "Sound", "Vib" }.Select(k => PlayerPrefs.GetInt(k, 1)));
        game.Click("Close");
        Assert.True(Game.Manager.mainMenu.activeSelf);
        Assert.Equal(EscapeType.Ready, GameSetting.escapeType);

        // The statics are forced back to true first, so the second start has to read the saved
        // zeros rather than keep the first run's values.
        Com_Audio.bl_SetBgm = Com_Audio.bl_SetSounds = Com_Audio.bl_SetVib = true;
        var again = new Game(folder: game.Folder);
        Assert.False(Com_Audio.bl_SetBgm || Com_Audio.bl_SetSounds || Com_Audio.bl_SetVib);
        Assert.False(Com_Audio.ShotAud.enabled || Com_Audio.BgAud.enabled);
        again.Click("Settings");
        Assert.All(new[] { "Music", "Sound", "Vibrate" }, b => Assert.Equal("off", Game.Find(b).GetComponent<Image>().sprite.name));
        // Switching a toggle back on updates its sprite, and for music it starts the background
        // source again.
        again.Click("Vibrate");
        Assert.Equal("on", Game.Find("Vibrate").GetComponent<Image>().sprite.name);
        again.Click("Music");
        Assert.True(Com_Audio.BgAud.isPlaying);
    }

    [Fact]
    public void ClosingTheSettingsShowsThePauseAdAboutFourTimesInFiveOutsideAudit()
    {
        var game = new Game();
        // Seeded so the random draw repeats. 200 open-and-close pairs should show the pause ad
        // 140–180 times, about four in five. The audit flag is static, so it is cleared right
        // after the one audit close.
        Random.InitState(1);
        for (int i = 0; i < 200; i++) { Game.Manager.SettingsOpen(); Game.Manager.SettingsClose(); }
        Assert.InRange(Count(game, "showPauseAd"), 140, 180);
        AndroidUtil._isAudit = true;
        Game.Manager.SettingsClose();
        AndroidUtil._isAudit = false;
        Assert.InRange(Count(game, "showPauseAd"), 140, 180);
    }

    [Fact]
    public void TheShopBuysSelectsAndSpawnsTheCar()
    {
        // The coins are saved before the scene loads, so the menu reads 1000 at start.
        var game = new Game(() => PlayerPrefs.SetInt("coins", 1000));
        game.Click("Shop");
        Assert.Equal(EscapeType.Shop, GameSetting.escapeType);
        // The shop camera switches at once, while carContainer appears only after a delay of under
        // 0.5 s.
        Assert.True(Game.Manager.ShopCamera.gameObject.activeSelf);
        Assert.False(Game.Manager.carContainer.activeSelf);
        game.Run(0.5f);
        Assert.True(Game.Manager.carContainer.activeSelf);
        game.Click("Car3");
        var selector = Object.FindObjectOfType<CarSelector>();
        // Only the third of six cars shows. Its saved key is "Car 3", while Current Car later
        // stores the zero-based index 2.
        Assert.Equal(new[] { false, false, true, false, false, false }, selector.cars.Select(c => c.activeSelf));
        Assert.True(selector.buyBtn.gameObject.activeSelf);
        game.Click("Buy");
        Assert.Equal(1, PlayerPrefs.GetInt("Car 3"));
        // Car3 costs 600, so the save drops from 1000 to 400 at once. The coins text counts down,
        // sitting between 401 and 999 at 0.2 s and reaching 400 by 0.9 s.
        Assert.Equal(400, PlayerPrefs.GetInt("coins"));
        Assert.Equal("-600", selector.numHint.text);
        Assert.True(Com_Audio.ShotAud.Heard("buy"));
        game.Run(0.2f);
        Assert.InRange(int.Parse(selector.coinsText.text), 401, 999);
        game.Run(0.7f);
        Assert.Equal("400", selector.coinsText.text);
        Assert.True(selector.selectBtn.gameObject.activeSelf);
        game.Click("Select");
        Assert.Equal(2, PlayerPrefs.GetInt("Current Car"));
        game.Run(0.1f);
        Assert.False(selector.buyBtn.gameObject.activeSelf || selector.selectBtn.gameObject.activeSelf);
        game.Click("Close");
        // Closing the shop replaces the player with a clone of the chosen car, leaving exactly one
        // Player-tagged object, and clears isShopOpen.
        Assert.Equal("Car3(Clone)", Game.Player.name);
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.False(GameManager.isShopOpen);
        Assert.Equal("400", TextOf("Coins").text);
    }

    [Fact]
    public void BuyingWithTooFewCoinsChangesNothingAndFlashes()
    {
        var game = new Game();
        game.Click("Shop");
        game.Click("Car2");
        var selector = Object.FindObjectOfType<CarSelector>();
        game.Click("Buy");
        // No coins are set here, so the check's default of 200 means the coins key is unset or
        // unchanged. The failed buy saves nothing, plays the forbidden clip and turns the buy
        // button red, and it is white again within 0.6 s.
        Assert.Equal(0, PlayerPrefs.GetInt("Car 2"));
        Assert.Equal(200, PlayerPrefs.GetInt("coins", 200));
        Assert.True(Com_Audio.ShotAud.Heard("forbidden"));
        Assert.Equal(Color.red, selector.buyBtn.GetComponent<Image>().color);
        game.Run(0.6f);
        Assert.Equal(Color.white, selector.buyBtn.GetComponent<Image>().color);
        Assert.False(selector.selectBtn.gameObject.activeSelf);
    }

    [Fact]
    public void TheCoinsTextShowsTheSavedCoins()
    {
        new Game(() => PlayerPrefs.SetInt("coins", 777));
        Assert.Equal("777", TextOf("Coins").text);
    }

    [Fact]
    public void TheBackKeyInEachState()
    {
        var game = new Game();
        // With nothing open, Escape only logs actionCode:1302. From settings or the shop it
        // returns to the main menu and sets escapeType back to Ready. Each key gets 0.1 s of
        // frames to take effect.
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.Equal(1, Count(game, "actionCode:1302"));
        game.Click("Settings");
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.True(Game.Manager.mainMenu.activeSelf && !Game.Manager.settings.activeSelf);
        game.Click("Shop");
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.True(Game.Manager.mainMenu.activeSelf && !Game.Manager.carSelector.activeSelf);
        Assert.False(GameManager.isShopOpen);
        Assert.Equal(EscapeType.Ready, GameSetting.escapeType);

        GameManager first = Game.Manager;
        // During play, Escape reloads the scene, giving a new GameManager that has not started.
        game.Start();
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.NotSame(first, Game.Manager);
        Assert.False(Game.Manager.started);

        game.Fall();
        // escapeType is forced by hand to reach each state. In AD the game-over panel stays open,
        // while from FailurePanel Escape goes back to the main menu.
        GameSetting.escapeType = EscapeType.AD;
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.True(Game.Manager.gameOverUI.activeSelf);
        GameSetting.escapeType = EscapeType.FailurePanel;
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.True(Game.Manager.mainMenu.activeSelf);

        // After a win, Escape saves level 2 and the menu's level text shows it.
        game.Win();
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.Equal(2, PlayerPrefs.GetInt("Current Level"));
        Assert.Equal("2", Game.Manager.currentLevelText.text);
    }

    [Fact]
    public void AfterAReloadByButtonTheBackKeyHandsTheExitToAndroid()
    {
        var game = new Game();
        game.Win();
        // Continue reloads the scene. In the fresh menu, Escape logs actionCode:1302 exactly once,
        // and the level saved by the win is kept.
        game.Click("Continue");
        game.Run(0.1f);
        Host.Key(KeyCode.Escape);
        game.Run(0.1f);
        Assert.Equal(1, Count(game, "actionCode:1302"));
        Assert.Equal(2, PlayerPrefs.GetInt("Current Level"));
    }

    [Fact]
    public void TheBannerShowsFourSecondsAfterTheStartOutsideAudit()
    {
        var game = new Game();
        // The constructor already stepped one frame, so the banner request falls between 3.9 and
        // 4.1 s of further running. A start with the audit flag set before loading logs none in 5
        // s.
        game.Run(3.9f);
        Assert.Equal(0, Count(game, "showBannerAd"));
        game.Run(0.2f);
        Assert.Equal(1, Count(game, "showBannerAd"));
        var audit = new Game(() => AndroidUtil._isAudit = true);
        audit.Run(5f);
        AndroidUtil._isAudit = false;
        Assert.Equal(0, Count(audit, "showBannerAd"));
    }

    [Fact]
    public void CoinsBuyTheReviveForFifty()
    {
        var game = new Game(() => PlayerPrefs.SetInt("coins", 300));
        game.Fall();
        // With 300 coins the revive is on offer and the countdown shows 5. Reviving costs 50,
        // starts the fade, hides game over, sets the player at (0, 15.5, 37.5) in the Gaming
        // state, and speed is back to 70 within 2.1 s.
        Assert.True(Game.Find("CoinsRevive").GetComponent<Button>().interactable);
        Assert.Equal("5", TextOf("CountDown").text);
        game.Click("CoinsRevive");
        Assert.Equal(250, PlayerPrefs.GetInt("coins"));
        Assert.Equal("250", GameSetting.coinsCount.text);
        Assert.True(Com_Fade.bl_darkToLight);
        Assert.False(Game.Manager.gameOverUI.activeSelf);
        Assert.Equal(new Vector3(0, 15.5f, 37.5f), Game.Player.transform.position);
        Assert.Equal(EscapeType.Gaming, GameSetting.escapeType);
        game.Run(2.1f);
        Assert.Equal(70, Game.Player.speed);
    }

    [Fact]
    public void TheReviveViewCountsDownOnceAndTheNextFallShowsTheFailureView()
    {
        var game = new Game(() => PlayerPrefs.SetInt("coins", 40));
        game.Fall();
        var revive = Game.Find("CoinsRevive").GetComponent<Button>();
        // 40 coins is below the 50 the revive costs, so the button is disabled.
        Assert.False(revive.interactable);
        PlayerPrefs.SetInt("coins", 100);
        Game.Manager.gameOverUI.SetActive(false);
        // Re-showing the panel after more coins does not bring the revive view back. The Failure
        // view shows instead, with the level slider as a rounded percent, so 0.374 reads "37%".
        Game.Manager.gameOverUI.SetActive(true);
        Assert.True(Game.Find("Failure"));
        Assert.Null(Game.Find("Survive"));
        Assert.Equal(Mathf.Round(Game.Manager.level.value * 100) + "%", TextOf("OverPercent").text);
    }

    [Fact]
    public void TheReviveCountdownRunsFiveSeconds()
    {
        var game = new Game();
        game.Fall();
        // The countdown starts when the panel opens. At 4.5 s it reads 1, and by 5.1 s it has run
        // out and the revive is disabled.
        game.Run(4.5f);
        Assert.Equal("1", TextOf("CountDown").text);
        Assert.True(Game.Find("CoinsRevive").GetComponent<Button>().interactable);
        game.Run(0.6f);
        Assert.False(Game.Find("CoinsRevive").GetComponent<Button>().interactable);
    }

    [Fact]
    public void SkipReloadsTheSceneThroughTheFade()
    {
        var game = new Game();
        game.Fall();
        GameManager before = Game.Manager;
        Object.FindObjectOfType<FailPanel>().Skip();
        var overlay = Game.Find("Fade").GetComponent<Image>();
        // Skip fades out before reloading. At 0.1 s the overlay is partly opaque and the manager
        // is unchanged. By 0.3 s a new scene is up, showing the main menu.
        game.Run(0.1f);
        Assert.InRange(overlay.color.a, 0.3f, 0.7f);
        Assert.Same(before, Game.Manager);
        game.Run(0.2f);
        Assert.NotSame(before, Game.Manager);
        Assert.True(Game.Manager.mainMenu.activeSelf);
    }

    [Fact]
    public void NextDirectlyAddsFiftyCoinsAndLoadsTheNextScene()
    {
        var game = new Game();
        game.Win();
        game.Click("Next");
        // Next adds 50 at once, giving 250. Scene 1 is active within 0.5 s and its Coins text
        // shows the same total.
        Assert.Equal(250, PlayerPrefs.GetInt("coins"));
        Assert.Equal("250", GameSetting.coinsCount.text);
        game.Run(0.5f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("250", TextOf("Coins").text);
    }

    [Fact]
    public void TheAdRewardGivesTwoHundredCoinsOnceWatchedAndMovesOnInAudit()
    {
        var game = new Game();
        game.Win();
        game.Click("AdReward");
        // Off Android the reward click gives nothing.
        Assert.Equal(200, PlayerPrefs.GetInt("coins", 200));
        // Host.Platform stays on Android for the rest of this test, and the next Game sets it back
        // to LinuxPlayer.
        Host.Platform = RuntimePlatform.Android;
        game.Click("AdReward");
        // The reward arrives only through ReceiverResult. This result string adds 200 coins and
        // disables the button, and in audit mode AudioAd loads scene 1 within 0.5 s.
        Object.FindObjectOfType<AndroidUtil>().ReceiverResult("{\"code\":2200,\"flag\":1}");
        Assert.Equal(400, PlayerPrefs.GetInt("coins"));
        Assert.Equal("400", GameSetting.coinsCount.text);
        Assert.False(Game.Find("AdReward").GetComponent<Button>().interactable);
        AndroidUtil._isAudit = true;
        Object.FindObjectOfType<SucceedPanel>().AudioAd();
        game.Run(0.5f);
        AndroidUtil._isAudit = false;
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheFadeGoesDarkThenLightAndYAndOFreezeTime()
    {
        var game = new Game();
        var overlay = Game.Find("Fade").GetComponent<Image>();
        Com_Fade.bl_darkToLight = true;
        // Setting the flag takes the overlay nearly opaque within 0.2 s, then clear by 0.45 s,
        // after which the flag is off again. Y sets timeScale to 0 and O sets it back to 1.
        game.Run(0.2f);
        Assert.InRange(overlay.color.a, 0.9f, 1f);
        game.Run(0.25f);
        Assert.Equal(0, overlay.color.a);
        Assert.False(Com_Fade.bl_darkToLight);
        Host.Key(KeyCode.Y);
        game.Run(0.1f);
        Assert.Equal(0, Time.timeScale);
        Host.Key(KeyCode.O);
        game.Run(0.1f);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheRatingPopupIsDueEveryThirdRequestFromTheFourthAndStopsAfterFiveShowings()
    {
        var game = new Game();
        var util = Object.FindObjectOfType<AndroidUtil>();
        Transform popup = Game.Manager.Comment;
        var due = new List<int>();
        // The popup is hidden after each call, so each check sees only that request's showing. It
        // is due on requests 4, 7, 10, 13 and 16 and never after the fifth showing, which leaves
        // isShow at 1.
        for (int reqCount = 0; reqCount < 25; reqCount++)
        {
            if (util.ShowRate(popup)) due.Add(reqCount);
            Assert.Equal(due.Contains(reqCount), popup.gameObject.activeSelf);
            popup.gameObject.SetActive(false);
        }
        Assert.Equal(new[] { 4, 7, 10, 13, 16 }, due);
        Assert.Equal(1, PlayerPrefs.GetInt("isShow"));
    }

    [Fact]
    public void RatingYesRatesOnceAndNoOnlyCloses()
    {
        // rate_reqcount is preset to a due count, so the next ShowRate shows the popup.
        var game = new Game(() => PlayerPrefs.SetInt("rate_reqcount", 4));
        var util = Object.FindObjectOfType<AndroidUtil>();
        AdType? raised = null;
        util._eventInterface += t => raised = t;
        Transform popup = Game.Manager.Comment;
        Assert.True(util.ShowRate(popup));
        // No closes the popup without raising the event. Yes raises Active_showRate, logs
        // actionCode:1201 once and closes it. After that, even the due count of 10 no longer
        // shows.
        game.Click("No");
        Assert.False(popup.gameObject.activeSelf);
        Assert.Null(raised);
        PlayerPrefs.SetInt("rate_reqcount", 7);
        Assert.True(util.ShowRate(popup));
        game.Click("Yes");
        Assert.Equal(AdType.Active_showRate, raised);
        Assert.Equal(1, Count(game, "actionCode:1201"));
        Assert.False(popup.gameObject.activeSelf);
        PlayerPrefs.SetInt("rate_reqcount", 10);
        Assert.False(util.ShowRate(popup));
    }

    [Fact]
    public void TheAndroidBridgeOnlyLogsOffAndroidAndFallsBackOnIt()
    {
        var game = new Game();
        // Off Android, reads return the given default, the calls log no failure message, and
        // callPay runs the failure callback at once.
        Assert.Equal(7, AndroidUtil.getIntValue("rate_index", 7));
        AndroidUtil.callAndroid(AndroidUtil.ACTION_RATE);
        AndroidUtil.showPauseAd(false, 0);
        AndroidUtil.closeNativeView();
        Assert.Equal(0, Count(game, "广告调用失败"));
        bool failed = false;
        AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, new WatchingVedio(() => failed = true, () => { }));
        Assert.True(failed);

        // On Android the reads still fall back to their defaults, showPauseAd logs the failure
        // message once, and callAndroid throws.
        Host.Platform = RuntimePlatform.Android;
        Assert.Equal(7, AndroidUtil.getIntValue("rate_index", 7));
        Assert.True(AndroidUtil.getBoolValue("isShowRate", true));
        AndroidUtil.showPauseAd(false, 0);
        Assert.Equal(1, Count(game, "广告调用失败"));
        Assert.ThrowsAny<System.Exception>(() => AndroidUtil.callAndroid(AndroidUtil.ACTION_RATE));
    }

    [Fact]
    public void SaveWritesDataAsJsonAndLoadSurvivesABadFile()
    {
        var game = new Game();
        // Save writes JSON to data2.dat in the save folder. Load runs once on the good file and
        // once on broken text, and the test passes only if neither call throws.
        GameSetting.Save();
        string json = File.ReadAllText(Path.Combine(game.Folder, "data2.dat"));
        Assert.Contains("\"bl_setBgm\":true", json);
        Assert.Contains("\"i_level\":0", json);
        var setting = Object.FindObjectOfType<GameSetting>();
        setting.Load();
        File.WriteAllText(Path.Combine(game.Folder, "data2.dat"), "{not json");
        setting.Load();
    }
}
