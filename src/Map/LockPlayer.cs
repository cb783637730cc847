/*
 * Each frame moves this object to the active human's x and z while keeping its own height.
 */
using UnityEngine;

namespace Map
{
	internal class LockPlayer : MonoBehaviour
	{
		private void Update()
		{
			Vector3 position = HumanBase.activeHuman.transform.position;
			position.y = base.transform.position.y;
			base.transform.position = position;
		}
	}
}
