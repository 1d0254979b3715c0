/*
 * Scrolls this renderer's material texture along y at 0.03 units per second. The offset keeps
 * growing without bound.
 */
using UnityEngine;
using Random = UnityEngine.Random;
public class WaterMove : MonoBehaviour {
    private Material mat;
    private Vector2 original = new Vector2(0, 0);
	void Start () {
        mat = gameObject.GetComponent<MeshRenderer>().material;
    }
	
	// Update is called once per frame
	void Update () {
        Vector2 v = new Vector2(original.x, original.y += Time.deltaTime * 0.03f);
        mat.mainTextureOffset = v;
    }
}
