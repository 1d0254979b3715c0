/*
 * On a tap or Space, moves the car along a curve from its current position to a point 5 right and
 * 10 ahead in world axes, facing that point. Afterwards it goes back to driving straight in local
 * space.
 */
using UnityEngine;

public class NewPlayerScript2 : MonoBehaviour
{
    public float speed = 8f;

    public Vector3 targetRotationSP;
    public Vector3 targetRotationMP;
    public Vector3 targetRotationFP;

    private float count;

    private Vector3 direction;

    public bool startRotation;

    private void Start()
    {
        direction = Vector3.forward ;
    }

    private void Update()
    {
       
        if (Input.GetMouseButtonDown(0) ||
                    Input.GetKeyDown(KeyCode.Space))
        {
            startRotation = true;
            count = 0;
            targetRotationSP = transform.position;
            // The three points form a quadratic Bezier curve. At count 0.5 the nested Lerps give
            // start + (2.5, 0, 7.5).
            targetRotationFP = targetRotationSP + new Vector3(5, 0, 10);
            targetRotationMP = targetRotationSP + new Vector3(2.5f, 0, 10);
        }

        // Vector3 == in Unity is approximate, so this ends the curve once the car sits on the end
        // point.
        if(startRotation && transform.position == targetRotationFP)
        {
            startRotation = false;
        }
        if(startRotation)
        {
            // count grows by deltaTime, so the curve takes about one second. Vector3.Lerp clamps
            // t, so the last step lands on the end point.
            if (count < 1.0)
            {
                count = count + 1.0f * Time.deltaTime;
                Vector3 m1 = Vector3.Lerp(targetRotationSP, targetRotationMP, count);
                Vector3 m2 = Vector3.Lerp(targetRotationMP, targetRotationFP, count);
                transform.position = Vector3.Lerp(m1, m2, count);

                transform.LookAt(targetRotationFP);
            }
            else
            {
                startRotation = false;
            }
        }
        else
        {
            float distanceToMove = speed * Time.deltaTime;
            transform.Translate(direction * distanceToMove);
        }

    }

   
}
