/*
 * Holds scene references, an AndroidUtil field and a static updateGlod event whose handlers are
 * shared by all instances.
 */
using UnityEngine;
using Assets.Scripts.Common;
using UnityEngine.UI;

public class ReviewScreen : MonoBehaviour {
    public Transform comment;
    public GameObject awardHint;
    public GameObject mesk;

    /// <summary>
    /// 好评奖励
    /// </summary>

    public delegate void updateGlod();
    public static event updateGlod updateGlodEvent;
    private AndroidUtil _androidUtil;
    private void SetAward()
    {
    }
}
