using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common;

public class MusicState : MonoBehaviour {
    public Sprite sprite_On;
    public Sprite sprite_Off;
    private Image image;
    void Awake()
    {
        image = transform.GetComponent<Image>();
    }
    void OnEnable()
    {
        // Sets the icon from the shared flag every time the button appears, so it matches changes
        // made elsewhere.
        if (Com_Audio.bl_SetBgm)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }

    }
    public void ClickBgm()
    {
        Com_Audio.bl_SetBgm = !Com_Audio.bl_SetBgm;
        if (Com_Audio.bl_SetBgm)
        {
            // The music source is shared, so this toggles music for every screen. It is disabled
            // when the scene loaded with music off.
            Com_Audio.BgAud.enabled = true;
            Com_Audio.BgAud.Play();

            image.sprite = sprite_On;
        }
        else
        {
            Com_Audio.BgAud.Stop();
            image.sprite = sprite_Off;

        }
        // Saved as 1 for on and 0 for off under the key "Bgm".
        PlayerPrefs.SetInt("Bgm", Com_Audio.bl_SetBgm ? 1 : 0);
    }
}
