/*
 * Runs one race scene. It picks the active level from the saved "Current Level", switches the
 * menu, settings, shop and result panels, and keeps GameSetting.escapeType matched to the panel on
 * screen. Each frame Update reads the player's LastPlayerScript and the FinishPoint to choose
 * between failure, revival and victory, and it fills the progress slider. Play and Resurgence both
 * run ReadyCountDown before the car gets speed 70. GameOver can offer one ad-paid revival, which
 * moves the car onto the ground piece carrying the most AI cars. Every run ends with a reload of
 * scene 0 through Continue, NextLevel or Ship.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using DG.Tweening;
using Assets.Scripts.Common;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// FindGrounds fills this list and Resurgence reads it. Being static, it survives scene
    /// reloads, so FindGrounds must clear it before refilling it.
    /// </summary>
    static List<GroundScript> groundList = new List<GroundScript>();

    public bool started;
    public bool gameComplete;

    public GameObject mainMenu;
    public GameObject settings;
    public GameObject carSelector;
    public GameObject gameCompleteUI;
    public Text awardCount;
    public GameObject loading;
    public GameObject gameOverUI;
    public GameObject mainCanvas;
    public GameObject carContainer;
    public GameObject menu;
    public GameObject FailurePanel;
    public GameObject ResurgencePanel;
    public Text resurgencePercentText;
    public Text countDownText;
    public Button adButton;
    public Text FailureText;
    public Text currentLevelText;

    public Slider level;
    public GameObject explosion;

    public GameObject[] levels;
    public float[] levelLength;
    public GameObject playerManager;

    public bool resurgence = true;
    private bool theGameJustOverOnce = true;
    private float readyTime = 2;
    private float resurgenceTime = 3;

    private int levelIndex;
    public static bool isShopOpen = false;
    public Camera ShopCamera;
    public Transform Comment;
    LastPlayerScript playerScript;
    Vector3 PlayerPosition;
    Vector3 PlayerEulerAngles;
    public GameObject readyTimePanel;

    /// <summary>
    /// Collects objects tagged "Ground" whose names also contain "Ground" and adds a GroundScript
    /// to each. That script's collision callbacks count the "AI Player" objects currently touching
    /// the piece.
    /// </summary>
    public static void FindGrounds()
    {
        grounds = GameObject.FindGameObjectsWithTag("Ground");
        groundList.Clear();
        foreach (GameObject g in grounds)
        {
            if (g.name.Contains("Ground"))
            {
                g.AddComponent<GroundScript>();
                groundList.Add(g.GetComponent<GroundScript>());
            }
        }
    }

    private static GameObject[] grounds;

    public static GameManager instance;
    /// <summary>
    /// After a scene reload the old manager has been destroyed and compares equal to null under
    /// Unity's equality, so the new one becomes instance. For a duplicate, only this component is
    /// removed, not its GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this);
        }
    }


    void Start()
    {
        mainMenu.SetActive(true);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        menu.SetActive(false);
        carContainer.SetActive(false);
        explosion.SetActive(false);
        // The static state outlives a reload by button, so the main menu sets it afresh.
        GameSetting.escapeType = EscapeType.Ready;

        // This cache is used for the slider check and by Resurgence. Update still looks the player
        // up by tag each time it checks for a crash.
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>();

        // GetInt returns 0 for a missing key, so the first run starts at level 1.
        if (PlayerPrefs.GetInt("Current Level") < 1)
            PlayerPrefs.SetInt("Current Level", 1);

        // Past level 16, a random one of the first 15 levels is played, since integer Range
        // excludes 15 and gives 0 to 14. Levels 1 to 16 map to levels[0] to levels[15], so the
        // array needs at least 16 entries.
        if (PlayerPrefs.GetInt("Current Level") > 16)
        {
            int random = Random.Range(0, 15);
            for (int j = 0; j < levels.Length; j++)
            {
                levels[j].SetActive(false);
            }
            levels[random].SetActive(true);
            levelIndex = random;
        }
        else
        {
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].SetActive(false);
            }
            levels[PlayerPrefs.GetInt("Current Level") - 1].SetActive(true);
            // levelIndex indexes levelLength, so the two arrays must line up with the active
            // level.
            levelIndex = PlayerPrefs.GetInt("Current Level") - 1;
        }

        currentLevelText.text = PlayerPrefs.GetInt("Current Level").ToString();

        // For level 3 this shows "+160".
        awardCount.text = "+" + GetAward();
        FindGrounds();
    }

    int GetAward()
    {
        // The award grows 20 per level; for example, level 3 gives 100 + 60 = 160 coins.
        int level = PlayerPrefs.GetInt("Current Level");
        int award = 100 + level * 20;
        return award;
    }

    void Update()
    {

        // While the shop is open, the crash and finish checks and the slider all pause.
        if (isShopOpen)
        {
            return;
        }

        // The speed check ties failure to a moving car. GameOver zeroes the speed at once when a
        // revival is offered and after half a second otherwise.
        if (GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().gameOver)
        {
            if (GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().speed > 0)
            {
                GameOver(false);
            }
        }
        else if (GameObject.FindGameObjectWithTag("Finish Point").GetComponent<FinishPoint>().player > 1)
        {
            GameOver(true);
        }
        else if (GameObject.FindGameObjectWithTag("Finish Point").GetComponent<FinishPoint>().player == 1 && !succeed)
        {
            GameCompleteStart();
        }

        // The slider grows by levelLength per second of driving. For example, 0.05 takes 20 s to
        // go from 0 to 1. After a win it grows five times as fast.
        if (playerScript.speed > 0 && started)
        {
            level.value += levelLength[levelIndex] * Time.deltaTime;
        }
        else if (win)
        {
            level.value += levelLength[levelIndex] * Time.deltaTime * 5f;
            Debug.Log("win");
        }
    }

    public void Play()
    {
        GameSetting.escapeType = EscapeType.Gaming;
        mainMenu.SetActive(false);
        menu.SetActive(true);
        explosion.SetActive(false);
        readyTimePanel.SetActive(true);
        // The shop may have replaced the car since Start.
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>();
        // The callback runs only after the countdown. started flips only then, so LastPlayerScript
        // neither moves the car nor reads taps while the numbers show.
        StartCoroutine(ReadyCountDown(() => {
            GameObject.FindObjectOfType<LastPlayerScript>().gameOver = false;
            started = true;
            GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().speed = 70;
        }));
    }

    public void SettingsOpen()
    {
        mainMenu.SetActive(false);
        settings.SetActive(true);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        menu.SetActive(false);
        explosion.SetActive(false);

        GameSetting.escapeType = EscapeType.Setup;
    }

    public void SettingsClose()
    {
        mainMenu.SetActive(true);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        menu.SetActive(false);
        explosion.SetActive(false);
        GameSetting.escapeType = EscapeType.Ready;
        // Outside audit mode, rate runs from 0 to 99, so rate < 80 shows the pause ad 80 times in
        // 100.
        if (!AndroidUtil._isAudit)
        {
            int rate = Random.Range(0, 100);
            Debug.Log("广告rate" + rate);
            if (rate < 80)
            {
                Debug.Log("暂停广告");
                AndroidUtil.showPauseAd(false, 0.0f);
            }
        }
    }

    public void CarSelectorOpen()
    {
        // isShopOpen halts Update, so no race checks run behind the shop.
        isShopOpen = true;
        ShopCamera.gameObject.SetActive(true);
        mainMenu.SetActive(false);
        settings.SetActive(false);
        carSelector.SetActive(true);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        menu.SetActive(false);
        explosion.SetActive(false);
        // The car container appears 0.5 s later, from CarContainerWait.
        StartCoroutine("CarContainerWait");

        GameSetting.escapeType = EscapeType.Shop;
    }

    public void CarSelectorClose()
    {
        ShopCamera.gameObject.SetActive(false);
        mainMenu.SetActive(true);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        mainCanvas.SetActive(true);
        menu.SetActive(false);
        carContainer.SetActive(false);
        explosion.SetActive(false);
        // Rebuilds the player car from the shop choice. Play fetches the new LastPlayerScript
        // again before racing.
        playerManager.GetComponent<PlayerManager>().PlayerInstantiate();

        GameSetting.escapeType = EscapeType.Ready;
        isShopOpen = false;
        if (!AndroidUtil._isAudit)
        {
            int rate = Random.Range(0, 100);
            Debug.Log("广告rate" + rate);
            if (rate < 80)
            {
                Debug.Log("暂停广告");
                AndroidUtil.showPauseAd(false, 0.0f);
            }
        }
    }

    /// <summary>
    /// Repeats Start's level choice without updating levelIndex or the level text.
    /// </summary>
    public void InitScene()
    {
        if (PlayerPrefs.GetInt("Current Level") > 16)
        {
            int random = Random.Range(0, 15);
            for (int j = 0; j < levels.Length; j++)
            {
                levels[j].SetActive(false);
            }
            levels[random].SetActive(true);
        }
        else
        {
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].SetActive(false);
            }
            levels[PlayerPrefs.GetInt("Current Level") - 1].SetActive(true);
        }

        FindGrounds();
    }

    public void Continue()
    {
        mainMenu.SetActive(false);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        menu.SetActive(false);
        explosion.SetActive(false);

        // "coins" is the one key for coins, shared with the shop and both result panels.
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 200) + GetAward());

        // NextLevel reloads the scene, which gives the next level a fresh succeed.
        NextLevel();
    }


    /// <summary>
    /// isEnd is true when another car reached the finish first and false for a crash. Only a crash
    /// can offer a revival.
    /// </summary>
    public void GameOver(bool isEnd)
    {
        GameSetting.escapeType = EscapeType.FailurePanel;
        mainMenu.SetActive(false);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        GameSetting.value = level.value;
        gameOverUI.SetActive(true);
        // The cast truncates, so a slider value of 0.876 shows 87.
        resurgencePercentText.text = string.Format("已完成 {0} %", (int)(level.value * 100));
        FailureText.text = string.Format("已完成 {0} %", (int)(level.value * 100));
        // Resurgence sets resurgence to false, so any later failure in the same scene load goes
        // straight to the failure panel.
        if (resurgence && !isEnd)
        {
            StartCoroutine(ResurgenceCountDown());
            ResurgencePanel.gameObject.SetActive(true);
            FailurePanel.gameObject.SetActive(false);
            Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_failed);
            if (Com_Audio.bl_SetVib)
                Handheld.Vibrate();
            GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().speed = 0;
        }
        else
        {
            ResurgencePanel.gameObject.SetActive(false);
            FailurePanel.gameObject.SetActive(true);
            StartCoroutine(PlayerStop());
        }
        menu.SetActive(true);
        explosion.SetActive(false);
    }
    public void ResurgenceBtn()
    {
        // Ends ResurgenceCountDown so it cannot disable the ad button mid-ad. It also cancels any
        // other coroutine this component started, such as PlayerStop.
        StopAllCoroutines();
        if (!AndroidUtil._isAudit)
        {
            // callPay gets two callbacks. The first restores audio and returns the escape state to
            // FailurePanel. The second revives the car, restores audio and sets Gaming. Both
            // respect the saved audio settings, so a muted channel stays muted.
            AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, new WatchingVedio(() =>
            {
                GameSetting.escapeType = EscapeType.FailurePanel;
                if (Com_Audio.bl_SetBgm) Com_Audio.BgAud.Play();
                if (Com_Audio.bl_SetSounds) Com_Audio.ShotAud.enabled = true;
            }, () =>
            {
                Resurgence();
                if (Com_Audio.bl_SetBgm)
                    Com_Audio.BgAud.Play();
                if (Com_Audio.bl_SetSounds)
                    Com_Audio.ShotAud.enabled = true;
                GameSetting.escapeType = EscapeType.Gaming;
            }));
            // Music and effects stay silent while the ad plays.
            Com_Audio.BgAud.Pause();
            Com_Audio.ShotAud.enabled = false;
            GameSetting.escapeType = EscapeType.AD;
        }
    }
    public void Resurgence()
    {
        GameSetting.escapeType = EscapeType.Gaming;
        mainMenu.SetActive(false);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(false);
        gameOverUI.SetActive(false);
        resurgence = false;
        playerScript.gameOver = false;

        // Finds the ground piece carrying the most AI cars. The strict > keeps the earliest piece
        // on ties, and if every count is 0 it falls back to index 0. This requires groundList to
        // be non-empty.
        int max = 0;
        int maxIndex = 0;
        for (int i = 0; i < groundList.Count; i++)
        {
            if (groundList[i].AICount > max)
            {
                max = groundList[i].AICount;
                maxIndex = i;
            }
        }

        // Places the car 16 units above and 30 units behind the chosen piece along its forward
        // axis, facing the piece's yaw.
        PlayerPosition = groundList[maxIndex].transform.position + Vector3.up * 16 + groundList[maxIndex].transform.forward * -30f;
        PlayerEulerAngles = groundList[maxIndex].transform.localEulerAngles;
        playerScript.transform.position = PlayerPosition;
        playerScript.transform.eulerAngles = PlayerEulerAngles;
        // Matching turnAngle to the new heading lets Straight ease carBase toward it, and the next
        // tap toggles from there.
        playerScript.turnAngle = groundList[maxIndex].transform.localEulerAngles.y;

        readyTimePanel.SetActive(true);
        // started stays true from Play, so only gameOver and speed need restoring.
        StartCoroutine(ReadyCountDown(()=> {
            GameObject.FindObjectOfType<LastPlayerScript>().gameOver = false;
            GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().speed = 70;
        }));
    }

    IEnumerator ReadyCountDown(Action action)
    {
        // Trace of the countdown: after 0.4 s it shows 3 and readyTime drops to 1. Every 0.6 s
        // after that it shows 2 (readyTime 0), then 1 (readyTime -1), and the loop exits. "GO"
        // then stays up for 0.4 s before the action runs.
        float changeTextTime = 0.4f;
        do
        {
            changeTextTime -= Time.deltaTime;
            if (changeTextTime < 0.0f)
            {
                Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_timeDown);
                readyTimePanel.transform.GetChild(0).GetComponent<Text>().text = (readyTime + 1).ToString();
                readyTime -= 1;
                changeTextTime = 0.6f;
            }
            // Waits about one frame per pass. Each pass subtracts that frame's deltaTime.
            yield return new WaitForSeconds(Time.deltaTime);
        } while (readyTime >= 0.0f);
        readyTimePanel.transform.GetChild(0).GetComponent<Text>().text = "GO";
        yield return new WaitForSeconds(0.4f);
        readyTimePanel.SetActive(false);
        // Restores readyTime so a later countdown, after a revival, starts from 3 again.
        readyTime = 2.0f;
        Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_go);
        action();
    }

    /// <summary>
    /// Counts 3 down to 0 once a second and then disables the ad button. resurgenceTime is never
    /// reset, so a second run ends at once.
    /// </summary>
    IEnumerator ResurgenceCountDown()
    {
        // Starting at 0 makes the first number appear on the first pass. Each later one follows a
        // second apart.
        float changeTextTime = 0f;
        do
        {
            changeTextTime -= Time.deltaTime;
            if (changeTextTime < 0.0f)
            {
                Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_timeDown2);
                countDownText.text = Mathf.Ceil(resurgenceTime).ToString();
                resurgenceTime -= 1;

                changeTextTime = 1.0f;
            }

            yield return new WaitForSeconds(Time.deltaTime);
        } while (resurgenceTime >= 0.0f);
        // Once time is up, only the ad button is disabled. The revival panel stays on screen.
        adButton.interactable = false;
        Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_failed);
    }

    public void GameCompleteStart()
    {
        GameSetting.escapeType = EscapeType.SucceedPanel;
        mainMenu.SetActive(false);
        settings.SetActive(false);
        carSelector.SetActive(false);
        loading.SetActive(false);
        gameCompleteUI.SetActive(true);
        gameOverUI.SetActive(false);
        explosion.SetActive(true);
        // win makes Update fill the slider five times as fast. Only a scene reload clears it.
        win = true;
        Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_vectory);
        StartCoroutine("PlayerStop");

        if (!AndroidUtil._isAudit)
        {
            GameObject.FindObjectOfType<AndroidUtil>().showResultAd(Comment, false, 0.0f);
        }
        succeed = true;
    }
    private float intervalTime;
    bool succeed;
    bool win;

    public void Quit()
    {
        Application.Quit();
    }

    public void NextLevel()
    {
        // Advances the saved level and reloads scene 0, where Start picks the level again and
        // resets all non-static state.
        int level = PlayerPrefs.GetInt("Current Level");
        level += 1;
        PlayerPrefs.SetInt("Current Level", level);
       
        SceneManager.LoadScene(0);
    }

    public void Ship()
    {
        // Reloads without changing the saved level, so levels up to 16 replay the same level.
        // Beyond 16 a new random one is picked.
        SceneManager.LoadScene(0);
    }

    IEnumerator PlayerStop()
    {
        // The half-second delay lets the car roll on briefly before it stops.
        yield return new WaitForSeconds(0.5f);
        GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().speed = 0;
    }

    IEnumerator CarContainerWait()
    {

        yield return new WaitForSeconds(0.5f);
        carContainer.SetActive(true);
    }
}
