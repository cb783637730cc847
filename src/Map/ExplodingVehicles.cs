/*
 * Vehicle that waits until the player is near and roughly ahead, then charges: it accelerates,
 * steers toward the player and honks at close range. It explodes when the engine clip has run out,
 * when GameManager.spawnVehicles is off, or when collisions wear its armor away. After exploding,
 * it spawns up to numSpawn zombies 0.2 seconds apart. It then checks once a second and destroys
 * itself when it is off-screen. Explode puts its colliders on layer 12 and the spawn phase returns
 * them to layer 10.
 */
using UnityEngine;

namespace Map
{
    public class ExplodingVehicles : MonoBehaviour
    {
        bool charged = false;
        float speed;

        [SerializeField]
        GameObject collisionDispatcher;
        [SerializeField]
        Rigidbody rigidBody;
        [SerializeField]
        Renderer meshRenderer;
        /// <summary>
        /// Three-second cooldown between honks while within 10 units of the player.
        /// </summary>
        float playHornDelay;
        float lifeTimer;

        SoundObject engineSound;
        Collider[] colliders;

        bool alive = true;

        [SerializeField]
        int numSpawn = 3;
        float spawnDelay = 0.2f;

        /// <summary>
        /// Reduced by the squared relative speed of each hit: a hit at speed 5 costs 25, so the
        /// default 40 survives one such hit and explodes on the second.
        /// </summary>
        [SerializeField]
        float armor = 40f;

        bool resetCollider = true;

        public void Start()
        {
            // Includes colliders on this object and its children; Start must run before
            // SetColliderHitEnemies uses them.
            colliders = GetComponentsInChildren<Collider>();
        }

        public void Update()
        {
            if (alive)
            {
                Vector3 dist = HumanBase.activeHuman.transform.position - transform.position;
                if (charged)
                {
                    dist.y = 0;
                    // Speed rises by 4 per second up to 13, which it reaches after 3.25 seconds.
                    speed = Mathf.Min(speed + Time.deltaTime * 4, 13);
                    Quaternion targetRot = Quaternion.LookRotation(dist, Vector3.up);
                    if (dist.sqrMagnitude > 100)
                    {
                        // Steers only when more than 10 units away. The turn rate scales with
                        // speed: 25 degrees per second at speed 2 and the full 50 from speed 4.
                        transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, 50 * Time.deltaTime * Mathf.Clamp01(speed / 4));
                    }
                    else
                    {
                        if (playHornDelay <= 0)
                        {
                            AudioManager.instance.playSfx2D(AudioManager.instance.carHorn, transform);
                            playHornDelay = 3;
                        }
                        else
                        {
                            playHornDelay -= Time.deltaTime;
                        }
                    }

                    transform.Translate(Vector3.forward * speed * Time.deltaTime);
                }
                else
                {
                    // Charges when the player is within about 141.4 units, counting height, and
                    // within 60 degrees of forward (dot above 0.5). Otherwise it is removed from
                    // about 173.2 units.
                    if (dist.sqrMagnitude < 20000 && Vector3.Dot(transform.forward, dist.normalized) > .5f)
                    {
                        ActiveCharge();
                    }
                    else
                    {
                        if (dist.sqrMagnitude >= 30000)
                            Destroy(gameObject);
                    }
                }
                // lifeTimer is set only in ActiveCharge, so it runs out only once charged.
                if ((charged && lifeTimer <= 0) || !GameManager.instance.spawnVehicles)
                {
                    Explode();
                }
                else
                {
                    lifeTimer -= Time.deltaTime;
                }
            }
            else
            {
                if (spawnDelay < 0)
                {
                    if (numSpawn > 0)
                    {
                        // numSpawn decreases even when the enemy cap blocks a spawn, so a skipped
                        // spawn is lost.
                        if (GameManager.instance.enemies.Count < GameManager.maxEnemy)
                        {
                            Vector3 pos = transform.position;
                            Enemy.EnemyMain spawnObj = GameManager.instance.addZombie(pos, GameManager.instance.getEnemydata(GameManager.instance.speedUpCount));
                            spawnObj.enemyBase.init();
                            spawnObj.enemyBase.forceFall();
                            // Each zombie is knocked down at once and thrown up with random
                            // scatter.
                            spawnObj.enemyBase.addForceToPuppet(Vector3.up * 3 + UnityEngine.Random.insideUnitSphere * 2);
                        }
                        numSpawn--;
                        spawnDelay = 0.2f;
                        // After the last spawn the colliders go back to layer 10.
                        if (numSpawn == 0)
                            SetColliderHitEnemies(true);
                    }
                    else
                    {
                        // After spawning it checks once a second: while visible the layer is reset
                        // once through resetCollider, and once off-screen it is destroyed.
                        spawnDelay = 1f;
                        if (meshRenderer.isVisible)
                        {
                            if (resetCollider)
                            {
                                SetColliderHitEnemies(true);
                                resetCollider = false;
                            }
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }  
                }
                else
                {
                    spawnDelay -= Time.deltaTime;
                }
            }
        }

        public void ActiveCharge()
        {
            charged = true;
            engineSound = AudioManager.instance.playSfx3D(AudioManager.instance.carEngine, transform.position, transform);
            // The charge lasts as long as the engine clip.
            lifeTimer = engineSound.clip.length;
            AudioManager.instance.playSfx2D(AudioManager.instance.carHorn, transform);
        }

        void Explode()
        {
            // The engine sound is removed so it stops with the blast.
            if (engineSound != null)
            {
                Destroy(engineSound.gameObject);
                engineSound = null;
            }

            SetColliderHitEnemies(false);

            // On-screen blasts shake the camera, play a 2D sound and spawn the effect; off-screen
            // ones play only a distant 3D sound.
            if (meshRenderer.isVisible)
            {
                GameCamera.instance.shakeCam();
                AudioManager.instance.playSfx2D(AudioManager.instance.explodeSound, GameManager.instance.temp);
                GameManager.instance.addEffect(GameManager.instance.sourceExplodeEffect, transform.position);
            }
            else
            {
                AudioManager.instance.playSfx3D(AudioManager.instance.explodeDistant, transform.position, GameManager.instance.temp);
            }
            // Launches the wreck upward with random jitter and spin.
            rigidBody.velocity = Vector3.up * 10f + UnityEngine.Random.insideUnitSphere;
            rigidBody.angularVelocity = UnityEngine.Random.insideUnitSphere * 1800;
            alive = false;
        }

        void OnCollisionEnter(Collision collision)
        {
            // Only hits from objects without a Rigidbody wear down armor, and only before the
            // explosion.
            if (alive && collision.gameObject.GetComponent<Rigidbody>() == null)
            {
                armor -= collision.relativeVelocity.sqrMagnitude;
                if (armor <= 0f)
                    Explode();
            }
        }

        private void SetColliderHitEnemies(bool isHit)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                // true selects layer 10 and false layer 12.
                colliders[i].gameObject.layer = isHit ? 10 : 12;
            }
        }
    }
}
