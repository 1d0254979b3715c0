/*
 * Builds the whole game scene in code: audio, skid marks, the player and game managers, the UI
 * canvas with its panels and buttons, sixteen road levels, water and two cameras. It also fills
 * the scripts' inspector fields with the objects made for them. Build is the entry point. Make,
 * Label, Press, Box and Car are the helpers that Build and Level use to create parented, tagged
 * objects with components. Each level's road comes from Path, which lays alternating forward and
 * right straights. Length turns the same path into the driven distance that the levelLength values
 * are derived from.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the editor's scene file holds, built in code: the objects, names, tags, components and
/// inspector fields that the game's scripts look up. The same scene serves every build index.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Levels are numbered 1 to 16 and stored at index n − 1. Path gives levels 13 to 16 their six
    /// straights.
    /// </summary>
    public const int LevelCount = 16;
    /// <summary>
    /// Sets the width of every ground strip, rotate wall and finish gate. Half of it is also how
    /// far a strip runs past a corner centre, so neighbouring strips overlap and cover the corner
    /// square.
    /// </summary>
    public const float RoadWidth = 30f;
    /// <summary>
    /// In this file it only feeds levelLength, as PlayerSpeed divided by each level's driven
    /// length.
    /// </summary>
    public const float PlayerSpeed = 70f;

    /// <summary>
    /// Keeps local coordinates when parenting. Sets the tag only when one is given, so other
    /// objects stay Untagged, and deactivates the object last, after it has been parented.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (tag != null) go.tag = tag;
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Every button made here plays the click sound through Com_Audio.Instance, even when onClick
    /// is null. Callers that need a listener from a component added later, such as the settings
    /// toggles, pass null and attach it themselves.
    /// </summary>
    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        b.onClick.AddListener(() => Com_Audio.Instance.Button());
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// The box is turned by yaw degrees about the vertical axis, and size is in local axes, so at
    /// yaw 90 its x extent lies along world z. Trigger boxes, such as the rotate walls and the
    /// finish gate, report overlaps instead of blocking.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 position, float yaw, Vector3 size, string tag = null, bool trigger = false)
    {
        var go = Make(name, parent, tag);
        go.transform.localPosition = position;
        go.transform.localEulerAngles = new Vector3(0, yaw, 0);
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // A car: body box resting on the road, base with chassis, and four wheels.
    static GameObject Car(string name, Transform parent, string tag)
    {
        var car = Make(name, parent, tag);
        // The collider is 2 wide, 1 high and 4 long, raised 0.4, so it spans y −0.1 to 0.9 around
        // the car's origin.
        var box = car.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.4f, 0);
        box.size = new Vector3(2, 1, 4);
        // Being kinematic and without gravity, the rigidbody is not moved by physics forces. It
        // still lets the trigger walls and the finish gate detect the car.
        var body = car.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        car.AddComponent<Animator>();
        // Base/Chassis is the path by which the car scripts' carBase and chasis fields are found.
        var carBase = Make("Base", car.transform);
        Make("Chassis", carBase.transform);
        // Each wheel's place is read from its name: 1 to the side and 1.5 fore or aft.
        // FrontLeftWheel goes to (−1, 0, 1.5) and RearRightWheel to (1, 0, −1.5).
        foreach (string wheel in new[] { "FrontLeftWheel", "FrontRightWheel", "RearLeftWheel", "RearRightWheel" })
            Make(wheel, car.transform).transform.localPosition = new Vector3(wheel.Contains("Left") ? -1 : 1, 0, wheel.StartsWith("Front") ? 1.5f : -1.5f);
        return car;
    }

    /// <summary>The corners of level n (1-based): the start, each corner centre and the finish.</summary>
    public static List<Vector3> Path(int n)
    {
        var points = new List<Vector3> { Vector3.zero };
        // Integer division adds a straight every four levels: levels 1–4 have 3, 5–8 have 4, 9–12
        // have 5 and 13–16 have 6.
        int segments = 3 + (n - 1) / 4;
        for (int k = 0; k < segments; k++)
            points.Add(points[k] + (k % 2 == 0 ? Vector3.forward : Vector3.right) * (120 + 20 * ((n + k) % 3)));
        return points;
    }

    // What the player drives from the start to the finish: the straights less what each drifted corner cuts.
    static float Length(List<Vector3> path)
    {
        float length = 0;
        for (int k = 0; k + 1 < path.Count; k++) length += Vector3.Distance(path[k], path[k + 1]);
        // Every interior point is a corner and costs 8.6. Level 1 gives 140 + 160 + 120 − 2 × 8.6
        // = 402.8.
        return length - 8.6f * (path.Count - 2);
    }

    /// <summary>
    /// Builds one level under parent, around the origin: a ground strip per straight, a rotate wall
    /// before each corner, the finish gate at the last point and two AI cars near the start.
    /// </summary>
    static GameObject Level(int n, Transform parent)
    {
        var level = Make("Level" + n, parent);
        List<Vector3> path = Path(n);
        for (int k = 0; k + 1 < path.Count; k++)
        {
            Vector3 dir = (path[k + 1] - path[k]).normalized;
            // Yaw follows Path's alternation, 0 for straights along z and 90 for straights along
            // x, so the box's 30-wide x side always lies across the road.
            float yaw = k % 2 == 0 ? 0 : 90;
            // Strips reach half the road width past each corner centre, so consecutive strips
            // overlap. The first strip starts 20 behind the start and the last runs 60 past the
            // finish. For level 1 at k = 0, the strip runs from (0,0,−20) to (0,0,155).
            Vector3 from = path[k] - dir * (k == 0 ? 20 : RoadWidth / 2), to = path[k + 1] + dir * (k + 2 == path.Count ? 60 : RoadWidth / 2);
            // A strip 1 thick and lowered 0.5 has its top at y = 0. Level 1's first strip is 175
            // long and centred at (0,−0.5,67.5).
            Box("Ground" + (k + 1), level.transform, (from + to) / 2 + Vector3.down * 0.5f, yaw, new Vector3(RoadWidth, 1, Vector3.Distance(from, to)), "Ground");
            // Only straights that end in a corner get a wall; the last straight ends at the
            // finish.
            if (k + 2 < path.Count)
            {
                // The wall is a trigger placed 14 before the corner centre and set across the
                // road. It is 4 high and raised 1, so it covers y −1 to 3.
                var wall = Box("RotateWall" + (k + 1), level.transform, path[k + 1] - dir * 14 + Vector3.up, yaw, new Vector3(RoadWidth, 4, 1), null, true);
                wall.AddComponent<RotateWall>();
            }
        }
        // The gate's yaw matches the last straight. With an even point count, that straight's
        // index (Count − 2) is even and it runs along z, so the yaw is 0. The gate spans y −2 to
        // 38.
        Vector3 last = path[path.Count - 1];
        // The finish gate is tall enough for a revived car, which drives on 16 above the road.
        var finish = Box("FinishPoint", level.transform, last + Vector3.up * 18, path.Count % 2 == 0 ? 0 : 90, new Vector3(RoadWidth, 40, 2), "Finish Point", true);
        finish.AddComponent<FinishPoint>();
        // The two AI cars start on the first straight, at (−5,0,12) with speed 48 and at (5,0,24)
        // with speed 52, local to the level.
        for (int a = 0; a < 2; a++)
        {
            var ai = Car("AICar" + (a + 1), level.transform, "AI Player");
            ai.transform.localPosition = new Vector3(a == 0 ? -5 : 5, 0, 12 + 12 * a);
            var script = ai.AddComponent<AICarScript>();
            script.speed = 48 + 4 * a;
            // These lookups use the part names that Car gives, so renaming a part there breaks
            // them.
            script.carBase = ai.transform.Find("Base").gameObject;
            script.chasis = ai.transform.Find("Base/Chassis").gameObject;
            script.frontLeftWheel = ai.transform.Find("FrontLeftWheel").gameObject;
            script.frontRightWheel = ai.transform.Find("FrontRightWheel").gameObject;
            ai.transform.Find("RearLeftWheel").gameObject.AddComponent<WheelskidEnemy>();
            ai.transform.Find("RearRightWheel").gameObject.AddComponent<WheelskidEnemy>();
        }
        return level;
    }

    /// <summary>
    /// Player car i has the same parts as an AI car but carries LastPlayerScript, has no parent and
    /// no skid wheels. What Host.Prefab returns for it is what PlayerManager receives.
    /// </summary>
    static GameObject PlayerPrefab(int i)
    {
        var car = Car("Car" + i, null, "Player");
        var script = car.AddComponent<LastPlayerScript>();
        script.carBase = car.transform.Find("Base").gameObject;
        script.chasis = car.transform.Find("Base/Chassis").gameObject;
        script.frontLeftWheel = car.transform.Find("FrontLeftWheel").gameObject;
        script.frontRightWheel = car.transform.Find("FrontRightWheel").gameObject;
        return Host.Prefab(car);
    }

    public static void Build(int buildIndex)
    {
        // Audio first: its Awake hands the sources to every other script.
        var audio = Make("Com_Audio").AddComponent<Com_Audio>();
        // Only the bgm and engine clips are put on sources here; the other clips are just assigned
        // to Com_Audio's fields.
        audio._bgAud = Make("BgAudio", audio.transform).AddComponent<AudioSource>();
        audio._bgAud.clip = new AudioClip("bgm");
        audio._shotAud = Make("ShotAudio", audio.transform).AddComponent<AudioSource>();
        audio._shotAud.clip = new AudioClip("engine");
        audio.ac_button_ = new AudioClip("button");
        audio.ac_vectory_ = new AudioClip("victory");
        audio.ac_failed_ = new AudioClip("failed");
        audio.ac_skid_ = new AudioClip("skid");
        audio.ac_go_ = new AudioClip("go");
        audio.ac_timeDown_ = new AudioClip("timeDown");
        audio.ac_timeDown2_ = new AudioClip("timeDown2");
        audio.ac_buy_ = new AudioClip("buy");
        audio.ac_forbidden_ = new AudioClip("forbidden");

        // Program.Show reads this object's mark count through FindObjectOfType, so it has to
        // exist.
        Make("Skidmarks").AddComponent<Skidmarks>();
        Make("AndroidUtil").AddComponent<AndroidUtil>();

        // PlayerManager starts before GameManager, so the player car is there when GameManager looks.
        var playerManager = Make("PlayerManager");
        // players[0] is Car1 and players[5] is Car6.
        playerManager.AddComponent<PlayerManager>().players = new[] { PlayerPrefab(1), PlayerPrefab(2), PlayerPrefab(3), PlayerPrefab(4), PlayerPrefab(5), PlayerPrefab(6) };

        var managerObject = Make("Game Manager", null, "Game Manager");
        var gm = managerObject.AddComponent<GameManager>();
        var setting = managerObject.AddComponent<GameSetting>();

        var canvas = Make("Canvas").transform;
        gm.mainCanvas = canvas.gameObject;

        var main = Make("MainMenu", canvas);
        gm.mainMenu = main;
        Press("Play", main.transform, gm.Play);
        Press("Settings", main.transform, gm.SettingsOpen);
        Press("Shop", main.transform, gm.CarSelectorOpen);
        Press("Quit", main.transform, gm.Quit);
        var coins = Label("Coins", main.transform);
        coins.gameObject.AddComponent<CoinsCount>();
        // The same Coins label is kept current by CoinsCount and is also handed to GameSetting as
        // Gold.
        setting.Gold = coins.gameObject;
        // The level label sits directly on the canvas, outside MainMenu, and one Text serves both
        // GameManager and GameSetting.
        gm.currentLevelText = Label("Level", canvas);
        setting.levelText = gm.currentLevelText;

        var settings = Make("SettingsPanel", canvas, null, false);
        gm.settings = settings;
        // One pair of sprites is shared by all three toggles.
        Sprite on = new Sprite("on"), off = new Sprite("off");
        // The toggle component exists only after the button is made, so its click method is
        // attached here rather than through Press; the button keeps Press's click sound as well.
        var music = Press("Music", settings.transform, null).gameObject.AddComponent<MusicState>();
        music.sprite_On = on; music.sprite_Off = off;
        music.GetComponent<Button>().onClick.AddListener(music.ClickBgm);
        var sound = Press("Sound", settings.transform, null).gameObject.AddComponent<SoundState>();
        sound.sprite_On = on; sound.sprite_Off = off;
        sound.GetComponent<Button>().onClick.AddListener(sound.ClickSounds);
        var vibrate = Press("Vibrate", settings.transform, null).gameObject.AddComponent<VibrateState>();
        vibrate.sprite_On = on; vibrate.sprite_Off = off;
        vibrate.GetComponent<Button>().onClick.AddListener(vibrate.ClickVibrate);
        Press("Close", settings.transform, gm.SettingsClose);

        // CarContainer is an inactive root outside the canvas, and selector.cars[i] is
        // ShopCar(i+1) under it.
        var container = Make("CarContainer", null, null, false);
        gm.carContainer = container;
        var shop = Make("CarShop", canvas, null, false);
        gm.carSelector = shop;
        var selector = shop.AddComponent<CarSelector>();
        selector.cars = new GameObject[6];
        for (int i = 0; i < 6; i++) selector.cars[i] = Make("ShopCar" + (i + 1), container.transform);
        // picks[i] is wired to thumbnail Car(i+1), so index 0 calls Car1Select.
        UnityAction[] picks = { selector.Car1Select, selector.Car2Select, selector.Car3Select, selector.Car4Select, selector.Car5Select, selector.Car6Select };
        var thumbs = new GameObject[6];
        for (int i = 0; i < 6; i++) thumbs[i] = Press("Car" + (i + 1), shop.transform, picks[i]).gameObject;
        // unlock2 to unlock6 are thumbnails 2 to 6; thumbnail Car1 has no unlock field.
        selector.unlock2 = thumbs[1]; selector.unlock3 = thumbs[2]; selector.unlock4 = thumbs[3]; selector.unlock5 = thumbs[4]; selector.unlock6 = thumbs[5];
        selector.lockBack = new Sprite("locked");
        selector.unLockBack = new Sprite("unlocked");
        selector.carName = Label("CarName", shop.transform);
        selector.buyBtn = Press("Buy", shop.transform, selector.Buy);
        selector.selectBtn = Press("Select", shop.transform, selector.Select);
        selector.selectedText = Label("Selected", shop.transform);
        selector.coinsText = Label("ShopCoins", shop.transform);
        selector.coinsText.gameObject.AddComponent<CoinsCount>();
        selector.originalPoint = Make("OriginalPoint", shop.transform).transform;
        selector.numHint = Label("NumHint", shop.transform);
        selector.numHint.gameObject.SetActive(false);
        // Three tweens sit on the hidden NumHint label. The first keeps the default type Move and
        // goes by (0, 80, 0). The second scales to 1.5. The third fades, with endValueFloat left
        // at 0. All run over the default one second.
        selector.move = selector.numHint.gameObject.AddComponent<DOTweenAnimation>();
        selector.move.endValueV3 = new Vector3(0, 80, 0);
        selector.scale = selector.numHint.gameObject.AddComponent<DOTweenAnimation>();
        selector.scale.animationType = DOTweenAnimationType.Scale;
        selector.scale.endValueV3 = Vector3.one * 1.5f;
        selector.fade = selector.numHint.gameObject.AddComponent<DOTweenAnimation>();
        selector.fade.animationType = DOTweenAnimationType.Fade;
        selector.red = Color.red;
        Press("Close", shop.transform, gm.CarSelectorClose);

        var menu = Make("GameMenu", canvas, null, false);
        gm.menu = menu;
        // Program.Show prints this slider's value as progress.
        gm.level = Make("Progress", menu.transform).AddComponent<Slider>();

        var ready = Make("ReadTime", canvas, null, false);
        gm.readyTimePanel = ready;
        Label("Count", ready.transform, "3");

        var complete = Make("CompletePanel", canvas, null, false);
        complete.AddComponent<anim_Popup>();
        gm.gameCompleteUI = complete;
        gm.awardCount = Label("Award", complete.transform);
        Press("Continue", complete.transform, gm.Continue);
        // SucceedPanel is itself active inside the inactive CompletePanel, so it shows whenever
        // CompletePanel does.
        var succeed = Make("SucceedPanel", complete.transform).AddComponent<SucceedPanel>();
        succeed.AdButton = Press("AdReward", succeed.transform, succeed.AudioAd);
        Press("Next", succeed.transform, succeed.NextDirectLy);

        var over = Make("GameOverPanel", canvas, null, false);
        over.AddComponent<anim_Popup>();
        gm.gameOverUI = over;
        // FailPanel has two parts: Survive, which offers revival by ad or by coins, and Failure,
        // which offers Skip and Ship. GameManager also holds them as ResurgencePanel and
        // FailurePanel.
        var fail = Make("FailPanel", over.transform).AddComponent<FailPanel>();
        var survive = Make("Survive", fail.transform);
        gm.ResurgencePanel = survive;
        gm.resurgencePercentText = Label("Percent", survive.transform);
        gm.countDownText = Label("AdCountDown", survive.transform);
        // This one AdRevive button is held by GameManager as adButton and by FailPanel as
        // adSuviveButton, and clicking it calls GameManager.ResurgenceBtn.
        gm.adButton = Press("AdRevive", survive.transform, gm.ResurgenceBtn);
        fail.adSuviveButton = gm.adButton;
        fail.RegamePercent = Label("RegamePercent", survive.transform);
        fail.CountDown = Label("CountDown", survive.transform);
        fail.suviveButton = Press("CoinsRevive", survive.transform, fail.ContinueByCoins);
        var failure = Make("Failure", fail.transform);
        gm.FailurePanel = failure;
        gm.FailureText = Label("FailureText", failure.transform);
        fail.OverPercent = Label("OverPercent", failure.transform);
        Press("Skip", failure.transform, fail.Skip);
        Press("Ship", failure.transform, gm.Ship);

        gm.loading = Make("Loading", canvas, null, false);

        var rate = Make("RatePopup", canvas, null, false);
        var comment = Make("Comment", rate.transform);
        // Yes and No get only the click sound here; the popup's transform goes to both GameManager
        // and GameSetting.
        Press("Yes", comment.transform, null);
        Press("No", comment.transform, null);
        gm.Comment = rate.transform;
        setting.comment = rate.transform;
        setting.mask = Make("Mask", canvas, null, false);

        var fade = Make("Fade", canvas);
        fade.AddComponent<Image>().color = Color.black;
        fade.AddComponent<Com_Fade>();

        gm.explosion = Make("Explosion");
        gm.playerManager = playerManager;

        var levels = Make("Levels").transform;
        gm.levels = new GameObject[LevelCount];
        gm.levelLength = new float[LevelCount];
        for (int n = 1; n <= LevelCount; n++)
        {
            gm.levels[n - 1] = Level(n, levels);
            // levelLength holds PlayerSpeed divided by the driven length, not the length itself:
            // level 1 gives 70 / 402.8 ≈ 0.174.
            gm.levelLength[n - 1] = PlayerSpeed / Length(Path(n));
        }

        // The water is a solid 4000 × 4000 slab with its top at y = −9.5, below the road surface
        // at 0.
        var water = Box("Water", null, new Vector3(0, -10, 0), 0, new Vector3(4000, 1, 4000));
        water.AddComponent<MeshRenderer>();
        water.AddComponent<WaterMove>();

        var camera = Make("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<CameraFollow>();
        // The camera starts at startOffset; the other two offsets mirror each other in x and z.
        follow.startOffset = new Vector3(0, 10, -14);
        follow.afterStartoffset = new Vector3(-8, 16, -18);
        follow.afterRotateOffset = new Vector3(-18, 16, -8);
        camera.transform.position = follow.startOffset;

        var shopCamera = Make("ShopCamera", null, null, false);
        shopCamera.AddComponent<Camera>();
        // The shop camera starts inactive, and GameManager gets its Camera component.
        gm.ShopCamera = shopCamera.GetComponent<Camera>();
    }
}
