/*
 * Fail screen that offers one revive paid with 50 coins before showing the final failure view.
 * OnEnable picks the Survive or Failure child from reviveTime. Update counts stayTime down on
 * CountDown and disables the coin button once it runs out. OnDisable hides both children again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FailPanel : MonoBehaviour
{

    public Text RegamePercent;
    public Text OverPercent;

    public int reviveTime = 1;
    public float stayTime = 5;
    public Text CountDown;
    public Button suviveButton;
    public Button adSuviveButton;

    private void Start()
    {
    }

    void Update()
    {
        if (CountDown && stayTime > 0)
        {
            // stayTime is lowered first and then rounded up, so 4.3 seconds left shows 5 and 0.2
            // shows 1.
            int number = Mathf.CeilToInt(stayTime -= UnityEngine.Time.deltaTime);
            CountDown.text = number.ToString();
        }
        else
        {
            suviveButton.interactable = false;
        }
    }

    void OnEnable()
    {
        Debug.Log(reviveTime);
        // The revive costs 50 from the "coins" key, which defaults to 200.
        if (PlayerPrefs.GetInt("coins", 200) >= 50)
        {
            suviveButton.interactable = true;
        }
        else
            suviveButton.interactable = false;

        // reviveTime starts at 1, so the first enable shows Survive and uses it up; later enables
        // on this instance show Failure.
        if (reviveTime > 0)
        {
            reviveTime--;
            RegamePercent.text = Mathf.Round(GameSetting.value * 100) + "%";
            transform.Find("Failure").gameObject.SetActive(false);
            transform.Find("Survive").gameObject.SetActive(true);
        }
        else
        {
            OverPercent.text = Mathf.Round(GameSetting.value * 100) + "%";
            transform.Find("Survive").gameObject.SetActive(false);
            transform.Find("Failure").gameObject.SetActive(true);
        }
        CountDown.text = ((int)stayTime).ToString();
    }

    public void ContinueByCoins()
    {
        
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 200) - 50);
        GameSetting.coinsCount.text = PlayerPrefs.GetInt("coins", 200).ToString();

        // Plays the dark-then-light fade without loading a scene, over the revive.
        Com_Fade.bl_darkToLight = true;
        GameManager.instance.Resurgence();
    }
    public void Skip()
    {
        gameObject.SetActive(false);
        // Reloads the active scene by its build index through Com_Fade's fade-out.
        Com_Fade.SetScene(SceneManager.GetActiveScene().buildIndex);//重新加载
    }

    private void OnDisable()
    {
        transform.Find("Survive").gameObject.SetActive(false);
        transform.Find("Failure").gameObject.SetActive(false);
    }
}
