/*
 * Runs a car shop screen whose state lives entirely in PlayerPrefs: "Car N" is 1 once car N is
 * owned, "Select Car" is the 1-based car being viewed, "Current Car" is the 0-based car chosen for
 * play, and "coins" is the balance, defaulting to 200. The CarNSelect methods change only the
 * viewed car and its visible model. Update reads these keys every frame to pick the lock sprite
 * and whether Buy or Select is shown. Buy spends coins and animates the balance, Select commits
 * the viewed car, and a refused buy flashes the buy button red.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CarSelector : MonoBehaviour
{
    public GameObject[] cars;
    /// <summary>
    /// Prices keyed by the same "Car N" strings used in PlayerPrefs; car 1 has no entry because
    /// Start marks it owned.
    /// </summary>
    private Dictionary<string, int> vehiclePrice = new Dictionary<string, int>();

    /// <summary>
    /// Card backgrounds for cars 2 to 6, whose sprite switches between lockBack and unLockBack.
    /// </summary>
    public GameObject unlock2;
    public GameObject unlock3;
    public GameObject unlock4;
    public GameObject unlock5;
    public GameObject unlock6;

    public Sprite lockBack;
    public Sprite unLockBack;

    public Text carName;
    public Button buyBtn;
    public Button selectBtn;

    public Text selectedText;

    public Text numHint;
    public Text coinsText;
    public Transform originalPoint;

    public Color red;

    /// <summary>
    /// Awake sets this to the first instance; any later copy destroys its own GameObject.
    /// </summary>
    public static CarSelector instance;
    public DOTweenAnimation move, scale, fade;

    /// <summary>
    /// Shared by every running ColorHint, so overlapping flashes advance the same timer.
    /// </summary>
    float timeDown = 0;
    Color buyColor;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

    }

    void Start()
    {

        // Car 1 is written as owned on every start, so Select works for it without a purchase.
        PlayerPrefs.SetInt("Car 1", 1);

        // Dictionary.Add throws on a duplicate key, so these entries rely on Start running once
        // per instance.
        vehiclePrice.Add("Car 2", 400);
        vehiclePrice.Add("Car 3", 600);
        vehiclePrice.Add("Car 4", 800);
        vehiclePrice.Add("Car 5", 1000);
        vehiclePrice.Add("Car 6", 1200);
        buyColor = buyBtn.transform.GetComponent<Image>().color;

    }

    void OnEnable()
    {
        // Only owned cars get the unlocked sprite here; locked ones keep their current sprite, and
        // Update sets lockBack while a locked car is viewed.
        if (PlayerPrefs.GetInt("Car " + 2) == 1)
        {
            unlock2.GetComponent<Image>().sprite = unLockBack;
        }
        if (PlayerPrefs.GetInt("Car " + 3) == 1)
        {
            unlock3.GetComponent<Image>().sprite = unLockBack;
        }
        if (PlayerPrefs.GetInt("Car " + 4) == 1)
        {
            unlock4.GetComponent<Image>().sprite = unLockBack;
        }
        if (PlayerPrefs.GetInt("Car " + 5) == 1)
        {
            unlock5.GetComponent<Image>().sprite = unLockBack;
        }
        if (PlayerPrefs.GetInt("Car " + 6) == 1)
        {
            unlock6.GetComponent<Image>().sprite = unLockBack;
        }
        // A missing "Select Car" means car 1. The loop shows that model and hides the other five,
        // so cars needs at least six entries.
        int selectedNumber = PlayerPrefs.GetInt("Select Car", 1);

        for (int i = 0; i < 6; i++)
        {
            if (i == selectedNumber - 1)
            {
                cars[i].SetActive(true);
            }
            else
            {
                cars[i].SetActive(false);
            }
        }
    }
    private void Update()
    {
	// Polled every frame, so button visibility follows changes that Buy or Select make to
	// PlayerPrefs on the next frame.
	int num = PlayerPrefs.GetInt("Select Car", 1);
	switch (num)
        {
            case 1:
                // Car 1 is always owned, so only two states remain: it is the current car (Current
                // Car 0, which is also the value when the key is missing) and both buttons hide,
                // or another car is and Select is offered.
                if (PlayerPrefs.GetInt("Current Car", 0) == 0)
                {
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(false);
                }
                else
                {
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(true);
                }
                break;
            case 2:
                // Current Car is 0-based, so car 2 is current when it holds 1. Owned and current
                // hides both buttons, not owned shows Buy with the lock sprite, and owned but not
                // current shows Select. Cases 3 to 6 repeat this, each checking the index one
                // below its car number.
                if (PlayerPrefs.GetInt("Car 2") == 1 && PlayerPrefs.GetInt("Current Car") == 1)
                {
                    unlock2.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("Car 2") == 0)
                {
                    unlock2.GetComponent<Image>().sprite = lockBack;
                    buyBtn.gameObject.SetActive(true);
                    selectBtn.gameObject.SetActive(false);
                }
                else
                {
                    unlock2.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(true);
                }
                break;
            case 3:
                if (PlayerPrefs.GetInt("Car 3") == 1 && PlayerPrefs.GetInt("Current Car") == 2)
                {
                    unlock3.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("Car 3") == 0)
                {
                    unlock3.GetComponent<Image>().sprite = lockBack;
                    buyBtn.gameObject.SetActive(true);
                    selectBtn.gameObject.SetActive(false);
                }
                else
                {
                    unlock3.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(true);
                }
                break;
            case 4:
                if (PlayerPrefs.GetInt("Car 4") == 1 && PlayerPrefs.GetInt("Current Car") == 3)
                {
                    unlock4.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("Car 4") == 0)
                {
                    unlock4.GetComponent<Image>().sprite = lockBack;
                    buyBtn.gameObject.SetActive(true);
                    selectBtn.gameObject.SetActive(false);
                }
                else
                {
                    unlock4.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(true);
                }
                break;
            case 5:
                if (PlayerPrefs.GetInt("Car 5") == 1 && PlayerPrefs.GetInt("Current Car") == 4)
                {
                    unlock5.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("Car 5") ==0)
                {
                    unlock5.GetComponent<Image>().sprite = lockBack;
                    buyBtn.gameObject.SetActive(true);
                    selectBtn.gameObject.SetActive(false);
                }
                else
                {
                    unlock5.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(true);
                }
                break;
            case 6:
                if (PlayerPrefs.GetInt("Car 6") == 1 && PlayerPrefs.GetInt("Current Car") == 5)
                {
                    unlock6.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("Car 6") == 0)
                {
                    unlock6.GetComponent<Image>().sprite = lockBack;
                    buyBtn.gameObject.SetActive(true);
                    selectBtn.gameObject.SetActive(false);
                }
                else
                {
                    unlock6.GetComponent<Image>().sprite = unLockBack;
                    buyBtn.gameObject.SetActive(false);
                    selectBtn.gameObject.SetActive(true);
                }
                break;
            // Any other stored value leaves the buttons as they were.
            default:
                break;

        }

        Debug.Log("curr:" + PlayerPrefs.GetInt("Current Car"));
    }

    /// <summary>
    /// Each CarNSelect stores N as the viewed car and shows only cars[N-1]. None of them change
    /// Current Car; only Select writes it.
    /// </summary>
    public void Car1Select()
    {
        PlayerPrefs.SetInt("Select Car", 1);
        cars[0].SetActive(true);
        cars[1].SetActive(false);
        cars[2].SetActive(false);
        cars[3].SetActive(false);
        cars[4].SetActive(false);
        cars[5].SetActive(false);

    }
    public void Car2Select()
    {
        PlayerPrefs.SetInt("Select Car", 2);

        cars[0].SetActive(false);
        cars[1].SetActive(true);
        cars[2].SetActive(false);
        cars[3].SetActive(false);
        cars[4].SetActive(false);
        cars[5].SetActive(false);

    }
    public void Car3Select()
    {
        PlayerPrefs.SetInt("Select Car", 3);

        cars[0].SetActive(false);
        cars[1].SetActive(false);
        cars[2].SetActive(true);
        cars[3].SetActive(false);
        cars[4].SetActive(false);
        cars[5].SetActive(false);
    }
    public void Car4Select()
    {
        PlayerPrefs.SetInt("Select Car", 4);

        cars[0].SetActive(false);
        cars[1].SetActive(false);
        cars[2].SetActive(false);
        cars[3].SetActive(true);
        cars[4].SetActive(false);
        cars[5].SetActive(false);

    }
    public void Car5Select()
    {
        PlayerPrefs.SetInt("Select Car", 5);

        cars[0].SetActive(false);
        cars[1].SetActive(false);
        cars[2].SetActive(false);
        cars[3].SetActive(false);
        cars[4].SetActive(true);
        cars[5].SetActive(false);

    }
    public void Car6Select()
    {
        PlayerPrefs.SetInt("Select Car", 6);

        cars[0].SetActive(false);
        cars[1].SetActive(false);
        cars[2].SetActive(false);
        cars[3].SetActive(false);
        cars[4].SetActive(false);
        cars[5].SetActive(true);

    }
    public void Select()
    {
        int selectCarNum = PlayerPrefs.GetInt("Select Car", 1);
        // An unowned car is ignored. Example: viewing car 3 after buying it stores Current Car 2,
        // which Update then reads as car 3 being current.
        if (PlayerPrefs.GetInt("Car " + selectCarNum)==1)
        {
            PlayerPrefs.SetInt("Current Car", selectCarNum - 1);
        }
    }
    public void Buy()
    {       
            // The key is rebuilt from the viewed car, e.g. Select Car 4 gives "Car 4" and a price
            // of 800.
            int selectNum = PlayerPrefs.GetInt("Select Car", 0);
            Debug.Log("selectNum" + selectNum);
            string c = "Car " + selectNum;
            Debug.Log("是否购买" + PlayerPrefs.GetInt(c, 0));
            // The && stops before the price lookup when the car is already owned, so an owned car
            // goes to the else branch. With fresh prefs the balance is 200, below the cheapest
            // price of 400.
            if (PlayerPrefs.GetInt(c, 0) == 0 && PlayerPrefs.GetInt("coins", 200) >= vehiclePrice[c])
            {
                PlayerPrefs.SetInt(c, 1);
            Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_buy);

            // ShowPrice runs before the balance is lowered so it receives the old total: 1000
            // coins buying car 3 animates 1000 down to 400 and shows -600.
            ShowPrice(PlayerPrefs.GetInt("coins", 200), vehiclePrice[c]);
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 200) - vehiclePrice[c]);
            Debug.Log("是否购买" + PlayerPrefs.GetInt(c, 0));

        }
        else
            {
            //提示金钱不够颜色提示
            Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_forbidden);

            StartCoroutine(ColorHint());
        }
    }
    void ShowPrice(int coins, int price)
    {
        Sequence sequence = DOTween.Sequence();
        // Nothing replays the sequence, so it is killed once it completes.
        sequence.SetAutoKill(true);

        Debug.Log(coins + ">>>" + (coins - price));

        // Tweens a float from coins to coins - price over 0.8 seconds; each step is floored, so
        // the label counts down in whole numbers.
        sequence.Append(DOTween.To(value =>
        {
            double result = System.Math.Floor(value);
            coinsText.text = result.ToString();
        }, coins, (coins - price), 0.8f));

        numHint.text = "-" + price;
        // Switching numHint off then on leaves it active even after Init has hidden it, before the
        // three DOTween animations restart from their start.
        numHint.gameObject.SetActive(false);
        numHint.gameObject.SetActive(true);

        move.DORestart();
        scale.DORestart();
        fade.DORestart();

    }

    /// <summary>
    /// Hides numHint and puts it back at originalPoint's position and scale with full alpha, ready
    /// for the next ShowPrice.
    /// </summary>
    public void Init()
    {
        Debug.Log("Init");

        numHint.gameObject.SetActive(false);

        numHint.transform.position = originalPoint.position;
        numHint.transform.localScale = originalPoint.localScale;
        numHint.color = new Color(numHint.color.r, numHint.color.g, numHint.color.b, 1);
    }

    /// <summary>
    /// Starts red and toggles each time more than 0.15 seconds have built up in timeDown. time
    /// counts three toggles (red to normal, normal to red, red to normal), so a lone flash ends on
    /// buyColor after roughly half a second.
    /// </summary>
    IEnumerator ColorHint()
    {
        bool isRed = true;
        int time = 3;

        buyBtn.transform.GetComponent<Image>().color = red;

        while (true)
        {
            timeDown += Time.deltaTime;

            // Waits about one frame per loop; timeDown is advanced by the frame length before each
            // wait.
            yield return new WaitForSeconds(Time.deltaTime);

            if (timeDown > 0.15f)
            {

                timeDown = 0;

                time = time - 1;

                if (isRed)
                {
                    // The colour from Start, so a flash begun during another still ends on it.
                    buyBtn.transform.GetComponent<Image>().color = buyColor;
                }
                else
                {
                    buyBtn.transform.GetComponent<Image>().color = red;
                }

                isRed = !isRed;
            }

            // time reaches 0 only through the toggle above, so the loop ends right after the third
            // toggle.
            if (time == 0)
            {
                break;
            }
        }

    }
}
