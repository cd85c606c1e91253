/*
 * Declares an empty component in the SmartLocalization namespace with no behavior.
 */
using UnityEngine;

namespace SmartLocalization {
	public class Share : MonoBehaviour {
	}

}
