using UnityEngine;

public class MassCenter : MonoBehaviour 
{
	void Start () 
	{
		// Local z, not y, becomes the centre of mass's y on the parent's Rigidbody2D.
		transform.parent.rigidbody2D.centerOfMass = new Vector2(transform.localPosition.x, transform.localPosition.z);
	}
}
