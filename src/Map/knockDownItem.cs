/*
 * An item that reports a knockdown task event the first time a Player-tagged object with a
 * Rigidbody hits it. While its item is the active knockdown task, it shows a one-time tutorial
 * prompt when the player is within ten horizontal units.
 */
using UnityEngine;

namespace Map
{
    public class knockDownItem : MonoBehaviour
    {
        [SerializeField]
        Game.SpawnItem itemID;

        [SerializeField]
        string tutorialLocaleID;

        bool canKnocked = true;

        void OnCollisionEnter(Collision collision)
        {
            if(canKnocked && null != collision.gameObject.GetComponent<Rigidbody>() && collision.gameObject.tag == "Player")
            {
                knocked();
                Game.GameTaskManager.Instance.CustomEventTrigger(Game.TaskEvent.TaskObjectKnockdown, itemID);
                canKnocked = false;

                // Only this component is destroyed, so the knocked item stays in the scene.
                Destroy(this);
            }
        }

        void Update()
        {
            if (GameManager.instance.ingame && HumanBase.activeHuman != null && !Helpers.GameSettings.disableTask)
            {
                if (Game.GameTaskManager.Instance.activeTask != null && Game.GameTaskManager.Instance.activeTask.taskType == Game.TaskEvent.TaskObjectKnockdown)
                {
                    if (Game.GameTaskManager.Instance.ActiveSpawnItem() == itemID)
                    {
                        // Only Boombox and Flamingo have tutorial flags. A flag is cleared only
                        // when the prompt is actually shown, so it keeps checking each frame.
                        if (Data.GameData.KnockBoomboxTaskTutorial && itemID == Game.SpawnItem.Boombox)
                        {
                            if (CheckTutorial())
                                Data.GameData.KnockBoomboxTaskTutorial = false;
                        }
                        else if (Data.GameData.KnockFlamingoTaskTutorial && itemID == Game.SpawnItem.Flamingo)
                        {
                            if (CheckTutorial())
                                Data.GameData.KnockFlamingoTaskTutorial = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses. It runs before the task event is sent and before this
        /// component is destroyed.
        /// </summary>
        protected virtual void knocked() {
        }

        bool CheckTutorial()
        {
            // The check ignores height: the squared ground distance is compared with 100, giving a
            // radius of 10 units.
            Vector3 diff = transform.position - HumanBase.activeHuman.transform.position;
            diff.y = 0;
            if (diff.sqrMagnitude <= 10f * 10f)
            {
                Main.instance.controlScreen.InitTaskTutorialPrompt(tutorialLocaleID, new TaskTutorialData()
                {
                    PositionEnd = transform.position
                });
                return true;
            }

            return false;
        }
    }
}
