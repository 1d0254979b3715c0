/*
 * Drives a car that moves along its local axes every frame. Each tap or Space press starts a timed
 * coroutine that sets new chassis and tyre angles and changes the travel direction. Update eases
 * the chassis and both tyres toward those targets at turningSpeed degrees per second, and touching
 * a Wall hands the body over to physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewPlayerScript : MonoBehaviour
{
    public GameObject rightTyre;
    public GameObject leftTyre;
    public GameObject chasis;

    


    public float speed = 5f;
    public float turningSpeed = 30f;

    private Vector3 direction;

    // Required angle
    private Quaternion _targetRotation = Quaternion.identity;
    private Quaternion _tyretargetRotation = Quaternion.identity;
    private Quaternion _chasistargetRotation = Quaternion.identity;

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
            
            // Heading forward picks the right turn. Any other heading, right or mid-drift, starts
            // the left turn, even while the chassis still eases back toward 0.
            if (direction == Vector3.forward)
            {
                StartCoroutine("RightTurnWheel");
            }
            else
            {
                StartCoroutine("LeftTurnWheel");
            }

        }

        // RotateTowards limits each frame's turn, so at 30 degrees per second the chassis would
        // need 4 s to reach 120. The right turn drops that target to 90 after only 0.6 s.
        chasis.transform.rotation = Quaternion.RotateTowards(chasis.transform.rotation,
                _chasistargetRotation, turningSpeed * Time.deltaTime);
        rightTyre.transform.rotation = Quaternion.RotateTowards(rightTyre.transform.rotation,
                _tyretargetRotation, turningSpeed * Time.deltaTime);
        leftTyre.transform.rotation = Quaternion.RotateTowards(leftTyre.transform.rotation,
                _tyretargetRotation, turningSpeed * Time.deltaTime);

        float moveDistance = speed * Time.deltaTime;
        // Translate defaults to local space, and direction is not normalized. A drift vector of
        // (0.3, 0, 1.5) therefore moves the car about 1.53 times speed per second.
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

    public void SetBlendedEulerAnglesChasis(Vector3 angles)
    {
        _chasistargetRotation = Quaternion.Euler(angles);
    }

    IEnumerator RightTurnWheel()
    {
        SetBlendedEulerAnglesChasis(new Vector3(0, 120, 0));
        SetBlendedEulerAnglesTyres(new Vector3(0, 30, 0));
        // Forward plus the offset is (0.3, 0, 1.5). This drift heading is held for 0.6 s before
        // the car settles on Vector3.right.
        direction = Vector3.forward + new Vector3(0.3f, 0.0f, 0.5f);
        yield return new WaitForSeconds(0.6f);
        SetBlendedEulerAnglesTyres(new Vector3(0, 90, 0));
        SetBlendedEulerAnglesChasis(new Vector3(0, 90, 0));
        direction = Vector3.right;
    }

    IEnumerator LeftTurnWheel()
    {
        SetBlendedEulerAnglesChasis(new Vector3(0, -30, 0));
        SetBlendedEulerAnglesTyres(new Vector3(0, -30, 0));
        direction = Vector3.forward + new Vector3(0.3f, 0.0f, 0.5f);
        yield return new WaitForSeconds(0.6f);
        SetBlendedEulerAnglesTyres(new Vector3(0, 0, 0));
        SetBlendedEulerAnglesChasis(new Vector3(0, 0, 0));
        direction = Vector3.forward;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Wall")
        {
            Debug.Log("Wall");
            // Turning gravity on, kinematic off and the trigger into a solid collider lets the
            // Rigidbody fall and collide instead of passing through.
            gameObject.GetComponent<Rigidbody>().useGravity = true;
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            gameObject.GetComponent<BoxCollider>().isTrigger = false;
        }
    }
}
