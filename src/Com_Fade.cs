using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Full-screen overlay. It fades to black to load scene sceneIndex, or fades dark then light in
/// place when bl_darkToLight is set. Both share col and bl_forward.
/// </summary>
public class Com_Fade : MonoBehaviour
{
    private Image img;
    private Color col;
    private bool bl_forward;
    /// <summary>
    /// Static, so it is still true in the newly loaded scene and the new overlay clears itself
    /// there.
    /// </summary>
    static bool bl_aktiv = true;//淡入淡出动画结束的标志
    public static bool bl_darkToLight = false;//失败后收到看广告弹窗，看完变亮
    private static int sceneIndex;//点击按钮跳转到场景索引


    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
        col = img.color;
        // Starts transparent, so the first fade-out pass ends at once.
        col.a=0;
    }

    public static void SetScene(int scene)
    {
        sceneIndex = scene;
        bl_aktiv = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (bl_aktiv)
        {
            if (bl_forward)
            {
                // Alpha changes 5 per second, so each half of a fade takes about 0.2 s.
                col.a += 5*Time.deltaTime;

                if (col.a >= 1)
                {
                    bl_forward = false;

                    SceneManager.LoadScene(sceneIndex);
                }
            }
            else
            {
                col.a -= 5*Time.deltaTime;
                if (col.a <= 0)
                {
                    bl_aktiv = false;
                   
                    bl_forward = true;
                    col.a = 0;

                    // Once transparent, the overlay stops catching touches.
                    img.raycastTarget = false;
                }


            }

            img.color = col;
        }
        if (bl_darkToLight)
        {
            if (bl_forward)
            {
                col.a += 5 * Time.deltaTime;

                if (col.a >= 1)
                {
                    bl_forward = false;
                }

            }
            else
            {
                col.a -= 5* Time.deltaTime;
                if (col.a <= 0)
                {
                    bl_darkToLight = false;
                    bl_forward = true;
                    col.a = 0;

                    img.raycastTarget = false;
                }

            }

            img.color = col;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            // Y freezes game time and O restores it.
            Time.timeScale = 0;
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            Time.timeScale = 1;
        }

    }

}
