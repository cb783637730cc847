// Stands in for the Unity engine: UnityEngine.UI (graphics, toggle, scroll rect) and UnityEngine.EventSystems,
// as plain holders of the values the scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; public Material material; }
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic { public string text = ""; public Font font; }
	public class Image : MaskableGraphic { public Sprite sprite; public float fillAmount = 1; }

	/// <summary>Setting isOn to a new value calls the onValueChanged listeners.</summary>
	public class Toggle : Behaviour
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn = true;
		public bool isOn
		{
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class ScrollRect : Behaviour { public float horizontalNormalizedPosition; }
}

namespace UnityEngine.EventSystems
{
	public struct RaycastResult { public GameObject gameObject; }
	public class PointerEventData { public Vector2 position; public PointerEventData(EventSystem eventSystem) { } }
	/// <summary>No UI is laid out, so a raycast hits nothing.</summary>
	public class EventSystem : Behaviour { public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { } }
}
