/*
 * A decorative zombie that plays an idle animation and removes itself when it is off-screen and
 * far from the active human. A hard enough collision replaces it with a survivor ragdoll that
 * copies its pose and material.
 */
using Enemy;
using UnityEngine;

namespace Map
{
	public class IdleZombie : MonoBehaviour
	{
		[SerializeField]
		private Animator anim;

		[SerializeField]
		private Skeleton skeleton;

		[SerializeField]
		private Renderer meshRenderer;

		private bool isAlive = true;

		private float distanceCheckDelay = 3f;

		private void Start()
		{
			anim.SetInteger("IdleAnim", 1);
		}

		public void loadEnemyData(EnemyData data)
		{
			meshRenderer.material = data.skins[Random.Range(0, data.skins.Length)];
		}

		private void Update()
		{
			if (distanceCheckDelay <= 0f)
			{
				// A squared distance of 550 is about 23.5 units, and the object must also be
				// invisible to every camera.
				if (!meshRenderer.isVisible && (base.transform.position - HumanBase.activeHuman.transform.position).sqrMagnitude >= 550f)
				{
					Object.Destroy(base.gameObject);
				}
				// The first check runs after 3 seconds, then one runs every 4 seconds.
				distanceCheckDelay = 4f;
			}
			else
			{
				distanceCheckDelay -= Time.deltaTime;
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			// A squared relative speed of 160 means an impact of about 12.6 units per second;
			// isAlive keeps a second collision in the same frame from spawning another ragdoll.
			if (isAlive && collision.relativeVelocity.sqrMagnitude >= 160f)
			{
				Skeleton ragdoll = Object.Instantiate(GameManager.instance.sourceSurvivorRagdoll);
				ragdoll.skinnedRenderer.material = this.skeleton.skinnedRenderer.material;
				ragdoll.mirrorPose(this.skeleton);
				ragdoll.transform.SetParent(GameManager.instance.temp);
				Object.Destroy(base.gameObject);
				isAlive = false;
			}
		}
	}
}
