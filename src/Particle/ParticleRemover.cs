/*
 * Destroys its GameObject duration seconds after it starts.
 */
using UnityEngine;

namespace Particle
{
	class ParticleRemover : MonoBehaviour
	{
		[SerializeField]
		float duration = 2f;

		void Start()
		{
			Destroy(gameObject, duration);
		}
	}
}
