using UnityEngine;
using UnityEngine.UI;

public class CoinsCount : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Refreshes on every enable so the text matches saved coins, defaulting to 200.
    /// </summary>
    private void OnEnable()
    {
        ChangeCoinsText();
    }
    public void ChangeCoinsText()
    {
        transform.GetComponent<Text>().text=PlayerPrefs.GetInt("coins", 200).ToString();
    }
}
