/*
 * Base wrapper around a PuppetMaster ragdoll: subclasses override the balance, stand-up, footstep
 * and destroy hooks, while shared code switches active and kinematic modes, sets ragdoll weights
 * and sets rigidbody velocities. init caches the rigidbodies and must run before either
 * addForceToPuppet. Collisions reported per body part detonate unexploded mines, knocking down
 * this puppet and nearby enemies.
 */
using UnityEngine;
using RootMotion.Dynamics;
using Enemy;

public class PuppetBase : MonoBehaviour
{
	[SerializeField]
	public PuppetMaster puppet;

	public BehaviourPuppet puppetBehaviour;
	public BehaviourFall fallBehaviour;

	public SkinnedMeshRenderer meshRenderer;

	[SerializeField]
	private LayerMask normalClip;

	[SerializeField]
	private LayerMask noClip;

	public bool fallDown = false;

	private Rigidbody[] rigidBodies;

	public void init()
	{
		rigidBodies = puppet.GetComponentsInChildren<Rigidbody>();
	}

	virtual public void loseBalance()
	{
		fallDown = true;
		// While fallen the skinned mesh keeps updating off screen; regainBalance turns this back
		// off.
		meshRenderer.updateWhenOffscreen = true;
	}

	virtual public void beganStandUp()
	{

	}

	virtual public void regainBalance()
	{
		fallDown = false;
		meshRenderer.updateWhenOffscreen = false;
	}

	virtual public void clipOn()
	{
		puppet.mode = PuppetMaster.Mode.Active;
	}

    virtual public void collisionRegister(Collision col, BodyPartID bodyPart)
    {
        Mine mine = col.collider.GetComponent<Mine>();

        if (mine != null && !mine.IsExploded)
        {
            mine.Explode();
            forceFall();
            // Launch speeds are random: 12 to 17.5 horizontally, 6 to 10 vertically.
            float HoriForce = Random.Range(12.0f, 17.5f);
            float VertForce = Random.Range(6.0f, 10.0f);
            addForceToPuppet(HoriForce, VertForce);
            for(int i = 0; i < GameManager.instance.enemies.Count; i++)
            {
                var enemy = GameManager.instance.enemies[i];
                if(enemy != null && !enemy.Equals(this))
                {
                    Vector3 diff = enemy.transform.position - mine.transform.position;
                    // Enemies within squared distance 70 (about 8.4 units) of the mine fall with
                    // force scaled by 1 minus squared distance over 70: at squared distance 35
                    // they get half.
                    if(diff.sqrMagnitude <= 70.0f)
                    {
                        enemy.forceFall();
                        float factor = 1 - diff.sqrMagnitude / 70.0f;
                        enemy.addForceToPuppet(HoriForce * factor, VertForce * factor);
                    }
                }
            }
            // Measured from this puppet, not the mine, using the same squared radius.
            if((transform.position - HumanBase.activeHuman.transform.position).sqrMagnitude < 70.0f)
            {
                GameCamera.instance.shakeCam();
            }
        }
    }

    public void addForceToPuppet(Vector3 velocity)
    {
        // Sets, rather than adds, the same velocity on every cached rigidbody.
        for (int i = 0; i < rigidBodies.Length; i++)
        {
            var rb = rigidBodies[i];
            rb.velocity = velocity;
        }
    }

    public void addForceToPuppet(float velocityHori, float velocityVert)
    {
        for (int i = 0; i < rigidBodies.Length; i++)
        {
            var rb = rigidBodies[i];
            // Keeps each body's horizontal heading but replaces its speeds: moving (3,1,4) with 10
            // and 6 becomes (6,6,8); a body with no horizontal motion gets only vertical speed.
            var velocity = rb.velocity;
            velocity.y = 0.0f;
            velocity.Normalize();
            velocity *= velocityHori;
            velocity.y = velocityVert;
            rb.velocity = velocity;
        }
    }

    virtual public void forceFall()
    {
        fallBehaviour.Activate();
    }

	virtual public void clipOff()
	{
		puppet.mode = PuppetMaster.Mode.Kinematic;
	}

	virtual public void triggerRagdoll()
	{
		// Unpinned from the animation with muscles at 0.3, the body falls loosely.
		puppet.pinWeight = 0.0f;
		puppet.mappingWeight = 1.0f;
		puppet.muscleWeight = 0.3f;
		puppet.angularLimits = true;
	}

	virtual public void fullRagDoll()
	{
		// Near-zero muscle weight with internal collisions on leaves the body almost limp.
		puppet.muscleWeight = 0.01f;
		puppet.angularLimits = true;
		puppet.internalCollisions = true;
		puppet.updateJointAnchors = false;
		puppet.fixTargetTransforms = false;
	}

	virtual public void FootStep()
	{

	}

	virtual public void Destroy()
	{

	}

}
