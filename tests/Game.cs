using System;
using System.IO;
using System.Reflection;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game, as the example runs it, with its own save folder.</summary>
public class Game
{
    public const float Frame = 1f / 60f;

    public readonly string Folder;
    public readonly StringWriter Log = new StringWriter();

    /// <param name="beforeStart">runs on the fresh save before the scene loads</param>
    /// <param name="folder">the save folder of an earlier start, for a second start</param>
    /// <param name="scene">another scene than the example's</param>
    public Game(Action beforeStart = null, string folder = null, Action<int> scene = null)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
        Console.SetError(Log);
        Host.Reset();
        // The game's static fields as a new process has them.
        Host.Platform = RuntimePlatform.LinuxPlayer;
        GameManager.isShopOpen = false;
        GameSetting.escapeType = EscapeType.Ready;
        Com_Fade.bl_darkToLight = false;
        typeof(Com_Fade).GetField("bl_aktiv", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        AndroidUtil._isAudit = false;
        beforeStart?.Invoke();
        Host.RegisterScene(scene ?? GameScene.Build);
        Host.LoadScene(0);
        Host.Step(Frame);
    }

    public void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Host.Step(Frame);
    }

    public void Click(string button)
    {
        Assert.True(Program.Click(button), "no active button " + button);
        Host.Step(Frame);
    }

    public void Tap()
    {
        Host.Tap(Vector3.zero);
        Host.Step(Frame);
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static LastPlayerScript Player => GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>();
    public static GameManager Manager => GameManager.instance;
}

public static class GameExtensions
{
    /// <summary>Runs frame by frame until the condition holds, at most the given seconds.</summary>
    public static void RunUntil(this Game game, System.Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Step(Game.Frame);
        Assert.True(condition(), "the condition never held");
    }

    /// <summary>Play, and the countdown until the car drives.</summary>
    public static void Start(this Game game)
    {
        game.Click("Play");
        game.RunUntil(() => Game.Manager.started && Game.Player.speed == 70, 3f);
    }

    /// <summary>Level 1 driven with a tap before each of its two corners.</summary>
    public static void DriveLevelOne(this Game game)
    {
        if (!Game.Manager.started) game.Start();
        game.RunUntil(() => Game.Player.transform.position.z >= 120);
        game.Tap();
        game.RunUntil(() => Game.Player.transform.position.x >= 140);
        game.Tap();
    }

    public static void Win(this Game game)
    {
        game.DriveLevelOne();
        game.RunUntil(() => Game.Manager.gameCompleteUI.activeSelf);
    }

    /// <summary>Level 1 driven straight on past its first corner, into the water.</summary>
    public static void Fall(this Game game)
    {
        game.Start();
        game.RunUntil(() => Game.Manager.gameOverUI.activeSelf);
    }

    public static bool Heard(this AudioSource source, string clip) => source.Heard.Exists(c => c.name == clip);
}
