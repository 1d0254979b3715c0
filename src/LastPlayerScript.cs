/*
 * Drives the player car. Once GameManager.started is true, it moves the car forward in its own
 * space by speed each frame, toggles the heading between 0 and 90 degrees on a tap or Space, and
 * eases the body, chassis lean and front wheels toward the current heading. A downward raycast
 * sets gameOver, and GameManager reads that flag each frame. GameManager also writes speed,
 * gameOver and turnAngle to start, stop and revive the car.
 */
using UnityEngine;

public class LastPlayerScript : MonoBehaviour {
    public float speed = 10f;
    public float turningSpeed = 200;
    public float leanAngle = 10f;
    public GameObject carBase;
    public GameObject chasis;
    public GameObject frontLeftWheel;
    public GameObject frontRightWheel;
    public bool rotate90;
    public bool gameOver;

    public float _sideSlipAmount = 2f;

    public float SideSlipAmount()
    {
        return _sideSlipAmount;
    }

    GameManager GM;
    Vector3 direction;
    public float turnAngle;
    public bool isRotating;
    public float directionRot;
    private Vector3 lastPosition;

    // Use this for initialization
    void Start() {
        direction = Vector3.forward;
        gameOver = false;

        GM = FindObjectOfType<GameManager>();
    }

    bool click;
    RaycastHit hit;
    // Update is called once per frame
    void Update() {
        Debug.DrawRay(transform.position + Vector3.up * 0.5f, Vector3.down * 5, Color.red, 10);

        if (GameManager.instance.started)
        {
            // The ray starts half a unit above the car and reaches 27 units down. Anything hit
            // other than ground or an AI car sets gameOver. If nothing is hit within range,
            // gameOver keeps its last value.
            if (Physics.Raycast(transform.position + Vector3.up * 0.5f, transform.TransformDirection(Vector3.down), out hit, 27))
            {
                if (hit.collider.gameObject.tag == "Ground" || hit.collider.gameObject.tag == "AI Player" || hit.collider.gameObject == null)
                {
                    gameOver = false;
                }
                else
                {
                    gameOver = true;
                }
            }
        }
        if (GameManager.instance.started == true)
        {
            // Translate works in local space, so the car always moves along its own facing.
            transform.Translate(direction * speed * Time.deltaTime);

            // && binds tighter than ||, so a mouse click counts only when it is not over UI, while
            // Space always counts.
            if (Input.GetMouseButtonDown(0) && !Yu_Util.IsPointerOverGameObject(Input.mousePosition) || Input.GetKeyDown(KeyCode.Space))
            {
                // Taps are ignored while an active object named "ReadTime" exists.
                if (GameObject.Find("ReadTime") == true) return;
                click = true;
                Com_Audio.ShotAud.PlayOneShot(Com_Audio.AC_skid);
                // turnAngle 0 switches to 90 and turns the positive way. Any other value,
                // including a yaw set by Resurgence, switches to 0 and turns the negative way.
                if (turnAngle == 0)
                {
                    turnAngle = 90;
                    directionRot = 1;
                    isRotating = true;
                    rotate90 = true;
                }
                else
                {
                    turnAngle = 0;
                    directionRot = -1;
                    isRotating = true;
                    rotate90 = false;
                }
            }
            else
            {
                click = false;
            }

            if (isRotating)
            {
                Rotate(turnAngle, directionRot);
                // SideSlipAmount reports 100 while the car is turning and 0 when it drives
                // straight.
                _sideSlipAmount = 100;
            }
            else
            {
                Straight();
                _sideSlipAmount = 0;
            }

            // localEulerAngles.y stays in 0 to 360, so a negative turn that passes 0 wraps around
            // and also stops here. For example, 0.5 minus 200 × 0.016 gives 357.3, which is ≥ 90.
            if (transform.localEulerAngles.y >= 90)
            {
                isRotating = false;
            }
            else if (transform.localEulerAngles.y < 1)
            {
                isRotating = false;
            }
        }
    }

    public void Rotate(float angle, float directionR)
    {
        // Turning at turningSpeed 200 degrees per second takes about 0.45 s to cover 90 degrees.
        transform.localEulerAngles += Vector3.up * directionRot * turningSpeed * Time.deltaTime;

        carBase.transform.rotation = Quaternion.Euler(new Vector3(0, Mathf.LerpAngle(carBase.transform.eulerAngles.y, turnAngle, Time.deltaTime * 3.0f), 0));
        // The chassis leans toward ±20 degrees on z, depending on the turn direction.
        chasis.transform.localEulerAngles = Vector3.forward * Mathf.LerpAngle(chasis.transform.localEulerAngles.z, directionR * 20, Time.deltaTime);

        GetComponent<Animator>().Play("Skid");

        //front wheel
        frontLeftWheel.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(frontLeftWheel.transform.eulerAngles.y, 40, Time.deltaTime * 2.0f), 0);
        frontRightWheel.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(frontRightWheel.transform.eulerAngles.y, 40, Time.deltaTime * 2.0f), 0);
    }

    public void Straight()
    {
        // carBase eases toward the heading at rate 5 here, against 3 in Rotate. The wheels settle
        // at 0 or 100 degrees of world yaw, depending on turnAngle.
        carBase.transform.rotation = Quaternion.Euler(new Vector3(0, Mathf.LerpAngle(carBase.transform.eulerAngles.y, turnAngle, Time.deltaTime * 5.0f), 0));
        chasis.transform.localEulerAngles = Vector3.forward * Mathf.LerpAngle(chasis.transform.localEulerAngles.z, 0, Time.deltaTime);

        GetComponent<Animator>().Play("Move");
        if (turnAngle == 0)
        {
            frontLeftWheel.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(frontLeftWheel.transform.eulerAngles.y, 0, Time.deltaTime * 6.0f), 0);
            frontRightWheel.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(frontRightWheel.transform.eulerAngles.y, 0, Time.deltaTime * 6.0f), 0);
        }
        else
        {
            frontLeftWheel.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(frontLeftWheel.transform.eulerAngles.y, 100, Time.deltaTime * 6.0f), 0);
            frontRightWheel.transform.eulerAngles = new Vector3(0, Mathf.LerpAngle(frontRightWheel.transform.eulerAngles.y, 100, Time.deltaTime * 6.0f), 0);
        }
    }
}
