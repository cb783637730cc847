/*
 * Base for attachable effects: the fall and scare calls fire their inspector events, and the
 * screen-capture hook does nothing unless a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.Events;

class ExtraEffectBase : MonoBehaviour
{
	public UnityEvent onFall;
	public UnityEvent onScared;

	public virtual void triggerOnFall()
    {
        if(null != onFall)
        {
            onFall.Invoke();
        }
    }

	public virtual void triggerOnScared()
    {
        if(null != onScared)
        {
            onScared.Invoke();
        }
    }

    public virtual void triggerOnCaptureScreen()
    {
        
    }
}
