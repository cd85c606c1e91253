// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the members the
// game's scripts call, and AddListener for the host that wires the buttons.
using System.Collections.Generic;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public class UnityEvent {
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			listeners.Add(call);
		}

		public void Invoke() {
			listeners.ForEach(call => call());
		}
	}
}

namespace UnityEngine.EventSystems {

	/// <summary>
	/// Carries no data here, while Unity's version holds the pointer's position, button and more.
	/// </summary>
	public class PointerEventData {
	}

	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler {
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public struct ColorBlock {
		public Color normalColor;
		public Color pressedColor;
	}

	/// <summary>
	/// Unlike Unity's Button, this one reacts to no pointer click or submit, so onClick runs only
	/// when something calls its Invoke.
	/// </summary>
	public class Button : Behaviour {
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f) };
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Canvas : Behaviour {
	}

	public class CanvasScaler : Behaviour {
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}
