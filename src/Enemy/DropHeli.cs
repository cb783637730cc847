using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// Hovers where GameManager.AddHeli put it and drops a zombie every dropInterval; a drop at the
    /// enemy cap is used up. Then it climbs away along its heading and is removed once far away.
    /// </summary>
    public class DropHeli : MonoBehaviour
    {
        [SerializeField]
        int numDrop = 3;
        [SerializeField]
        float dropDelay = 1f;
        [SerializeField]
        float dropInterval = 0.5f;
        [SerializeField]
        float flySpeed = 15f;

        float timer;
        bool flyOff;

        void Start()
        {
            SoundObject rotor = AudioManager.instance.playSfx3D(AudioManager.instance.heliRotor, transform.position, transform);
            if (rotor != null)
            {
                rotor.source.loop = true;
            }
            timer = dropDelay;
        }

        void Update()
        {
            if (flyOff)
            {
                transform.Translate((Vector3.up * 5 + Vector3.forward * flySpeed) * Time.deltaTime);

                Vector3 dist = HumanBase.activeHuman.transform.position - transform.position;
                dist.y = 0;
                // Removed beyond about 63 units horizontally from the runner (sqrt 4000).
                if (dist.sqrMagnitude > 4000)
                {
                    Destroy(gameObject);
                }
            }
            else if (timer <= 0)
            {
                if (numDrop > 0)
                {
                    if (GameManager.instance.enemies.Count < GameManager.maxEnemy)
                    {
                        GameManager.instance.addZombie(transform.position, GameManager.instance.getEnemydata());
                    }
                    numDrop--;
                    timer = dropInterval;
                }
                else
                {
                    flyOff = true;
                }
            }
            else
            {
                timer -= Time.deltaTime;
            }
        }
    }
}
