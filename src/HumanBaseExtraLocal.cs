/*
 * Parents the extra to the skeleton point named by attachTo at attachPos, with rotation and scale
 * reset so it follows that point.
 */
using UnityEngine;

public class HumanBaseExtraLocal : HumanBaseExtra
{
    public override void attach(Skeleton skeleton, bool ingame)
    {
        transform.SetParent(skeleton.getAttach(attachTo));
        transform.localPosition = attachPos;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        base.attach(skeleton, ingame);
    }
}
