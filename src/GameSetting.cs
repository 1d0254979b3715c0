/*
 * Handles the hardware Escape key for the whole game. The static escapeType records which screen
 * is showing, and each press runs the matching close, restart or exit action through GameManager
 * or AndroidUtil. It also schedules a delayed banner ad on Awake unless in audit mode, and can
 * write a new Data object to disk as JSON.
 */
using System;
using System.IO;
using UnityEngine.SceneManagement;
using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;
public enum EscapeType
{
    Gaming,
    Ready,
    Setup,
    Shop,
    FailurePanel,
    SucceedPanel,
    AD
}
public class GameSetting : MonoBehaviour {
    public GameObject Gold;
    /// <summary>
    /// Static, so its value survives scene reloads; every Escape branch except Ready and AD sets it
    /// back to Ready before acting.
    /// </summary>
    public static EscapeType escapeType = EscapeType.Ready;
    public Text levelText;
    public Transform comment;

    public GameObject mask;
    public static Transform Comment;
    public static float value;
    public static Text coinsCount;
	public GameManager GM;
    private void Awake()
    {
        if (!AndroidUtil._isAudit)
        {
            // Invoke finds the method by its name string, so renaming DelayBannerAD would silently
            // stop the banner that shows after four seconds.
            Invoke("DelayBannerAD", 4);
        }
      
        GM = FindObjectOfType<GameManager>();
        // Gold must carry a Text component, and the static field lets other code reach it without
        // a GameSetting instance.
        coinsCount = Gold.GetComponent<Text>();
    }
    private void DelayBannerAD()
    {
        AndroidUtil.ShowBannerAd();
    }
	void Start () {

	}
	
	// Update is called once per frame
	void Update () { 
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeButton();
        }
	}
    void EscapeButton()
    {
        switch (escapeType)
        {
            case EscapeType.Gaming:
                escapeType = EscapeType.Ready;
                SceneManager.LoadScene(0);
                break;
            case EscapeType.Ready:
                AndroidUtil.callAndroid(AndroidUtil.ACTION_EXIT_BACK);
                break;
            case EscapeType.Setup:
                escapeType = EscapeType.Ready;
                GM.SettingsClose();
                // Only the shop sets this flag; closing the settings clears it too.
                GameManager.isShopOpen = false;

                if (!AndroidUtil._isAudit)
                {
                    // Integer Range excludes its upper bound and gives 0 to 99, so values 0 to 79
                    // show the pause ad about 80 percent of the time.
                    int _rate = UnityEngine.Random.Range(0, 100);

                    Debug.Log("广告rate" + _rate);
                    if (_rate < 80)
                    {
                        UnityEngine.Debug.Log("暂停广告");
                        AndroidUtil.showPauseAd(false, 0);
                    }
                }
                break;
            case EscapeType.Shop:
                escapeType = EscapeType.Ready;
                GM.CarSelectorClose();
                if (!AndroidUtil._isAudit)
                {
                    int _rate = UnityEngine.Random.Range(0, 100);

                    Debug.Log("广告rate" + _rate);
                    if (_rate < 80)
                    {
                        UnityEngine.Debug.Log("暂停广告");
                        AndroidUtil.showPauseAd(false, 0);
                    }
                }
                break;
            case EscapeType.FailurePanel:
                escapeType = EscapeType.Ready;
                GM.Ship();
                break;
            case EscapeType.SucceedPanel:
                escapeType = EscapeType.Ready;
                GM.Continue();
                break;
            // Escape does nothing here, and escapeType stays AD.
            case EscapeType.AD:
                break;
        }
    }
    public static  void Save()
    {
        // Each call overwrites data2.dat with whatever a newly constructed Data object holds.
        File.WriteAllText(Application.persistentDataPath + "/data2.dat", JsonUtility.ToJson(new Data()));
    }
    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/data2.dat"))
        {
            try
            {
                Data data = JsonUtility.FromJson<Data>(File.ReadAllText(Application.persistentDataPath + "/data2.dat"));
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
