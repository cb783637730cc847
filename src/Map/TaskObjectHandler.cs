/*
 * A spinning pickup that reports a task pickup event the first time the player touches it, then
 * destroys itself. While its item is the active pickup task, it shows a one-time tutorial prompt
 * once the player comes within ten horizontal units.
 */
using UnityEngine;
using Helpers;
using Game;
using Data;

namespace Map
{
    public class TaskObjectHandler : MonoBehaviour
    {
        [SerializeField]
        Transform display;

        [SerializeField]
        SpawnItem spawnItem;

        [SerializeField]
        string tutorialLocaleID;

        bool canPickUp = true;

        void OnTriggerEnter(Collider collider)
        {
            // canPickUp blocks a second trigger callback that arrives before Destroy takes effect.
            if(canPickUp && collider.gameObject.tag == "Player")
            {
                canPickUp = false;
                Game.GameTaskManager.Instance.CustomEventTrigger(Game.TaskEvent.TaskObjectPick, spawnItem);
                Destroy(gameObject);
            }
        }

        void Update()
        {
            display.Rotate(Vector3.up * 180 * Time.deltaTime);

            if(GameManager.instance.ingame && HumanBase.activeHuman != null && !GameSettings.disableTask)
            {
                if (GameTaskManager.Instance.activeTask != null && GameTaskManager.Instance.activeTask.taskType == TaskEvent.TaskObjectPick)
                {
                    if (GameTaskManager.Instance.ActiveSpawnItem() == spawnItem)
                    {
                        // Only toilet paper and water bottle have tutorial flags. A flag is
                        // cleared only when CheckTutorial shows the prompt, so the check repeats
                        // every frame until the player is in range.
                        if (GameData.CollectToiletPaperTaskTutorial && spawnItem == SpawnItem.ToiletPaper)
                        {
                            if (CheckTutorial())
                                GameData.CollectToiletPaperTaskTutorial = false;
                        }
                        else if (GameData.CollectWaterBottleTaskTutorial && spawnItem == SpawnItem.WaterBottle)
                        {
                            if (CheckTutorial())
                                GameData.CollectWaterBottleTaskTutorial = false;
                        }
                    }
                }
            }
        }

        bool CheckTutorial()
        {
            // y is zeroed so that only ground distance counts. Example: an offset of (6,5,8)
            // becomes (6,0,8), whose squared length is 100, so it passes at exactly 10 units.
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
