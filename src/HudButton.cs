/*
 * Asks ancestors to suspend pedal input while this HUD button is held and to restore it on
 * release, so pointer down and up must come in pairs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HudButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public void OnPointerDown (PointerEventData eventData) {
		Synelio.Log("HudButton: OnPointerDown");
		SendMessageUpwards("DisablePedal");
	}

	public void OnPointerUp (PointerEventData eventData) {
		Synelio.Log("HudButton: OnPointerUp");
		SendMessageUpwards("EnablePedal");
	}
}
