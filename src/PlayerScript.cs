/*
 * Moves the car in local space and, on each tap or Space press, sets its yaw target to 90 or 0
 * degrees. The root turns toward that target at turningRate degrees per second. A coroutine
 * meanwhile sets the tyre angles and changes the travel vector for half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float turningRate = 30f;

    private bool isDead;

    public GameObject tyre1;
    public GameObject tyre2;
    public GameObject chasis;

    private Vector3 direction;

    // Required angle
    private Quaternion _targetRotation = Quaternion.identity;
    private Quaternion _tyretargetRotation = Quaternion.identity;

    private void Start()
    {
        direction = Vector3.forward;
    }

    private void Update()
    {
        
        // Calling turn left or turn right coroutine
        if (Input.GetMouseButtonDown(0) ||
                    Input.GetKeyDown(KeyCode.Space))
        {
            if (!isDead)
            {
                // Only an exact 0 yaw picks the right turn. While the car is turning toward 90 or
                // coming back, a tap sets the target to 0, and at 30 degrees per second a full
                // turn to 90 takes 3 s.
                if (transform.rotation.eulerAngles.y == 0)
                {
                    SetBlendedEulerAngles(new Vector3(0, 90, 0));
                    StartCoroutine("RightTurnWheel");
                }
                else
                {
                    SetBlendedEulerAngles(new Vector3(0, 0, 0));
                    StartCoroutine("LeftTurnWheel");  
                }    
            }
        }

        transform.rotation = Quaternion.RotateTowards(transform.rotation,
                _targetRotation, turningRate * Time.deltaTime);

        // The tyre targets are world rotations, so they do not follow the root's yaw.
        tyre1.transform.rotation = Quaternion.RotateTowards(tyre1.transform.rotation,
                _tyretargetRotation, turningRate * Time.deltaTime);
        tyre2.transform.rotation = Quaternion.RotateTowards(tyre2.transform.rotation,
                _tyretargetRotation, turningRate * Time.deltaTime);

        float moveDistance = moveSpeed * Time.deltaTime;
        transform.Translate(direction * moveDistance);
    }

    public void SetBlendedEulerAngles(Vector3 angles)
    {
        _targetRotation = Quaternion.Euler(angles);
    }

    public void SetBlendedEulerAnglesTyres(Vector3 angles)
    {
        _tyretargetRotation = Quaternion.Euler(angles);
    }

    IEnumerator RightTurnWheel()
    {
        SetBlendedEulerAnglesTyres(new Vector3(0, 30, 0));
        // Forward plus (0, 0, 1) is (0, 0, 2), so for 0.5 s the car moves at twice moveSpeed along
        // its local forward.
        direction = Vector3.forward + new Vector3(0.0f, 0.0f, 1); ;
        yield return new WaitForSeconds(0.5f);
        SetBlendedEulerAnglesTyres(new Vector3(0, 90, 0));
        direction = Vector3.forward;
    }

    IEnumerator LeftTurnWheel()
    {
        SetBlendedEulerAnglesTyres(new Vector3(0, -30, 0));
        // (1, 0, 1) adds a sideways component along local x for 0.5 s.
        direction = Vector3.forward + new Vector3(1, 0.0f, 0.0f);
        yield return new WaitForSeconds(0.5f);
        SetBlendedEulerAnglesTyres(new Vector3(0, 0, 0));
        direction = Vector3.forward;
    }
}
