/*
 * At start, destroys buttons tagged Android and moves the rest, in order, to the origins of
 * consecutive slots, so slots needs one entry per kept button.
 */
using UnityEngine;

public class MenuContent : MonoBehaviour {

	public Transform[] slots;
	public Transform[] buttons;

	void Start () {
		int counter = 0;
		for(int i = 0; i < buttons.Length; i++) {
			Transform button = buttons[i];
			if(button.tag.Equals("Android")) {
				Destroy(button.gameObject);
				continue;
			}
			button.SetParent(slots[counter], true);
			button.localPosition = Vector3.zero;
			counter ++;
		}
	}
}
