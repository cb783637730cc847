/*
 * Holds an attached object still until it is thrown or dropped. Either call then moves it under
 * the game's temp parent and hands it to physics, and only the first call has any effect.
 */
using UnityEngine;

class EffectFallOff : ExtraEffectBase
{
	[SerializeField]
	Collider _collider;
	[SerializeField]
	Rigidbody rb;
	[SerializeField]
	Vector3 throwForce;

	bool canFall = true;

	public void Start()
	{
		if(null != rb)
		{
			rb.isKinematic = true;
		}

		// Colliders on objects carrying a ZombieLauncher stay solid; all others act as triggers
		// while the object is attached.
		if(null != _collider && null == _collider.GetComponent<Character.ZombieLauncher>())
		{
			_collider.isTrigger = true;
		}
	}

	public void throwObject() {
		if (canFall) {
			transform.SetParent(GameManager.instance.temp);
			if (null != rb) {
				rb.isKinematic = false;
				rb.velocity = throwForce;
				// Sets a large random spin so the thrown object tumbles as it flies.
				rb.angularVelocity = Random.insideUnitSphere * 30000f;
			}

			if(null != _collider)
			{
				_collider.isTrigger = false;
			}

			canFall = false;
		}
	}

	public void dropObject() {
		if (canFall) {
			transform.SetParent(GameManager.instance.temp);
			if (null != rb) {
				rb.isKinematic = false;
			}

			if(null != _collider)
			{
				_collider.isTrigger = false;
			}

			canFall = false;
		}
	}
}
