/*
 * Knock-down item that loops a 3D boombox sound attached to itself; on knock-down it removes this
 * component and that sound, then runs the base behaviour.
 */
using UnityEngine;

namespace Map
{
    class BoomboxKnock : knockDownItem
    {
        SoundObject sound;

        void Start()
        {
            sound = AudioManager.instance.playSfx3D(AudioManager.instance.boomboxMusic, transform.position, transform);
            sound.source.loop = true;
        }

        protected override void knocked()
        {
            Destroy(this);
            Destroy(sound.gameObject);
            base.knocked();
        }
    }
}
