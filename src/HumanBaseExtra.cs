/*
 * Base for add-ons carried by a character's skeleton: attach does nothing here, and the hooks pass
 * scared, fall and screen-capture events to the optional effect, doing nothing when none is set.
 */
using UnityEngine;

public class HumanBaseExtra : MonoBehaviour
{
    [SerializeField]
    public Skeleton.AttachPoints attachTo;
    [SerializeField]
    public Vector3 attachPos;

    public bool SpawnInGameOnly = false;

    [SerializeField] private ExtraEffectBase effect;

    public virtual void attach(Skeleton skeleton, bool inGame)
    {

    }
    public virtual void onScaredTrigger()
    {
        if (effect != null)
        {
            effect.triggerOnScared();
        }
    }
    public virtual void onFallTrigger()
    {
        if (effect != null)
        {
            effect.triggerOnFall();
        }
    }
    public virtual void onCaptureTrigger()
    {
        if (effect != null)
        {
            effect.triggerOnCaptureScreen();
        }
    }
}
