/*
 * Marks itself as reached when anything enters its trigger. For objects tagged "AI Player" it also
 * sets their AICarScript rotate flag and a random time between 1 and 2.
 */
using UnityEngine;

public class RotateWall : MonoBehaviour
{
    public bool isArrive;
    GameManager GM;
    
    void Start()
    {
        GM = FindObjectOfType<GameManager>();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "AI Player")
        {
            other.gameObject.GetComponent<AICarScript>().rotate = true;
            float random = Random.Range(1f, 2f);
            other.gameObject.GetComponent<AICarScript>().time = random;
        }
        isArrive = true;
    }
}
