using System;
using System.IO;
using Assets.Scripts.Common;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game, as the example runs it, with its own save folder.</summary>
public class Game
{
    public const float Frame = 1f / 60f;

    public Game(Action<string> seedSaveFolder = null)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        seedSaveFolder?.Invoke(folder);
        Host.Reset();
        Host.Platform = RuntimePlatform.LinuxPlayer;
        GameManager.isSettingsPanelOpen = false;
        GameSetting.escapeType = EscapeType.Ready;
        Com_Fade.bl_darkToLight = false;
        AndroidUtil._isAudit = false;
        Host.RegisterScene(GameScene.Build);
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
