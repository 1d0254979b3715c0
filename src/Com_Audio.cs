/*
 * Holds the game's two audio sources and its clips in static fields, so other code can play sounds
 * through Com_Audio.ShotAud without a reference. Awake publishes the instance and both sources,
 * reads the settings from PlayerPrefs and applies them. Start then copies the inspector clips into
 * the static clip fields, so those are set only from Start onward.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Com_Audio : MonoBehaviour
{
    [Header("Ssetting")]
    [Space(32)]
    public static bool bl_SetVib = true;
    public static bool bl_SetBgm = true;
    public static bool bl_SetSounds = true;

    public AudioClip ac_button_;
    public AudioClip ac_vectory_;
    public AudioClip ac_failed_;
    public AudioClip ac_skid_;
    public AudioClip ac_go_;
    public AudioClip ac_timeDown_;
    public AudioClip ac_timeDown2_;
    public AudioClip ac_buy_;
    public AudioClip ac_forbidden_;

    public static AudioClip AC_button, AC_timeDown, AC_timeDown2, AC_failed, AC_vectory, AC_skid, AC_go, AC_buy,AC_forbidden;

    public AudioSource _bgAud;
    public AudioSource _shotAud;

    public static AudioSource BgAud, ShotAud;
    private static Com_Audio _instance;
    public static Com_Audio Instance { get { return _instance; } }
    
    void Awake()
    {
        _instance = this;
        BgAud = _bgAud;
        ShotAud = _shotAud;
        LoadPlayerPrefs();
        SetBgm();
        SetSound();
    }

    void OnEnable()
    {
        
    }

    void Start()
    {
        AC_button = ac_button_;
        AC_vectory = ac_vectory_;
        AC_failed = ac_failed_;
        AC_timeDown = ac_timeDown_;
        AC_timeDown2 = ac_timeDown2_;
        AC_skid = ac_skid_;
        AC_go = ac_go_;
        AC_buy = ac_buy_;
        AC_forbidden = ac_forbidden_;
    }

    void SetBgm()
    {
        if (bl_SetBgm)
        {
            BgAud.enabled = true;
            return;
        }

        // Music that is turned off is paused and its source disabled, so nothing plays it.
        BgAud.Pause();
        BgAud.enabled = false;
    }

    void SetSound()
    {
        // With sounds off the source is disabled, and a disabled AudioSource does not play
        // PlayOneShot calls.
        if (!bl_SetSounds)
        {
            ShotAud.enabled = false;
            return;
        }
        //Enable AudioSource
        ShotAud.enabled = true;

        // Play starts the source's own assigned clip, if any; a source already playing is left as
        // it is.
        if (!ShotAud.isPlaying)
        {
            ShotAud.Play();
        }
    }


    public void LoadPlayerPrefs()
    {
        // Each key defaults to 1, so a missing setting counts as on; any stored value other than 1
        // counts as off.
        bl_SetVib = (PlayerPrefs.GetInt("Vib", 1) == 1 ? true : false);
        bl_SetBgm = (PlayerPrefs.GetInt("Bgm", 1) == 1 ? true : false);
        bl_SetSounds = (PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false);
    }

    public void Button()
    {
        ShotAud.PlayOneShot(AC_button);
    }
}
