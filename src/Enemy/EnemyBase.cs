using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// Zombie puppet driven by a CharacterController. Once aggro it walks at the runner during a
    /// run; close enough it starts the runner's chase, and the hit itself comes from physics contact.
    /// </summary>
    public class EnemyBase : PuppetBase
    {
        public Transform charTransform;
        public EnemyMain mainChar;
        public int idleAnim;

        [System.NonSerialized]
        public EnemyData enemyData;

        [SerializeField]
        float runSpeed = 6f;
        [SerializeField]
        float levelSpeed = 0.75f;
        [SerializeField]
        float turnSpeed = 360f;
        [SerializeField]
        float chaseDistance = 15f;
        [SerializeField]
        float attackDistance = 1.5f;

        Animator anim;
        CharacterController controller;

        bool aggro;
        bool chaseStarted;
        bool reached;
        int level;

        /// <summary>
        /// A new enemy starts at the current speed-up step, so it keeps up with the ones that were
        /// levelled up before it came.
        /// </summary>
        void Awake()
        {
            level = GameManager.instance.speedUpCount;
        }

        void Start()
        {
            anim = GetComponent<Animator>();
            controller = GetComponent<CharacterController>();
            anim.SetInteger("IdleAnim", idleAnim);
            init();
        }

        public void loadEnemyData(EnemyData data)
        {
            enemyData = data;
            if (data.skins.Length > 0)
            {
                meshRenderer.material = data.skins[Random.Range(0, data.skins.Length)];
            }
        }

        public void forceAggro()
        {
            aggro = true;
        }

        public void levelUp()
        {
            level++;
        }

        public void levelDown()
        {
            level--;
        }

        public void playerDead()
        {
            aggro = false;
        }

        public override void Destroy()
        {
            Destroy(mainChar.gameObject);
            base.Destroy();
        }

        /// <summary>
        /// Chases only during a run and while standing; otherwise it stays in its idle animation.
        /// Speed grows by levelSpeed per level: 6 at step 0, 9 at step 4.
        /// </summary>
        void Update()
        {
            Vector3 motion = Physics.gravity;
            HumanBase target = HumanBase.activeHuman;
            if (aggro && !fallDown && target != null && GameManager.instance.ingame)
            {
                Vector3 dir = target.transform.position - transform.position;
                dir.y = 0;
                float sqrDist = dir.sqrMagnitude;

                if (!chaseStarted && sqrDist < chaseDistance * chaseDistance)
                {
                    chaseStarted = true;
                    target.setChase();
                }

                // The attack sound plays once each time it comes within reach.
                if (sqrDist < attackDistance * attackDistance)
                {
                    AudioClip[] attacks = AudioManager.instance.zombieAttacks;
                    if (!reached && attacks.Length > 0)
                    {
                        GameManager.instance.playSfx3D(attacks[Random.Range(0, attacks.Length)], transform.position);
                    }
                    reached = true;
                }
                else
                {
                    reached = false;
                }

                if (sqrDist > 0.01f)
                {
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), turnSpeed * Time.deltaTime);
                }
                motion += transform.forward * (runSpeed + level * levelSpeed);
                anim.SetFloat("Speed_f", 1);
            }
            else
            {
                anim.SetFloat("Speed_f", 0);
            }

            controller.Move(motion * Time.deltaTime);
        }
    }
}
