/*
 * Sound toggle button. On enable it shows the icon for Com_Audio.bl_SetSounds. A click flips the
 * flag, enables or disables the effects source ShotAud, swaps the icon and saves the choice as 1
 * or 0 under "Sound".
 */
using UnityEngine;
using UnityEngine.UI;
public class SoundState : MonoBehaviour {
    public Sprite sprite_On;
    public Sprite sprite_Off;
    private Image image;

    void Awake()
    {
        // Awake runs before OnEnable, so image is ready when OnEnable sets the sprite.
        image = this.transform.GetComponent<Image>();
    }
	void OnEnable () {
        if (Com_Audio.bl_SetSounds)
        {
            image.sprite = sprite_On;
        }
        else
        {
            image.sprite = sprite_Off;
        }
    }
	public void ClickSounds () {
       Com_Audio.bl_SetSounds = !Com_Audio.bl_SetSounds;
       if (Com_Audio.bl_SetSounds)
        {
            Com_Audio.ShotAud.enabled = true;
            image.sprite = sprite_On;
        }
        else
        {
            Com_Audio.ShotAud.enabled = false;
            image.sprite = sprite_Off;
        }
       PlayerPrefs.SetInt("Sound", Com_Audio.bl_SetSounds ? 1 : 0);
    }
}
