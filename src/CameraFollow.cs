/*
 * Eases the camera toward the Player on each physics step using one of three offsets chosen by
 * game state, and freezes it while GameManager.isShopOpen is set. Before the start it uses
 * startOffset and tilts toward 30 degrees of pitch and 0 of yaw. After the start it uses
 * afterRotateOffset when the Player's rotate90 is true and afterStartoffset otherwise, tilting
 * toward 45 degrees of pitch and 15 of yaw.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// Fraction of the remaining distance covered per FixedUpdate; with 0.125, a 10 unit gap
    /// shrinks to 8.75 after one step. It is not scaled by time.
    /// </summary>
    public float smoothSpeed = 0.125f;
    public bool started = false;    
    public Vector3 startOffset;
    public Vector3 afterStartoffset;
    public Vector3 afterRotateOffset;
    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // While the shop is open the camera stays frozen.
        if (GameManager.isShopOpen) {
            return;
        }
        
        // Looked up again on every step, so a replaced Player object is still followed.
        target = GameObject.FindGameObjectWithTag("Player").transform;
        started = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManager>().started;
        if (started)
        {
            if (GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().rotate90)
            {
                Vector3 desiredPosition = target.position + afterRotateOffset;
                Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
                transform.position = smoothedPosition;
            }
            else {
                Vector3 desiredPosition = target.position + afterStartoffset;
                Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
                transform.position = smoothedPosition;
            }
            // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so each step closes that
            // fraction of the remaining angle; roll is forced to 0.
            Vector3 startRotationOffset = new Vector3(Mathf.LerpAngle(transform.eulerAngles.x, 45f, Time.deltaTime), Mathf.LerpAngle(transform.eulerAngles.y, 15f, Time.deltaTime), 0f);
            transform.rotation = Quaternion.Euler(startRotationOffset);
        }
        else {
            Vector3 desiredPosition = target.position + startOffset;
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
            Vector3 rotationOffset = new Vector3(Mathf.LerpAngle(transform.eulerAngles.x, 30f, Time.deltaTime), Mathf.LerpAngle(transform.eulerAngles.y, 0f, Time.deltaTime), 0f);
            transform.rotation = Quaternion.Euler(rotationOffset);
            transform.position = smoothedPosition;
        }
    }
}
