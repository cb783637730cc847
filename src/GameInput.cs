/*
 * Turns touches into shared static input state that other scripts read every frame, such as the
 * joystick visuals and the tutorial in ControlScreen. The first eligible finger becomes a virtual
 * joystick: its start point is the anchor, and dragging sets `direction` and a clamped knob
 * offset. A second finger only counts as a tap. A quick release of either finger sets `HaveJumped`
 * and opens a short `doubleTap` window. Each frame `direction` is turned into a world rotation,
 * combined with `rotationShift`.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameInput : MonoBehaviour
{

    /// <summary>
    /// Used three ways: as the pixel margin at the left and right screen edges where touches are
    /// ignored, as the knob offset length, and as the squared-distance threshold for changing
    /// direction.
    /// </summary>
    private const float border = 30f;

    public static Vector2 anchorPosition;
    public static Vector2 touchDistance;
    /// <summary>
    /// Keeps its last value while the finger is near the anchor or lifted, so the character keeps
    /// heading the same way.
    /// </summary>
    public static Vector2 direction = Vector2.right;
    public static Quaternion targetRotation;
    public static bool InputPressed = false;
    public static bool doubleTap = false;
    public static bool HaveJumped = false;

    [SerializeField]
    private EventSystem eventSystem;

    /// <summary>
    /// -1 means no finger is tracked in that slot; otherwise it holds the Unity `fingerId`.
    /// </summary>
    private int touchID = -1;
    private int touchID2 = -1;

    /// <summary>
    /// Counts down each frame; `doubleTap` stays true while it is above zero.
    /// </summary>
    private float validJumpTimer;

    /// <summary>
    /// Both timers grow every frame and are only reset when a finger is adopted, so at release they
    /// give how long that touch lasted.
    /// </summary>
    private float jumpTapTimer;
    private float jumpTapTimer2;

    public static Transform RotationShift;
    [SerializeField]
    private Transform rotationShift;

    void Start()
    {
        // Exposes the serialized transform statically for other code; `Update` itself uses the
        // instance field.
        RotationShift = rotationShift;
    }

    void Update()
    {
        jumpTapTimer += Time.deltaTime;
        jumpTapTimer2 += Time.deltaTime;

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.touches[i];
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        // A new touch is adopted as the joystick only if no joystick finger
                        // exists. Otherwise it fills the second slot. A third simultaneous touch
                        // is ignored.
                        if (touchID < 0)
                        {
                            if (t.position.x >= border)
                            {
                                if (t.position.x < Screen.width - border && !IsPointerOverUIObject(t.position))
                                {
                                    jumpTapTimer = 0f;
                                    touchID = t.fingerId;
                                    anchorPosition = t.position;
                                }
                            }
                        }
                        else if (touchID2 < 0)
                        {
                            if (t.position.x >= border)
                            {
                                if (t.position.x < Screen.width - border && !IsPointerOverUIObject(t.position))
                                {
                                    touchID2 = t.fingerId;
                                    jumpTapTimer2 = 0f;
                                }
                            }
                        }
                        break;

                    case TouchPhase.Stationary:
                    case TouchPhase.Moved:
                        if (t.fingerId == touchID)
                        {
                            Vector2 dirVector = t.position - anchorPosition;
                            InputPressed = true;
                            // Compares a squared length to 30, so only drags longer than about 5.5
                            // pixels (√30) change direction. Shorter drags leave direction as it
                            // was and show the raw offset.
                            if (dirVector.sqrMagnitude > border)
                            {
                                direction = dirVector.normalized;
                                // Longer drags pin the knob at 30 pixels from the anchor in the
                                // drag direction.
                                touchDistance = direction * border;
                            }
                            else
                            {
                                touchDistance = dirVector;
                            }
                        }
                        break;

                    case TouchPhase.Ended:
                        if (t.fingerId == touchID)
                        {
                            // A touch lifted within 0.2 s counts as a jump tap. For example, a
                            // touch released 0.15 s after it began sets `HaveJumped`, while one
                            // released after 0.3 s only ends steering.
                            if (jumpTapTimer < 0.2f)
                            {
                                HaveJumped = true;
                                validJumpTimer = 0.1f;
                            }
                            touchID = -1;
                            InputPressed = false;
                        }
                        else if (t.fingerId == touchID2)
                        {
                            if (jumpTapTimer2 < 0.2f)
                            {
                                validJumpTimer = 0.1f;
                                HaveJumped = true;
                            }
                            touchID2 = -1;
                        }
                        break;
                }
            }
        }
        else
        {
            // With no touches at all, both slots are cleared. This means a finger whose Ended
            // phase was not seen cannot stay tracked.
            InputPressed = false;
            touchID = -1;
            touchID2 = -1;
        }

        // gather input loging direction for movement actions
        targetRotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.y)) * rotationShift.rotation;

        // gather input loging direction Tapping for jump action
        doubleTap = validJumpTimer > 0;
        // `doubleTap` is read before the decrement, so the tap's own frame already reports true.
        // With 0.1 s, the flag lasts about six frames at 60 fps.
        validJumpTimer -= Time.deltaTime;

    }

    /// <summary>
    /// Raycasts through the EventSystem at the touch point. Any hit, including a non-interactive
    /// graphic that is a raycast target, counts as being over UI.
    /// </summary>
    private bool IsPointerOverUIObject(Vector2 touchPosition)
    {
        // the ray cast appears to require only eventData.position.
        PointerEventData eventDataCurrentPosition = new PointerEventData(eventSystem);
        eventDataCurrentPosition.position = touchPosition;

        var results = new System.Collections.Generic.List<RaycastResult>();
        eventSystem.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }
}
