using UnityEngine;
using DG.Tweening;

/// <summary>
/// Placeholder component: Start, Update and OnEnable have empty bodies.
/// </summary>
public class NumAni : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
    }
}
