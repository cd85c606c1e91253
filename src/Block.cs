/*
 * Empty component that serves only to mark a game object.
 */
using UnityEngine;

public class Block : MonoBehaviour {
}
