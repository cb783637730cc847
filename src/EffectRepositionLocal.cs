/*
 * When the scared effect fires, moves the target under this object and slides it from its current
 * local pose to this object's origin over transitionTime seconds, then removes this component.
 */
using UnityEngine;

class EffectRepositionLocal : ExtraEffectBase
{
	[SerializeField]
	Transform objectTransform;

	float timer;
	bool startTransition;

	Vector3 originalPosition;
	Quaternion originalRotation;

	[SerializeField]
	float transitionTime = 0.3f;

	public override void triggerOnScared ()
	{
		objectTransform.SetParent(transform);
		originalPosition = objectTransform.localPosition;
		originalRotation = objectTransform.localRotation;

		startTransition = true;
		base.triggerOnScared();
	}

	void Update()
	{
		if(startTransition)
		{
			timer += Time.deltaTime;
			// Lerp clamps progress past 1, so the last frame lands exactly on the origin before
			// the component destroys itself.
			float time = timer/ transitionTime;
			objectTransform.localPosition = Vector3.Lerp(originalPosition, Vector3.zero, time);
			objectTransform.localRotation = Quaternion.Lerp(originalRotation, Quaternion.identity, time);

			if(time >= 1)
			{
				Destroy(this);
			}
		}
	}
}
