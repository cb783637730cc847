using UnityEngine;
using Data;

namespace Helpers
{
	/* Class tilting dog on the chooseDog scene as the dog is waving. */
	public class WavingAnimation : MonoBehaviour 
	{
		private float waveTimer = 0;

		[SerializeField]
		private float tiltDistance = 1;

		void Update()
		{
			// Calculate the rotation for the dog to make him waving.
			waveTimer += Time.deltaTime;
			// The look direction's tip circles with radius tiltDistance at depth 3, one full turn
			// every 2π seconds (about 6.3 s).
			Vector3 dir = new Vector3(Mathf.Sin(waveTimer) * tiltDistance, Mathf.Cos(waveTimer) * tiltDistance, 3);
			transform.localRotation = Quaternion.LookRotation(dir);
		}
	}
}
