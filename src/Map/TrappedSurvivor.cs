/*
 * A survivor trapped behind physics fences who breaks free once, either when something hits a
 * fence or when the player comes near. Escaping turns the character toward the trigger point,
 * scatters the fences, detaches their events, enables the character and removes this component.
 */
using UnityEngine;
using Helpers;
using Data;

namespace Map
{
    /// <summary>
    /// Pairs a fence body with the dispatcher whose collision event frees the survivor.
    /// </summary>
    [System.Serializable]
    class Fence
    {
        public Rigidbody rigidBody;
        public CollisionDispatcher collisionDispatcher;
    }
    public class TrappedSurvivor : MonoBehaviour
    {
        [SerializeField]
        Fence[] fences;

        [SerializeField]
        CharacterTrapped trappedChar;

        bool canSave = true;

        private void Start()
        {
            trappedChar.enabled = false;
            foreach (var fence in fences)
            {
                fence.rigidBody.Sleep();
                fence.collisionDispatcher.Action += OnCollision;
            }
            trappedChar.UpdateLooks();
        }

        private void Update()
        {
            if (!canSave || !GameManager.instance.ingame)
                return;

            Vector3 diff = transform.position - HumanBase.activeHuman.transform.position;
            diff.y = 0;

            // While the tutorial flag is set, being near only shows the prompt, and only when the
            // character is on camera within 10 horizontal units. Clearing the flag lets later
            // frames use the escape radius.
            if(GameData.SaveSurvivorTaskTutorial)
            {
                if (trappedChar.visibleOnCam() && diff.sqrMagnitude <= 10 * 10)
                {
                    Main.instance.controlScreen.InitTaskTutorialPrompt("task_tutorial_survivor", new TaskTutorialData()
                    {
                        PositionEnd = transform.position
                    });
                    GameData.SaveSurvivorTaskTutorial = false;
                }
            }
            else
            {
                // 130 is a squared distance, so the escape radius is about 11.4 units on the
                // ground plane.
                if (diff.sqrMagnitude <= 130f)
                {
                    SurvivorEscape(HumanBase.activeHuman.transform.position);
                }
            }
        }

        private void OnCollision(Collision collision)
        {
            SurvivorEscape(collision.transform.position);
        }

        void SurvivorEscape(Vector3 position)
        {
            // canSave ensures that a collision and proximity in the same frame run the escape only
            // once.
            if (!canSave)
                return;

            canSave = false;

            var lookPos = position;
            // The look target is kept at the character's own height, so it turns only around the
            // vertical axis.
            lookPos.y = trappedChar.transform.position.y;
            trappedChar.transform.LookAt(lookPos);
            trappedChar.transform.SetParent(GameManager.instance.temp);
            foreach (var fence in fences)
            {
                var randomForce = Random.insideUnitSphere * Random.Range(1f, 3f);
                // Each fence gets a random sideways speed of up to 3 and an upward speed of 2 to
                // 4. VelocityChange applies this instantly, ignoring mass.
                randomForce.y = Random.Range(2f, 4f);
                fence.rigidBody.AddForce(randomForce, ForceMode.VelocityChange);

                // Detaching and destroying the dispatcher stops later hits on the flying fences
                // from calling back.
                fence.collisionDispatcher.Action -= OnCollision;
                Destroy(fence.collisionDispatcher);
            }
            trappedChar.enabled = true;
            Destroy(this);
        }
    }
}
