/*
 * Saves the local start position and restores it when ResetParallax is broadcast.
 */
using UnityEngine;

	public class ParallaxBG : MonoBehaviour {
		Vector3 startPos;
		void Start () {
			startPos = transform.localPosition;
		}
		void ResetParallax(){
			transform.localPosition = startPos;
		}
	}
