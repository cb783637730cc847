/*
 * Holds the panel animation curves in a scene-wide singleton set in Awake and maps each
 * AnimationType to a curve. The static Show and Hide helpers call init or hide on each panel
 * given.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	[SerializeField]
	AnimationCurve bounceCurve, slowDownCurve, linearCurve;

	public static UIManager instance;

	void Awake() {
		instance = this;
	}

	public AnimationCurve getCurve(AnimationType animType) {
		switch(animType) {
			case AnimationType.Bounce:
				return bounceCurve;
			case AnimationType.SlowDown:
				return slowDownCurve;
			// Linear, and any unlisted value, fall back to linearCurve.
			default:
				return linearCurve;
		}
	}

	public static void ShowPanels(PanelAnimator panel) {
		panel.init();
	}

	public static void ShowPanels(PanelAnimator[] panels) {
		for (int i = 0; i < panels.Length; i++) {
			ShowPanels(panels[i]);
		}
	}

	public static void HidePanels(PanelAnimator[] panels) {
		for (int i = 0; i < panels.Length; i++) {
			HidePanels(panels[i]);
		}
	}

	public static void HidePanels(PanelAnimator panel) {
		panel.hide();
	}

	public enum AnimationType {
		Bounce,
		SlowDown,
		Linear
	}

}
