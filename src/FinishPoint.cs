using UnityEngine;

/// <summary>
/// Counts every collider entering the trigger and records the player's arrival order.
/// </summary>
public class FinishPoint : MonoBehaviour {
    int arrivals;
    public int player;

	// Use this for initialization
	void Start () {
        arrivals = 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter(Collider other)
    {
        // Counted before the tag check, so any earlier arrival pushes the player's place above 1.
        arrivals++;
        if (other.gameObject.tag == "Player")
            player = arrivals;
    }
}
