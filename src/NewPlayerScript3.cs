using UnityEngine;

/// <summary>
/// A tap sets isRotating, which turns the root about Y and leans the body parts. The flag clears
/// once local yaw reads more than 10 degrees past its yaw at the tap.
/// </summary>
public class NewPlayerScript3 : MonoBehaviour
{
    public float speed = 8f;

    private Vector3 direction;

    public bool isRotating;

    private Vector3 rotatingVector;
    public GameObject baseOfCar;
    public GameObject chasis;
    public GameObject leftWheel;
    public GameObject rightWheel;

    private void Start()
    {
        direction = Vector3.forward;
    }

    private void Update()
    {
        transform.Translate(direction*speed*Time.deltaTime,Space.Self);
        if (Input.GetMouseButtonDown(0) ||
                    Input.GetKeyDown(KeyCode.Space))
        {
            rotatingVector = transform.localEulerAngles;
            // Both branches set the same flag, so the current yaw does not change what a tap does.
            if (transform.eulerAngles.y == 0 )
            {
                isRotating = true;
            }
            else
            {
                isRotating = true;
            }
        }

        if (isRotating)
        {
            Rotate();
        }
        else
        {
            Straight();
        }

        Debug.Log(transform.eulerAngles.y);
        // Each tap turns the root 10 degrees on from the yaw it had at the tap.
        if (Mathf.DeltaAngle(rotatingVector.y, transform.localEulerAngles.y)>10)
        {
            isRotating = false;
        }


    }

    private void Rotate()
    {
       
        // The turn rate reuses speed, e.g. 8 degrees per second.
        transform.localEulerAngles += Vector3.up * speed * Time.deltaTime;
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
        // The base eases toward 90 degrees with a wobble of up to 1 degree from the fast sine. The
        // chassis leans toward 10 degrees on Z.
        baseOfCar.transform.localEulerAngles = new Vector3(0, Mathf.LerpAngle(baseOfCar.transform.localEulerAngles.y, 90 + Mathf.Sin(Time.time * 50), 2 * Time.deltaTime), 0);
        chasis.transform.localEulerAngles = Vector3.forward * Mathf.LerpAngle(chasis.transform.localEulerAngles.z, 10, 2 * Time.deltaTime);
    }

    void Straight()
    {
        baseOfCar.transform.localEulerAngles = Vector3.up * Mathf.LerpAngle(baseOfCar.transform.localEulerAngles.y , 0, 5 * Time.deltaTime);
        chasis.transform.localEulerAngles = Vector3.forward * Mathf.LerpAngle(chasis.transform.localEulerAngles.z, 0, 5 * Time.deltaTime);

    }

    
}
