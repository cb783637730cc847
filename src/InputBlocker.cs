/*
 * Shows a fading overlay. After `init`, it waits one second before fading the canvas group in,
 * then closes itself once a 20-second timeout runs out. `close`, or that timeout, fades it out and
 * deactivates the object once it is fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputBlocker : MenuBase
{
    [SerializeField]
    private CanvasGroup blocker;

    private bool isShow = false;
    private float activeTime;
    private float timeout;

    public override void init()
    {
        isShow = true;
        timeout = 20f;
        base.init();
    }

    public void close()
    {
        isShow = false;
    }

    private void Update()
    {
        if ( isShow )
        {
            // If it is closed within the first second, the overlay never becomes visible. The
            // timeout only counts after this delay, so the total is about 21 s.
            if ( activeTime > 1f )
            {
                blocker.alpha = Mathf.Clamp01(blocker.alpha + Time.deltaTime);
                // failsafe
                if ( timeout <= 0 )
                {
                    isShow = false;
                }
                else
                {
                    timeout -= Time.deltaTime;
                }
            }
            else
            {
                activeTime += Time.deltaTime;
            }
        }
        else
        {
            if ( blocker.alpha <= 0 )
            {
                // Resetting here makes the next `init` wait the full second again.
                activeTime = 0f;
                gameObject.SetActive(false);
            }
            else
            {
                blocker.alpha -= Time.deltaTime;
            }
        }

    }
}
