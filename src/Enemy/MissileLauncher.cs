/*
 * Update runs a three-step machine on state, with one timer that counts down every frame and is
 * set anew at each step. Only step 0 checks that a run is on; once the alert sounds, launch and
 * blast follow regardless. The landing point is copied into target at launch, and both Explode and
 * knockOver measure from it, so a runner who moves during the flight gets away. Disabling itself
 * after the blast stops Update for good.
 */
using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// Fires once: a runner within alertDistance during a run sets off the alert, the missile
    /// leaves alertTime later aimed at where the runner is then, and lands flightTime after that.
    /// </summary>
    public class MissileLauncher : MonoBehaviour
    {
        [SerializeField]
        float alertDistance = 20f;
        [SerializeField]
        float alertTime = 1f;
        [SerializeField]
        float flightTime = 0.5f;

        int state;
        float timer;
        Vector3 target;

        void Update()
        {
            Vector3 runnerPos = HumanBase.activeHuman.transform.position;
            // Counts down in every state; in state 0 it goes negative unread, because each step
            // sets it before the next step reads it.
            timer -= Time.deltaTime;
            switch (state)
            {
                case 0:
                    if (GameManager.instance.ingame && (runnerPos - transform.position).sqrMagnitude < alertDistance * alertDistance)
                    {
                        GameManager.instance.playSfx2D(AudioManager.instance.missileAlert);
                        timer = alertTime;
                        state = 1;
                    }
                    break;
                case 1:
                    if (timer <= 0)
                    {
                        // Aim is fixed here, alertTime after the alert (1 s with the defaults),
                        // and the missile lands flightTime (0.5 s) later on this point.
                        target = runnerPos;
                        GameManager.instance.playSfx3D(AudioManager.instance.missileLaunch, transform.position);
                        timer = flightTime;
                        state = 2;
                    }
                    break;
                default:
                    if (timer <= 0)
                    {
                        Explode();
                        enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Knocks over the runner and the tracked enemies as a mine does: within squared distance
        /// 70 (about 8.4 units), with force falling off linearly.
        /// </summary>
        void Explode()
        {
            GameManager.instance.addEffect(GameManager.instance.sourceExplodeEffect, target);
            AudioManager.instance.playSfx3D(AudioManager.instance.explodeSound, target, GameManager.instance.temp);
            GameCamera.instance.shakeCam();

            // One force pair is drawn per blast and shared by every puppet, so only distance
            // decides how hard each one is thrown.
            float HoriForce = Random.Range(12.0f, 17.5f);
            float VertForce = Random.Range(6.0f, 10.0f);
            knockOver(HumanBase.activeHuman, HoriForce, VertForce);
            for (int i = 0; i < GameManager.instance.enemies.Count; i++)
            {
                knockOver(GameManager.instance.enemies[i], HoriForce, VertForce);
            }
        }

        void knockOver(PuppetBase puppet, float HoriForce, float VertForce)
        {
            if (puppet != null)
            {
                Vector3 diff = puppet.transform.position - target;
                if (diff.sqrMagnitude <= 70.0f)
                {
                    puppet.forceFall();
                    // Falls off with squared distance: 4.2 units away gives 17.64, so the factor
                    // is 1 - 17.64/70 ≈ 0.75; at the edge it reaches 0.
                    float factor = 1 - diff.sqrMagnitude / 70.0f;
                    puppet.addForceToPuppet(HoriForce * factor, VertForce * factor);
                }
            }
        }
    }
}
