/*
 * Places the extra at attachPos from the skeleton, then on Start parents it to the current map
 * tile when one exists, so it stays with the tile rather than following the character.
 */
using Helpers;
using UnityEngine;

namespace Player
{
    class HumanBaseExtraWorld : HumanBaseExtra
    {
        public override void attach(Skeleton skeleton, bool ingame)
        {
            transform.position = skeleton.transform.position + attachPos;
            base.attach(skeleton, ingame);
        }

        void Start()
        {
            if (GameManager.instance.getCurrentTile() == null)
            {
                return;
            }
            transform.SetParent(GameManager.instance.getCurrentTile().transform);
        }
    }
}
