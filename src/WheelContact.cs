/*
 * contact is true while the wheel touches a Ground-tagged object and false after that contact
 * ends.
 */
using UnityEngine;

public class WheelContact : MonoBehaviour {
	[HideInInspector]
	public bool contact;

	void OnCollisionStay2D(Collision2D coll)
	{
		if(coll.transform.tag == "Ground")
		{
			contact = true;
		}
	}

	void OnCollisionExit2D(Collision2D coll)
	{
		if(coll.transform.tag == "Ground")
		{
			contact = false;
		}
	}
}
