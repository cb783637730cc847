using UnityEngine;

namespace Helpers
{
	/// <summary>
	/// Manual collision dispatcher for MonoBehaviour
	/// </summary>
	class CollisionDispatcher : MonoBehaviour
	{

		/// <summary>
		/// Receives OnCollisionEnter from this object; with no handler set, collisions are ignored.
		/// </summary>
		public System.Action<Collision> Action;

		void OnCollisionEnter (Collision collision){
			if(Action == null)
				return;
			Action(collision);
		}
	}
}
