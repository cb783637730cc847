/*
 * Helicopter that spins its propellers slowly until flyAway is called. flyAway starts a looping
 * rotor sound, picks a random horizontal heading and moves the helicopter under GameManager.temp.
 * During take-off it climbs while drifting backward for four seconds. Then it turns toward the
 * chosen heading while moving backward at 15 units per second. It is destroyed once it is far
 * enough from the player.
 */
using System;
using UnityEngine;

namespace Map
{
    class EscapeHeli : MonoBehaviour
    {
        [SerializeField]
        Transform propellerBig;
        [SerializeField]
        Transform propellerSmall;

        Quaternion heliTargetAngle;

        bool takeOff;
        /// <summary>
        /// State 0 is the timed climb and state 1 the cruise; timer holds the climb duration in
        /// seconds.
        /// </summary>
        int state;
        float timer = 4;

        void Update()
        {
            if (takeOff)
            {
                switch (state)
                {
                    case 0:
                        if (timer <= 0)
                        {
                            state = 1;
                        }
                        else
                        {
                            // Local-space motion over four seconds: about 20 units up and 12 units
                            // back.
                            transform.Translate((Vector3.up * 5 + Vector3.back * 3) * Time.deltaTime);
                            timer -= Time.deltaTime;
                        }
                        break;
                    case 1:
                        {
                            // Turns at 30 degrees per second toward the chosen heading while
                            // moving along its own back axis, so it travels opposite to the
                            // direction it faces.
                            transform.rotation = Quaternion.RotateTowards(transform.rotation, heliTargetAngle, Time.deltaTime * 30);
                            transform.Translate(Vector3.back * 15 * Time.deltaTime);
                        }
                        break;
                }


                propellerSmall.Rotate(Vector3.right * 1800 * Time.deltaTime);
                propellerBig.Rotate(Vector3.up * 1800 * Time.deltaTime);

                Vector3 dist = HumanBase.activeHuman.transform.position - transform.position;
                dist.y = 0;
                // Removed beyond about 63.2 units from the player on the horizontal.
                if (dist.sqrMagnitude > 4000)
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                propellerSmall.Rotate(Vector3.right * 20 * Time.deltaTime);
                propellerBig.Rotate(Vector3.up * 20 * Time.deltaTime);
            }
        }

        public void flyAway()
        {
            SoundObject sObj = AudioManager.instance.playSfx3D(AudioManager.instance.heliRotor, transform.position, transform);
            sObj.source.loop = true;

            Vector3 targetDir = UnityEngine.Random.insideUnitSphere;
            // The random direction is flattened so the heading stays level.
            targetDir.y = 0;
            heliTargetAngle = Quaternion.LookRotation(targetDir);
            takeOff = true;
            transform.SetParent(GameManager.instance.temp);
        }
    }
}
