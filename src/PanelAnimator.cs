/*
 * Plays show and hide animations for UI panels. Each subclass advances a progress value every
 * frame while enabled, maps it through an AnimationCurve from UIManager, and applies the result to
 * a color, an anchored position or a world position. init starts the forward run and hide starts
 * the reverse run from the current progress, re-enabling the object and component so Update runs.
 * When a run completes, the component disables itself and fires OnShowEndAnim or OnHideEndAnim.
 * Where overridden, gotoStart and gotoEnd snap to either end without animating.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelAnimator : MonoBehaviour {

	[SerializeField]
	public UIManager.AnimationType animationType;

	[SerializeField]
	protected UnityEvent OnShowEndAnim;
    [SerializeField]
    protected UnityEvent OnHideEndAnim;

    [SerializeField]
	public float delay;

	[SerializeField]
	public float duration = 1;

	public virtual void init() {
	}

	public virtual void hide() {
	}

	public virtual void gotoStart() {
	}

	public virtual void gotoEnd() {
	}
	
}

public class PanelAnimatorColor : PanelAnimator {

	[HideInInspector]
	[SerializeField]
	Color initColor;
	[SerializeField]
	[HideInInspector]
	Color endColor;

	[SerializeField]
	Graphic targetGraphic;

	[SerializeField]
	bool hideOnCompleteStartAnim;
	[SerializeField]
	bool hideOnCompleteEndAnim = true;

	/// <summary>
	/// Seconds into the run, rising from 0 toward duration on show and counting back to 0 on hide.
	/// </summary>
	float progress;
	float delayTimer;

	AnimationCurve animCurve;

	/// <summary>
	/// init fetches the graphic and curve only on its first call, because another script can show
	/// the panel before Start has run.
	/// </summary>
	bool needInit = true;
	bool isFoward = true;

	void Start() {
		animCurve = UIManager.instance.getCurve(animationType);
	}

	public override void init() {
		base.init();

		if(needInit) {

			if(targetGraphic == null) {

				targetGraphic = GetComponent<Graphic>();
			}

			animCurve = UIManager.instance.getCurve(animationType);

			needInit = false;
		}

		delayTimer = delay;

		progress = 0;

		// Resets to the start color immediately, so the frames spent in the delay don't keep the
		// previous color.
		targetGraphic.color = initColor;

		isFoward = true;

		gameObject.SetActive(true);

		enabled = true;
	}

	public override void hide() {
		isFoward = false; 
		gameObject.SetActive(true);
		enabled = true;

		// Hide skips the delay and counts down from wherever the show run stopped, so hiding
		// mid-show reverses smoothly.
		delayTimer = 0;

		base.hide();
	}

    private void Update() {

		if(delayTimer > 0) {

			delayTimer -= Time.deltaTime;

		} else {
			if(isFoward) {

				progress += Time.deltaTime;

				if(progress >= duration) {

					if(hideOnCompleteStartAnim)
						gameObject.SetActive(false);


					OnShowEndAnim.Invoke();

					enabled = false;
				}

			} else {
				progress -= Time.deltaTime;

				if(progress <= 0) {

					if(hideOnCompleteEndAnim)
						gameObject.SetActive(false);

					OnHideEndAnim.Invoke();

					enabled = false;
				}
			}


			if(targetGraphic == null) {
				Debug.Log(gameObject.name);
				return;
			}
			// The curve input is the run fraction: with duration 2 and progress 0.5 the color is
			// Lerp(init, end, curve(0.25)). On the completing frame progress can overshoot, e.g.
			// 2.01 / 2.
			targetGraphic.color = Color.Lerp(initColor, endColor, animCurve.Evaluate(progress / duration));

		} 
    }
}

public class PanelAnimatorMovement : PanelAnimator {

	[SerializeField]
	Vector2 startPosition;
	[SerializeField]
	Vector2 endPosition;

	/// <summary>
	/// Computed once in PanelInit, so later edits to startPosition or endPosition don't change the
	/// path traced from startPosition.
	/// </summary>
	Vector2 direction;

	float progress;
	float delayTimer;

	RectTransform rectTransform;

	AnimationCurve animCurve;

	[SerializeField]
	bool hideOnCompleteStartAnim;
	[SerializeField]
	bool hideOnCompleteEndAnim = true;

	public bool isShow = true;

	bool needInit = true;

	void Start () {
		PanelInit();
	}

	public override void init() {
		PanelInit();

		isShow = true;
		enabled = true;
		progress = 0;
		delayTimer = delay;

		gameObject.SetActive(true);
		rectTransform.anchoredPosition = startPosition;

		base.init();
	}

	public override void hide() {
		delayTimer = 0;
		isShow = false;
		enabled = true;

		base.hide();
	}

	void PanelInit() {
		if(needInit) {
	
			rectTransform = GetComponent<RectTransform>();
            
			animCurve = UIManager.instance.getCurve(animationType);

			direction = endPosition - startPosition;

			needInit = false;
		}

	}


    public override void gotoEnd() {
        PanelInit();
		rectTransform.anchoredPosition = endPosition;
		isShow = false;
		// Leaving progress at duration lets a later hide play the full reverse from endPosition.
		progress = duration;

		base.gotoEnd();

	}

	public override void gotoStart() {
        PanelInit();
		isShow = true;
		progress = 0;
		rectTransform.anchoredPosition = startPosition;

		base.gotoStart();
	}

    private void Update () {

		if(delayTimer <= 0) {
			if(isShow) {
				// Unscaled time is used while timeScale is 0, so the panel still animates over a
				// paused game.
				if(progress < duration) {
	
					// For common menu
					if(Time.timeScale == 0)
						progress += Time.unscaledDeltaTime;
					else
						progress += Time.deltaTime;

	
				} else {
					if(hideOnCompleteStartAnim)
						gameObject.SetActive(false);
	
					enabled = false;

					OnShowEndAnim.Invoke();
				}
			} else if (progress > 0) {
				// For common menu
				if(Time.timeScale == 0)
					progress -= Time.unscaledDeltaTime;
				else
					progress -= Time.deltaTime;

			} else {

				if(hideOnCompleteEndAnim)
					gameObject.SetActive(false);

				enabled = false;

				OnHideEndAnim.Invoke();

			}

			// The position is also set on the completing frame. Example: start (0,-400) and end
			// (0,0) give direction (0,400), so a curve value of 0.5 places it at (0,-200).
			rectTransform.anchoredPosition = startPosition + direction * animCurve.Evaluate(progress / duration);

		} else {
			delayTimer -= Time.deltaTime;
		}
	}
}

/// <summary>
/// Moves the object between two anchor transforms' world positions, with progress normalised to
/// 0..1 instead of seconds and no delay.
/// </summary>
internal class PanelAnimatorMovementAnchor : PanelAnimator {
	[SerializeField]
	Transform startAnchor;
	[SerializeField]
	Transform endAnchor;

	public bool isShow;

	AnimationCurve animCurve;

	/// <summary>
	/// Starts at 1 (fully shown). init and hide don't reset it, so each run continues from the
	/// current point.
	/// </summary>
	float progress = 1;

	public void Start() {
		animCurve = UIManager.instance.getCurve(animationType);
	}

	public override void init() {
		isShow = true;

		enabled = true;
		gameObject.SetActive(true);

		base.init();
	}

	public override void hide() {
		isShow = false;

		enabled = true;
		gameObject.SetActive(true);

		base.hide();
	}

    public override void gotoEnd() {
        progress = 1;
        transform.position = endAnchor.position;

        base.gotoEnd();
    }

    public override void gotoStart() {
        progress = 0;
        transform.position = startAnchor.position;

        base.gotoStart();
    }

	void Update () {

		if(isShow) {
			if(progress < 1) {
				// Dividing by duration normalises the step: with duration 0.5, progress gains 2
				// per second and the run ends in half a second.
				progress += Time.deltaTime / duration;
			} else {

				enabled = false;

				OnShowEndAnim.Invoke();
			}
		} else if (progress > 0) {
			progress -= Time.deltaTime / duration;
		} else {

			enabled = false;

			OnHideEndAnim.Invoke();

		}

		// Anchor positions are read every frame, so moving anchors are followed; Vector3.Lerp
		// clamps its t to 0..1.
		transform.position = Vector3.Lerp(startAnchor.position, endAnchor.position, animCurve.Evaluate(progress));

	}
}
