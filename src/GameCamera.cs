/*
 * A singleton camera that each late update positions itself by mode: an orthographic diagonal view
 * following or creeping after the target, a perspective close-up in front of the target, or a
 * tutorial preview that flies to a point and back. Update produces a decaying random shake that
 * the two follow modes add on top. LateUpdate also keeps the sky dome under the camera and
 * periodically sphere-casts toward the target to swap alpha on a blocking FadeOutSwitcher. The
 * tutorial overload of SetupCameraMode must run before ObjectPreviewEnd, which reads the same
 * data.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	[SerializeField]
	public AudioListener audioListener;

	[SerializeField]
	private Component m_cameraEffect;
	public CameraEffect currentCameraEffect;

	public static GameCamera instance;

	[SerializeField]
	private Map.SkyDome skyDome;

	public Camera cam;
	private Vector3 shift = new Vector3(38.5f, 0, 38.5f);
	private CameraMode cameraMode;
	private Transform target;
	private Vector3 shakeVector = Vector3.zero;
	private Vector3 camShift = Vector3.zero;
	private float shakeDuration;
	private TaskTutorialData activeTaskTutorial;
	private float previewTimerMax;
	private float previewTimer;
	private float previewWaitTimer;

	public void UpdateSky(SkyBoxMode mode)
	{
		skyDome.SetupSkybox(mode);
	}

	public void UpdateSky(Vector3 pos)
	{
		// Keeps the dome horizontally under the given point at a fixed height of -1.
		pos.y = -1.0f;
		skyDome.transform.position = pos;
	}

	public void lockCam(Vector3 target)
	{
		// Clears the input lean and stops any running shake so the snap lands on the locked
		// position.
		camShift = Vector3.zero;
		shakeDuration = 0;
		transform.position = lockCamPosition(target);
		transform.LookAt(target);
	}

	private Vector3 lockCamPosition(Vector3 target)
	{
		// Height is forced to shift.x: a target at (10, 0, 0) gives (48.5, 38.5, 38.5).
		Vector3 pos = target + shift;
		pos.y = shift.x;
		return pos;
	}

	public void SetupCameraMode(CameraMode mode, TaskTutorialData tutorialData)
	{
		switch (mode)
		{
			case CameraMode.ObjectPreview:
				// Writes the current position as the start and the locked view of the end point as
				// the destination into the passed data, which the return flight later reads.
				activeTaskTutorial = tutorialData;
				activeTaskTutorial.PositionInit = transform.position;
				activeTaskTutorial.PositionEnd = lockCamPosition(tutorialData.PositionEnd);


				previewTimer = 0.0f;
				previewTimerMax = 0.5f;
				this.cameraMode = mode;
				break;
			default:
				Debug.LogWarning("Invalid use of camera mode use other instead, this function is for task tutorial");
				break;
		}
	}

	public void SetupCameraMode(CameraMode mode, Transform _target)
	{
		this.target = _target;
		cameraMode = mode;
		switch (cameraMode)
		{
			case CameraMode.FollowChar:
			case CameraMode.ConstantMove:
				cam.orthographic = true;
				if (target != null)
				{
					lockCam(target.position);
				}
				break;

			case CameraMode.CloseUp:
				cam.orthographic = false;
				break;

			case CameraMode.ObjectPreview:

				break;
			case CameraMode.ObjectPreviewEnd:
				Debug.Log("end: " + activeTaskTutorial.PositionEnd);
				previewTimer = 0.0f;
				previewTimerMax = 0.6f;
				// The return flight takes 0.6 seconds, then holds 1 second before following
				// resumes; the target passed here is the one followed afterwards.
				previewWaitTimer = 1.0f;
				break;
		}
	}

	public void initShiftEnd()
	{
	}

	public void SetupCameraEffect(CameraEffect cameraEffect)
	{
		// Only swaps when the effect changes; the old component is destroyed first, and effects
		// other than GrayScale leave no component.
		if (currentCameraEffect != cameraEffect)
		{
			if (m_cameraEffect)
			{
				Destroy(m_cameraEffect);
				m_cameraEffect = null;
			}
			currentCameraEffect = cameraEffect;
			m_cameraEffect = SetupCameraEffect(this.gameObject, cameraEffect);
		}
	}

	public Component SetupCameraEffect(GameObject obj, CameraEffect effect)
	{
		switch (effect)
		{
			case CameraEffect.GrayScale:
				return obj.AddComponent<CameraFilterPack_Color_GrayScale>();
		}
		return null;
	}

	public void shakeCam()
	{
		shakeDuration = 0.3f;
	}

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (shakeDuration > 0)
		{
			float value = Random.value;
			// A random value in [0,1] gives up to about 0.42 units sideways and 0.14 to 0.25 up,
			// re-rolled each frame for 0.3 seconds; afterwards the offset eases to zero.
			shakeVector = transform.right * Mathf.Sin(value) * 0.5f + transform.up * Mathf.Cos(value) * 0.25f;
			shakeDuration -= Time.deltaTime;
		}
		else
		{
			shakeVector = Vector3.Lerp(shakeVector, Vector3.zero, Time.deltaTime);
		}
	}

	/// <summary>
	/// First sphere cast waits 0.5 seconds; later casts run every 0.1 seconds.
	/// </summary>
	private float m_raycastDelay = 0.5f;

	private void LateUpdate()
	{
		UpdateSky(transform.position);

		switch (cameraMode)
		{
			case CameraMode.FollowChar:
			{
				if (target == null) return;
				if (GameManager.instance.ingame)
				{
					// Leans the view up to 7 units against horizontal input at 6 units per second;
					// outside play it eases back at 1 per second.
					camShift = Vector3.MoveTowards(camShift, GameInput.direction.x * Vector3.left * 7f, Time.deltaTime * 6f);
				}
				else
				{
					camShift = Vector3.MoveTowards(camShift, Vector3.zero, Time.deltaTime);
				}
				Vector3 pos = target.position + shift + camShift;
				pos.y = shift.x;
				// Covers 15% of the remaining gap each frame, then adds the shake.
				transform.position = Vector3.Lerp(transform.position, pos, 0.15f) + shakeVector;
			}
				break;
			
			case CameraMode.ConstantMove:
			{
				// The shake is taken off before it is added again, so it does not add up.
				Vector3 pos = transform.position - shakeVector;
				// x drifts toward negative x at 1 unit per second and snaps down whenever it would
				// exceed the target's offset x; z tracks the target exactly.
				pos.x = Mathf.Min(pos.x - Time.deltaTime, target.position.x + shift.x);
				pos.z = target.position.z + shift.z;
				transform.position = pos + shakeVector;
			}
				break;

			case CameraMode.CloseUp:
			{
				if (target == null) return;
				Vector3 pos = target.forward;
				pos.y = 0;
				pos.Normalize();
				// The camera sits 7 units along the target's flattened facing and 2 up, looking
				// back at it.
				transform.position = target.position + pos * 7f + Vector3.up * 2f;
				transform.LookAt(target.position);
			}
				break;
				
			case CameraMode.ObjectPreview:
				{
					// Unscaled time keeps the flight moving while timeScale is reduced, which the
					// end mode later restores to 1.
					previewTimer += Time.unscaledDeltaTime;
					float factor = previewTimer / previewTimerMax;
					transform.position = Vector3.Lerp(activeTaskTutorial.PositionInit, activeTaskTutorial.PositionEnd, factor);
				}
				break;
				
			case CameraMode.ObjectPreviewEnd:
				if (previewTimer < previewTimerMax)
				{
					previewTimer += Time.unscaledDeltaTime;
					float factor = previewTimer / previewTimerMax;
					transform.position = Vector3.Lerp(activeTaskTutorial.PositionEnd,
						activeTaskTutorial.PositionInit, factor);
					if (factor >= 1.0f)
					{
						// Back at the start position, so the orthographic view returns before the
						// hold.
						cam.orthographic = true;
					}
				}
				else
				{
					if (previewWaitTimer <= 0.0f)
					{
						SetupCameraMode(CameraMode.FollowChar, target);
						Time.timeScale = 1.0f;
					}
					else
					{
						previewWaitTimer -= Time.unscaledDeltaTime;
					}
				}
				break;
		}

		if (m_raycastDelay <= 0)
		{
			if (target == null) return;
			RaycastHit hit;
			Vector3 toTarget = target.position - transform.position;
			// A radius-2 sphere cast from the camera toward the target; only the first hit
			// collider is checked for a FadeOutSwitcher.
			if (Physics.SphereCast(transform.position, 2f, toTarget, out hit))
			{
				FadeOutSwitcher fadeOutSwitcher = hit.collider.GetComponent<FadeOutSwitcher>();
				if (fadeOutSwitcher)
				{
					fadeOutSwitcher.SwapAlpha();
				}
			}
			m_raycastDelay = 0.1f;
		}
		else
		{
			m_raycastDelay -= Time.deltaTime;
		}
	}
}

[System.Serializable]
public class LightingSetup
{
	public Vector2 textureOffset;
}
