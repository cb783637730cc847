/*
 * Trapped survivor that registers with the active human's survivorsFollow list and raises
 * updateSurvivorQueue whenever its following state changes. While following with a target
 * assigned, it hops and walks toward followTarget. Once follow is cleared, it spins and wanders
 * for a few seconds, then runs away from the player and is destroyed when far off. Separately, the
 * first time it is visible on camera after moving away from its spawn point, it counts as saved,
 * dropping coins and updating the rescue counter and achievements. Any collision after that
 * replaces it with a ragdoll.
 */
using Data;
using Game;
using Helpers;
using UnityEngine;

namespace Map
{
    public class CharacterTrapped : MonoBehaviour
    {
        [SerializeField]
        CharacterController characterController;
        [SerializeField]
        Skeleton skeleton;
        [SerializeField]
        Renderer charRenderer;

        /// <summary>
        /// isAlive makes the ragdoll swap happen once; needEscape stays true until the rescue
        /// reward is granted.
        /// </summary>
        bool isAlive = true;
        bool needEscape = true;
        float escapeRotation;
        float timer;

        public Transform followTarget;
        public bool follow = true;

        Vector3 originalPosition;

        bool isGrounded = true;
        Vector3 jumpPower = Vector3.zero;

        void Start()
        {     
            originalPosition = transform.position;

            // Int overloads exclude the maximum: the wander turn rate is -140 to 139 degrees per
            // second and the wander time is 3 to 5 whole seconds.
            escapeRotation = Random.Range(-140, 140);
            timer = Random.Range(3, 6);

            skeleton.animator.SetInteger("Animation_int", 0);
            skeleton.animator.SetBool("IsScared", true);
            skeleton.animator.SetFloat("Speed_f", 1);

            HumanBase.activeHuman.survivorsFollow.Add(this);
            HumanBase.activeHuman.updateSurvivorQueue = true;
        }

        void Update()
        {
            isGrounded = characterController.isGrounded;
            skeleton.animator.SetBool("Grounded", isGrounded);

            if (follow)
            {
                // Following stops for good once the player falls, and the wander branch takes
                // over.
                if (HumanBase.activeHuman.fallDown)
                {
                    follow = false;
                    HumanBase.activeHuman.updateSurvivorQueue = true;
                }
                else if(followTarget == null)
                {
                    HumanBase.activeHuman.updateSurvivorQueue = true;
                }
                else
                {
                    if (isGrounded)
                    {
                        // Hops only when grounded and nearly stopped, which means a speed under
                        // about 1.41.
                        if (characterController.velocity.sqrMagnitude < 2)
                        {
                            skeleton.animator.SetTrigger("JumpTrig");
                            jumpPower = Vector3.up * 20f;
                        }
                    }

                    Vector3 dir = followTarget.transform.position - transform.position;
                    dir.y = 0;
                    // Turns only when more than about 2.45 units away on the horizontal, so it
                    // does not spin in place next to its target.
                    if (dir.sqrMagnitude > 6)
                        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 180 * Time.deltaTime);

                    // Forward speed is min(10, squared distance): 4 at a distance of 2, and the
                    // full 10 from about 3.16. Gravity is applied as a fixed velocity and does not
                    // build up.
                    characterController.Move((transform.forward * Mathf.Min(10, dir.sqrMagnitude) + Physics.gravity + jumpPower) * Time.deltaTime);
                }
            }
            else if (timer <= 0)
            {
                // dir points away from the player; the survivor flees at 12 and is removed beyond
                // about 83.7 units on the horizontal.
                Vector3 dir = transform.position - HumanBase.activeHuman.transform.position;
                dir.y = 0;
                if (dir.sqrMagnitude > 7000)
                {
                    Destroy(gameObject);
                }
                else
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), 90 * Time.deltaTime);
                    characterController.Move((transform.forward * 12 + Physics.gravity + jumpPower) * Time.deltaTime);

                    skeleton.animator.SetBool("Grounded", characterController.isGrounded);
                }
            }
            else
            {
                timer -= Time.deltaTime;

                // Wander phase: it turns at escapeRotation while walking forward at 8.
                transform.Rotate(Vector3.up * escapeRotation * Time.deltaTime);
                characterController.Move((transform.forward * 8 + Physics.gravity + jumpPower) * Time.deltaTime);
                skeleton.animator.SetBool("Grounded", characterController.isGrounded);
            }

            // Per-frame decay, so it depends on frame rate: 20 falls to about 10.8 after 12
            // frames.
            jumpPower *= 0.95f;

            if (needEscape)
            {
                Vector3 dir = originalPosition - transform.position;
                dir.y = 0;
                // Counts as saved once it is more than about 2.83 units from its spawn on the
                // horizontal and its renderer is visible to a camera.
                if (dir.sqrMagnitude > 8 && visibleOnCam())
                {
                    needEscape = false;

                    for (int i = 0; i < 4; i++)
                    {
                        // Four coins at 0, 90, 180 and 270 degrees, each with horizontal speed 15;
                        // i = 1 gives (15, 0, 0).
                        float angl = i * Mathf.PI * 0.5f;
                        GameManager.instance.dropCoin(originalPosition, new Vector3(Mathf.Sin(angl) * 15f, 0, Mathf.Cos(angl) * 15f));
                    }

                    GameData.numSurvivorSaved++;
                    GameTaskManager.Instance.CustomEventTrigger(TaskEvent.SurvivorSaved);
                    // The checks are separate, so each rescue requests every achievement reached
                    // so far; at 20 saves both rescue1 and rescue2 are requested.
                    if (GameData.numSurvivorSaved >= 5)
                        GameServicesManager.GetAchievement(AchievementID.rescue1);
                    if (GameData.numSurvivorSaved >= 20)
                        GameServicesManager.GetAchievement(AchievementID.rescue2);
                    if (GameData.numSurvivorSaved >= 50)
                        GameServicesManager.GetAchievement(AchievementID.rescue3);
                    if (GameData.numSurvivorSaved >= 250)
                        GameServicesManager.GetAchievement(AchievementID.rescue4);
                    if (GameData.numSurvivorSaved >= 1000)
                        GameServicesManager.GetAchievement(AchievementID.rescue5);
                }
            }
        }

        void OnCollisionEnter(Collision collison)
        {
            // Only after the rescue is counted does a collision with anything swap in a ragdoll
            // that copies the pose and material. Destroy takes effect at the end of the frame, so
            // the lines after it still run.
            if (isAlive && !needEscape)
            {
                Skeleton ragdoll = Instantiate(GameManager.instance.sourceSurvivorRagdoll);
                ragdoll.skinnedRenderer.material = skeleton.skinnedRenderer.material;
                ragdoll.mirrorPose(skeleton);
                ragdoll.transform.SetParent(GameManager.instance.temp);
                Destroy(gameObject);
                follow = false;
                isAlive = false;
                HumanBase.activeHuman.updateSurvivorQueue = true;
            }
        }

        public void UpdateLooks()
        {
            // Picks the sitting or waving idle with equal odds and a random survivor material.
            if (Random.value < 0.5f)
            {
                skeleton.animator.SetInteger("Animation_int", (int)Player.IdleType.SitOnGround);
            }
            else
            {
                skeleton.animator.SetInteger("Animation_int", (int)Player.IdleType.Wave);
            }
            skeleton.skinnedRenderer.material = GameManager.instance.getSurvivorMaterial();
        }

        void FootStep()
        {
            if (characterController.isGrounded)
                GameManager.instance.footStep(transform.position, transform.rotation);
        }

        public bool visibleOnCam()
        {
            return charRenderer.isVisible;
        }
    }
}
