/*
 * Vibration toggle button. It shows the icon for Com_Audio.bl_SetVib on enable and again in Start.
 * A click flips the flag, swaps the icon and saves the choice as 1 or 0 under "Vib".
 * GameManager.GameOver reads the same flag before calling Handheld.Vibrate.
 */
using UnityEngine;
using UnityEngine.UI;
public class VibrateState : MonoBehaviour {
    public Sprite sprite_On;
    public Sprite sprite_Off;
    private Image image;

    void Awake()
    {
        image = this.transform.GetComponent<Image>();
    }
	void OnEnable()
    {
        if (Com_Audio.bl_SetVib)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
    }
    void Start()
    {
        if (Com_Audio.bl_SetVib)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
    }
    public void ClickVibrate()
    {
        Com_Audio.bl_SetVib = !Com_Audio.bl_SetVib;
        if (Com_Audio.bl_SetVib)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
        PlayerPrefs.SetInt("Vib", Com_Audio.bl_SetVib ? 1 : 0);
    }
}
