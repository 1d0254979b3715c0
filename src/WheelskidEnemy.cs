/*
 * After movement each frame, leaves skid marks at this wheel while the parent AI car's side slip
 * is large. Each call passes back the id returned by the previous one.
 */
using UnityEngine;

public class WheelskidEnemy : MonoBehaviour {

    private Skidmarks skidMarkController;
    private AICarScript car;
    [SerializeField]
    private float intensityModifier = 1.5f;

    public int lastSkidId = -1;

    void Start () {
        skidMarkController = (Skidmarks)FindObjectOfType(typeof(Skidmarks));
        // The car this wheel belongs to.
        car = GetComponentInParent<AICarScript>();
	}

    void LateUpdate()
    {
        float intensity = car.SideSlipAmount();
        if (intensity < 0)
            intensity = -intensity;
        // Example: a slip of -0.5 becomes 0.5, which is above 0.2, so the mark intensity is 0.75
        // with the default modifier. At 0.2 or less the stored id resets to -1.
        if (intensity > 0.2f)
        {
            lastSkidId = skidMarkController.AddSkidMark(transform.position, transform.up, intensity * intensityModifier, lastSkidId);
        }
        else
        {
            lastSkidId = -1;
        }
    }
}
