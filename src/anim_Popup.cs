/*
 * Plays a pop-in each time the object is enabled: scale starts at zero, grows to 1.2 times its
 * Awake scale, then settles back to that scale.
 */
using UnityEngine;

public class anim_Popup : MonoBehaviour
{
	
	Transform tr;
	bool up;
	bool down;
	Vector3 goScale;
	void Awake ()
	{
		tr = transform;
		goScale = transform.localScale;	
		
	}

	void OnEnable()
	{
		transform.localScale = Vector3.zero;
		up = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (up)
		{
			transform.localScale = Vector3.MoveTowards(tr.localScale, goScale * 1.2f, Time.deltaTime * goScale.x * 9.0f);
			// Exact equality works because MoveTowards returns the target once it is within one
			// step.
			if (transform.localScale == goScale * 1.2f)
			{
				up = false;
				down = true;
			}
		}
		
		if (down)
		{
			transform.localScale = Vector3.MoveTowards(tr.localScale, goScale * 1f, Time.deltaTime * goScale.x * 2.5f);
			if (transform.localScale == goScale)
			{
				down = false;
			}
		}
	}

}
