/*
 * Spawns the car prefab whose index is saved under "Current Car", defaulting to 0, and that index
 * must lie within players. PlayerInstantiate first destroys every object carrying
 * LastPlayerScript, then spawns a fresh car.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public GameObject[] players;
    void Start()
    {
        Instantiate(players[PlayerPrefs.GetInt("Current Car")]);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayerInstantiate()
    {
        // The search runs before the new car exists, so the new car is never in this list.
        LastPlayerScript[] existingPlayers = FindObjectsOfType<LastPlayerScript>();
        if (existingPlayers.Length >0)
        {
            for (int i = 0; i < existingPlayers.Length; i++)
            {
                Destroy(existingPlayers[i].gameObject);
            }
        }
        Instantiate(players[PlayerPrefs.GetInt("Current Car")]);
    }
}
