/*
 * Moves a car along its local travel direction once the tagged Game Manager reports the game has
 * started, but only while the Player's speed is nonzero. Each frame also starts a coroutine that,
 * after time seconds, switches turnAngle between 0 and 90 if rotate is set. That makes Update turn
 * the car through Rotate until its yaw leaves the 1 to 90 degree band, then ease it back toward
 * straight through Straight. A downward raycast hitting anything not tagged Ground strengthens
 * gravity and destroys the car one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICarScript : MonoBehaviour
{
    /// <summary>
    /// Units per second along direction, scaled by Time.deltaTime in Update.
    /// </summary>
    public float speed = 10f;
    public float turningSpeed = 200f;
    public float leanAngle = 10f;
    public GameObject carBase;
    public GameObject chasis;
    public GameObject frontLeftWheel;
    public GameObject frontRightWheel;
    public bool started = false;
    /// <summary>
    /// Set to forward in Start; Translate uses local space by default, so this follows the car's
    /// current heading.
    /// </summary>
    Vector3 direction;
    public float turnAngle;
    bool isRotating = false;
    /// <summary>
    /// Sign of the turn: +1 while turning toward 90 degrees, -1 while turning back to 0.
    /// </summary>
    float directionRot;
    bool click;
    public bool rotate;
    /// <summary>
    /// Delay in seconds before each WaitTime coroutine calls RotateStart.
    /// </summary>
    public float time;
    int i;

    RaycastHit hit;

    /// <summary>
    /// Set by Update to 100 while rotating and 0 otherwise.
    /// </summary>
    public float _sideSlipAmount;

    public float SideSlipAmount()
    {
        return _sideSlipAmount;
    }
    void Start()
    {
        direction = Vector3.forward;  
    }

    void Update()
    {
        started = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManager>().started;

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hit, 25))
        {
            if (started && hit.collider.gameObject.tag != "Ground")
            {
                // Physics.gravity is global, so each such frame lowers y for every rigidbody; at
                // 60 frames per second, -9.81 becomes about -9.8100167.
                float  offset = Physics.gravity.y - Time.deltaTime * 0.001f;
                Physics.gravity = new Vector3(0, offset, 0);
                // Started by name on every frame the check passes; the first one to finish
                // destroys the car.
                StartCoroutine("WaitToDestroy");
            }
        }

        if (started)
        {
            // A Player speed of 0 stops only the translation; the turning logic below still runs.
            if(GameObject.FindGameObjectWithTag("Player").GetComponent<LastPlayerScript>().speed != 0f) {
                transform.Translate(direction * speed * Time.deltaTime);
            }
            // A new coroutine starts every started frame, but RotateStart clears rotate, so each
            // request toggles the turn only once.
            StartCoroutine("WaitTime");
            if (isRotating)
            {
                Rotate(turnAngle,directionRot);
                _sideSlipAmount = 100f;
            }
            else {
                Straight();
                _sideSlipAmount = 0f;
            }
            // Yaw is read in 0 to 360; turning from 0 stops once above 90, and turning back stops
            // below 1, or wraps to about 359, which is also above 90.
            if (transform.localEulerAngles.y > 90)
            {
                isRotating = false;
            }
            else if(transform.localEulerAngles.y < 1 ) {
                isRotating = false;
            }
        }
    }

    public void Rotate(float angle,float directionR)
    {
        // With turningSpeed 200 and a 0.02 second frame, the yaw changes by 4 degrees, so 0 to 90
        // takes about 23 frames.
        transform.localEulerAngles += Vector3.up * directionRot * turningSpeed * Time.deltaTime;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
        // Eases carBase's world yaw toward turnAngle by 3 times deltaTime of the remaining angle
        // each frame.
        carBase.transform.rotation = Quaternion.Euler(new Vector3(0f, Mathf.LerpAngle(carBase.transform.eulerAngles.y, turnAngle, 3f * Time.deltaTime), 0f));
        // Leans the chassis about its local z axis toward 20 or -20 degrees, depending on
        // directionR.
        chasis.transform.localEulerAngles = Vector3.forward * Mathf.LerpAngle(chasis.transform.localEulerAngles.z, directionR * 20, Time.deltaTime);
        GetComponent<Animator>().Play("Skid");

        frontLeftWheel.transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(frontLeftWheel.transform.eulerAngles.y, 40f, 2f * Time.deltaTime), 0f);
        frontRightWheel.transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(frontRightWheel.transform.eulerAngles.y, 40f, 2f * Time.deltaTime), 0f);
    }

    public void Straight()
    {
        GetComponent<Animator>().Play("Move");
        carBase.transform.rotation = Quaternion.Euler(new Vector3(0f, Mathf.LerpAngle(carBase.transform.eulerAngles.y, turnAngle, 3f * Time.deltaTime), 0f));
        chasis.transform.localEulerAngles = Vector3.forward * Mathf.LerpAngle(chasis.transform.localEulerAngles.z, 0f, Time.deltaTime);
        // Wheels ease to world yaw 0 at the starting heading and to 100 after the 90 degree turn.
        if (turnAngle == 0f)
        {
            frontLeftWheel.transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(frontLeftWheel.transform.eulerAngles.y, 0f, 6f * Time.deltaTime), 0f);
            frontRightWheel.transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(frontRightWheel.transform.eulerAngles.y, 0f, 6f * Time.deltaTime), 0f);
        }
        else
        {
            frontLeftWheel.transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(frontLeftWheel.transform.eulerAngles.y, 100, 6f * Time.deltaTime), 0f);
            frontRightWheel.transform.eulerAngles = new Vector3(0f, Mathf.LerpAngle(frontRightWheel.transform.eulerAngles.y, 100, 6f * Time.deltaTime), 0f);
        }

    }
    public void RotateStart()
    {
        if (rotate)
        {
            // Toggles the target, for example 0 becomes 90 with directionRot 1, and 90 becomes 0
            // with directionRot -1.
            if (turnAngle == 0)
            {
                turnAngle = 90;
                directionRot = 1;
                isRotating = true;
            }
            else
            {
                turnAngle = 0;
                directionRot = -1;
                isRotating = true;
            }
            rotate = false;
        }
               
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(time);
        RotateStart();

    }

    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
