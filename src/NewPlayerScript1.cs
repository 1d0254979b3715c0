/*
 * Moves the car forward in local space and, on a tap or Space, swings its yaw toward one of two
 * inspector angles. The movement offset from a tap lasts only that frame, because every other
 * frame resets direction to forward.
 */
using UnityEngine;

public class NewPlayerScript1 : MonoBehaviour
{
    public float speed = 8f;
    public float rotationSpeed = 200f;
    public float rotationAngleRight;
    public float rotationAngleLeft;

    private Quaternion targetRotation = Quaternion.identity;

    private Vector3 direction;
    private Vector3 angle;
    
    private void Start()
    {
        direction = Vector3.forward;
        angle = transform.rotation.eulerAngles;
        angle.y = 0;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) ||
                    Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("Rotating");
            // angle.y starts at 0, so the first tap uses rotationAngleRight. Later taps use
            // rotationAngleLeft, and they alternate only if rotationAngleLeft is 0.
            if (angle.y == 0)
            {
               Drift(new Vector3(0, rotationAngleRight, 0));
               angle.y = rotationAngleRight;
                direction = direction + new Vector3(0.5f, 0, 0.5f);
            }
            else 
            {
                Drift(new Vector3(0, rotationAngleLeft, 0));
                angle.y = rotationAngleLeft;
                direction = direction + new Vector3(0.5f, 0, 0.5f);
            }

        }
        else
        {
            Debug.Log("Moving");
            direction = Vector3.forward ;
        }

            // Quaternion.Lerp clamps t to 1. With rotationSpeed 200 at 60 fps, t is about 3.3, so
            // the rotation reaches the target in one frame.
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        float distanceToMove = speed * Time.deltaTime;
        transform.Translate(direction * distanceToMove);

    }

    public void Drift(Vector3 rotAngle)
    {
        targetRotation = Quaternion.Euler(rotAngle);
        
    }
}
