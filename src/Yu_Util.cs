/*
 * Static helpers: one tests for UI at a screen position, and one is a coroutine that runs an
 * action after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public  static class Yu_Util
{
	/// <summary>
	/// 检查是否点击到UI
	/// </summary>
	/// <returns><c>true</c> 点击到UI</returns>
	/// <param name="mousePosition">点击位置</param>
    public static bool IsPointerOverGameObject(Vector2 mousePosition)
    {
        // 实例化点击事件
        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        
		// 将点击位置的屏幕坐标赋值给点击事件
        eventDataCurrentPosition.position = mousePosition;

        // RaycastAll queries every raycaster of the current EventSystem, so any raycast-target UI
        // element at that point counts as a hit. An EventSystem must exist in the scene.
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        // 向点击处发射射线
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    /// <summary>
    /// Must be started with StartCoroutine on a MonoBehaviour. WaitForSeconds uses scaled time, so
    /// a timeScale of 0 holds the action back.
    /// </summary>
    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }

    public static void Save()
    {

    }

    public static void Load()
    {

    }   
}
