using UnityEngine;

public class MassCenter : MonoBehaviour 
{
	void Start () 
	{
		// The marker's local x and y become the centre of mass on the parent's Rigidbody2D.
		transform.parent.rigidbody2D.centerOfMass = new Vector2(transform.localPosition.x, transform.localPosition.y);
	}
}
