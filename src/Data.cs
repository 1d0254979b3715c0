/*
 * Serializable holder of a level, money and three on-by-default settings flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
class Data
{
    public int i_level;
    public int i_money;
    public bool bl_setVibrate = true;
    public bool bl_setSound = true;
    public bool bl_setBgm = true;
}
