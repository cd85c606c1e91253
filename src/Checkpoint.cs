/*
 * Remembers its starting position, reports its current position to parent objects whenever a 2D
 * trigger enters it, and InitCheckpoint moves it back to that start.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
    private Transform transform;
    private Vector3 initPos;

	void Awake () {
        transform = GetComponent<Transform>();
        initPos = transform.position;
	}

    void OnTriggerEnter2D()
    {
        SendMessageUpwards("Checkpoint", transform.position);
    }

    void InitCheckpoint()
    {
        Synelio.Log("InitCheckpoint");
        transform.position = initPos;
    }
}
