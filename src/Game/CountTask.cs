using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Task that counts the events of its taskType during one run (only those of its spawnItem
    /// when one is set) up to Target; e.g. collect 30 coins or knock down 3 flamingos.
    /// </summary>
    [CreateAssetMenu(menuName = "Count Task")]
    class CountTask : TaskBase
    {
        public int Target = 10;

        [NonSerialized]
        int count;

        public override void Init()
        {
            base.Init();
            count = 0;
            haveProgressed = false;
        }

        public override float Progress()
        {
            return (float)count / Target;
        }

        public override void CustomEventTrigger(TaskEvent eventID)
        {
            CustomEventTrigger(eventID, SpawnItem.None);
        }

        public override void CustomEventTrigger(TaskEvent eventID, SpawnItem item)
        {
            if (ValidUpdate() && eventID == taskType && (spawnItem == SpawnItem.None || item == spawnItem))
            {
                count++;
                haveProgressed = true;
            }
        }
    }
}
