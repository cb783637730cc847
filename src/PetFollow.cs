/*
 * A pet that trails the active human on its own CharacterController. During a run it turns toward
 * the player and moves faster the farther away it is, hopping when far but slow; otherwise it
 * stands still and cycles random idle animations.
 */
using UnityEngine;

public class PetFollow : HumanBaseExtra
{
    [SerializeField] private CharacterController controller;
    [SerializeField] private Animator petAnimator;

    float idleDelay = 0;

    float jumpPower = 0;
    float idleTimer;

    private void Start()
    {
        // Moved under GameManager's temp object so it moves apart from the character.
        transform.SetParent(GameManager.instance.temp);
    }

    private void Update()
    {
        Vector3 moveDir = Physics.gravity;
        // After catching up, idleTimer holds the pet idle for 0.3 s before chasing again.
        if (GameManager.instance.ingame && !HumanBase.activeHuman.wasted && idleTimer <= 0)
        {
            Vector3 posDiff = HumanBase.activeHuman.transform.position - transform.position;
            posDiff.y = 0;
            // At 5 units away the value is 25 times 0.02, or 0.5; it hits 1 from about 7.07 units,
            // and under 0.1 (about 2.24 units) the pet stops.
            float sqDist = Mathf.Clamp01(posDiff.sqrMagnitude * 0.02f);
            if (sqDist > 0.1f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(posDiff), 180f * Time.deltaTime);

                // Up to 12 units per second at full distance.
                moveDir += transform.forward * sqDist * 12;
                // Jumps when at full distance yet moving slower than about 1.41 units per second.
                if (sqDist == 1 && controller.velocity.sqrMagnitude < 2)
                {
                    jumpPower = 30;
                    petAnimator.SetBool("Jump", true);
                }
                else
                {
                    petAnimator.SetBool("Jump", false);
                }
            }
            else
            {
                petAnimator.SetBool("Jump", false);
                idleTimer = 0.3f;
                sqDist = 0;
            }

            petAnimator.SetFloat("Speed", sqDist);
        }
        else
        {
            petAnimator.SetFloat("Speed", 0);
            if (idleDelay <= 0)
            {
                petAnimator.SetInteger("IdleType", Random.Range(0, 8));
                idleDelay = Random.Range(1, 4);
            }
            else
            {
                idleDelay -= Time.deltaTime;
            }
        }

        moveDir.y += jumpPower;
        // The jump boost shrinks by 10% each frame.
        jumpPower *= 0.9f;
        idleTimer -= Time.deltaTime;
        petAnimator.SetBool("Grounded", controller.isGrounded);
        controller.Move(moveDir * Time.deltaTime);
    }

    /// <summary>
    /// Outside a run the pet is disabled, which also skips Start, and is placed under the
    /// skeleton's parent; either way it sits at attachPos from the skeleton.
    /// </summary>
    public override void attach(Skeleton skeleton, bool ingame)
    {
        if (!ingame)
        {
            enabled = false;
            transform.SetParent(skeleton.transform.parent);

        }
        transform.position = skeleton.transform.position + attachPos;
        base.attach(skeleton, ingame);
    }
}
