using Assets.Scripts.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Level-complete panel offering coins for an ad or a direct move to the next scene.
/// </summary>
public class SucceedPanel : MonoBehaviour
{
    public Button AdButton;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AudioAd()
    {
        if (!AndroidUtil._isAudit)
        {
            // Only the second callback grants coins; the first does nothing. After a grant the
            // button is disabled so the reward is given once.
            AndroidUtil.callPay(AndroidUtil.ACTION_AD_WATCH, new WatchingVedio(() =>
            {
            }, () =>
            {
                // Coins default to 200 when unset, so a first grant stores 400.
                PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 200) + 200);
                GameSetting.coinsCount.text = PlayerPrefs.GetInt("coins", 200).ToString();
                AdButton.interactable = false;
            }));
        }
        else
        {
            this.gameObject.SetActive(false);
            Com_Fade.SetScene(PlayerPrefs.GetInt("L", SceneManager.GetActiveScene().buildIndex) + 1);
        }
    }

    /// <summary>
    /// Re-enables the ad button for the next showing, adds 50 coins, stores the next build index
    /// under "L" and fades to it.
    /// </summary>
    public void NextDirectLy()
    {
        AdButton.interactable = true;
        this.gameObject.SetActive(false);
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 200) + 50);
        GameSetting.coinsCount.text = PlayerPrefs.GetInt("coins", 200).ToString();
        PlayerPrefs.SetInt("L", SceneManager.GetActiveScene().buildIndex + 1);
        Com_Fade.SetScene(PlayerPrefs.GetInt("L", SceneManager.GetActiveScene().buildIndex));
    }
}
