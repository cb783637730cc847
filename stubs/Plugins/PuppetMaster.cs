// Stands in for RootMotion's PuppetMaster (RootMotion.Dynamics): plain holders of the values the code
// sets; no ragdoll is simulated. BehaviourFall counts the falls asked for.
using System;
using UnityEngine;

namespace RootMotion.Dynamics
{
	public class PuppetMaster : MonoBehaviour
	{
		public enum Mode { Active, Kinematic }

		public Mode mode;
		public float pinWeight, mappingWeight, muscleWeight;
		public bool angularLimits, internalCollisions, updateJointAnchors, fixTargetTransforms;
	}

	public class BehaviourPuppet : MonoBehaviour
	{
		public Weight collisionResistance;
		public float collisionThreshold, knockOutDistance;
	}

	public class BehaviourFall : MonoBehaviour
	{
		public bool canEnd;

		public int Activations { get; private set; }

		public void Activate() => Activations++;
	}

	[Serializable]
	public class Weight
	{
		public float value;

		public Weight(float value) => this.value = value;
	}
}
