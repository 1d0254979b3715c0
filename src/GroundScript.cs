using UnityEngine;

/// <summary>
/// Counts AI cars in contact with this ground piece; revive spawns on the busiest piece.
/// </summary>
public class GroundScript : MonoBehaviour
{
    public int AICount = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        // Enter and exit must pair up, or the count drifts.
        if (collision.gameObject.tag == "AI Player")
        {
            AICount++;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "AI Player")
        {
            AICount--;
        }
    }
}
