/*
 * Treats every click after the first since the object was last enabled as a double click, asking
 * ancestors to open the menu.
 */
using UnityEngine;

public class CurtainDoubleClick : MonoBehaviour {

	bool firstClick;

	void OnEnable() {
		firstClick = false;
	}

	public void OnCurtainClick() {
		if(firstClick) {
			Synelio.Log("curtain double clicked");
			SendMessageUpwards("InvokeOpenMenuButton");
		}
		else {
			firstClick = true;
		}
	}
}
