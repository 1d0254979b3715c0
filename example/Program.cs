/*
 * Drives the built scene from the console. Main registers GameScene.Build, loads scene 0, then
 * reads one command per line and advances the engine through Host in frames of 1/60 second. Click
 * presses a button found by its object name. Show prints the live state: panels, buttons, texts,
 * the player and AI cars, skid marks, game flags, saved prefs and the sounds heard since the
 * previous Show. The heard and heardFrom fields carry over between Show calls, so each sound is
 * listed once.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands where Unity's player and the phone would: loads the scene, runs 60 frames a second and
/// reads commands from standard input: tap, key NAME, click NAME, wait SECONDS, show, quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// tap, key and click each advance one frame afterwards; wait advances many frames and show
    /// advances none.
    /// </summary>
    const float Frame = 1f / 60f;

    public static void Main()
    {
        Host.RegisterScene(GameScene.Build);
        Host.LoadScene(0);
        Host.Step(Frame);
        Console.WriteLine("Commands: tap, key NAME, click NAME, wait SECONDS, show, quit");
        string line;
        // The loop stops at end of input or once the game asks to quit. The quit command returns
        // without printing the Application.Quit line.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two parts keeps a multi-word argument whole. The argument is
            // trimmed because spaces after the command word can remain in it.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap":
                    Host.Tap(new Vector3(Screen.width / 2, Screen.height / 2, 0));
                    Host.Step(Frame);
                    break;
                case "key":
                    // Names match KeyCode members regardless of case, and a number also parses to
                    // a KeyCode.
                    if (Enum.TryParse(arg, true, out KeyCode key)) { Host.Key(key); Host.Step(Frame); }
                    else Console.WriteLine("unknown key " + arg);
                    break;
                case "click":
                    // A frame runs even when no button matched.
                    if (!Click(arg)) Console.WriteLine("no active button " + arg);
                    Host.Step(Frame);
                    break;
                case "wait":
                    // Invariant culture makes 1.5 parse in any locale. The frame count is seconds
                    // × 60, rounded, so wait 1.5 runs 90 frames and wait 0.005 runs none. A quit
                    // request stops the wait early.
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                        for (int i = 0; i < Math.Round(seconds / Frame) && !Host.QuitRequested; i++) Host.Step(Frame);
                    else Console.WriteLine("wait SECONDS");
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
        }
        if (Host.QuitRequested) Console.WriteLine("Application.Quit");
    }

    /// <summary>A touch on the active button of that name: its listeners run when it is interactable.</summary>
    public static bool Click(string name)
    {
        // Several buttons share a name, such as the two Close buttons; the first one
        // FindObjectsOfType returns is the one pressed.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null) return false;
        if (button.interactable) button.onClick.Invoke();
        else Console.WriteLine(name + " is not interactable");
        return true;
    }

    /// <summary>What the screen shows, as text.</summary>
    public static string Show()
    {
        var s = new System.Text.StringBuilder();
        GameObject canvas = GameObject.Find("Canvas");
        // Panels are the canvas's direct children that are active in hierarchy and carry no Text,
        // which leaves out the Level label.
        s.AppendLine("panels: " + string.Join(", ", canvas.transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy && t.GetComponent<Text>() == null).Select(t => t.name)));
        s.AppendLine("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name + (b.interactable ? "" : " (off)"))));
        s.AppendLine("texts: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.name + "=\"" + t.text + "\"")));
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var car = player.GetComponent<LastPlayerScript>();
            s.AppendLine($"player: position {player.transform.position} heading {player.transform.eulerAngles.y:F1} speed {car.speed} gameOver {car.gameOver}");
        }
        s.AppendLine("ai cars: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AICarScript>().Select(ai => $"{ai.name} {ai.transform.position} heading {ai.transform.eulerAngles.y:F1}"))
            + $"  skid marks {UnityEngine.Object.FindObjectOfType<Skidmarks>().Marks.Count}");
        GameManager gm = GameManager.instance;
        s.AppendLine($"started: {gm.started}  progress: {gm.level.value:F2}  escape: {GameSetting.escapeType}  timeScale: {Time.timeScale}");
        s.AppendLine("prefs: " + string.Join(", ", PlayerPrefs.All.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)));
        // When Com_Audio's effects source changes, the count restarts at 0 and the new source's
        // list is read from its start. Otherwise clips already shown are skipped: with 5 shown
        // before and 7 heard now, the last 2 are listed.
        if (heardFrom != Com_Audio.ShotAud) heard = 0;
        heardFrom = Com_Audio.ShotAud;
        s.AppendLine("sounds since the last show: " + string.Join(", ", Com_Audio.ShotAud.Heard.Skip(heard).Select(c => c.name))
            + $"  (music {(Com_Audio.BgAud.isPlaying ? "playing" : "stopped")}, effects {(Com_Audio.ShotAud.enabled ? "on" : "off")})");
        heard = Com_Audio.ShotAud.Heard.Count;
        return s.ToString();
    }

    static int heard;
    static AudioSource heardFrom;
}
