/*
 * Runs the player character: Start takes over the audio listener and camera, and updateStats
 * copies a HumanBaseData's tuning into fields, the animator and the puppet's collision settings.
 * Each frame Update ramps forward speed to topSpeed, steers toward GameInput.targetRotation and
 * turns a double tap into the jump variant chosen by skill. loseBalance and regainBalance switch
 * between running and a fall state that drags the controller after the physical puppet. The
 * baseline collision values from updateStats are what landing, standing up and powerup expiry
 * restore, so updateStats must run before those paths.
 */
using System.Collections;
using System.Collections.Generic;
using Data;
using Game;
using Helpers;
using Map;
using RootMotion.Dynamics;
using UI;
using UnityEngine;

public class HumanBase : PuppetBase
{
    /// <summary>
    /// Set in Start to the most recently started instance; PetFollow reads it to find the player.
    /// </summary>
    public static HumanBase activeHuman;

    /// <summary>
    /// Checked once per Update; when true the follow chain is relinked and the flag is cleared, so
    /// code that changes survivorsFollow raises this instead of relinking itself.
    /// </summary>
    public bool updateSurvivorQueue = false;
    /// <summary>
    /// Ordered chain: index 0 follows this character and each later entry follows the one before
    /// it.
    /// </summary>
    public List<CharacterTrapped> survivorsFollow = new List<CharacterTrapped>();

    /// <summary>
    /// Full forward speed; Update multiplies it by currentSpeed (0 to 1) and adds dash and slide.
    /// </summary>
    public float topSpeed;
    /// <summary>
    /// Three times data.turnSpeed, so the default 180 gives 540 degrees per second.
    /// </summary>
    float turnTopSpeed;
    float turnSpeedTarget = 3f;

    public Transform cameraLockController;
    /// <summary>
    /// Reference point on the physical puppet: in fall state the controller is pulled toward it,
    /// and its dropping below y -5 kills the character.
    /// </summary>
    [SerializeField] public Transform cameraLockPuppet;
    public CharacterMain mainChar;

    //-------------movement input-----------//	
    float currentSpeed = 0, dash = 0, slide = 0;
    /// <summary>
    /// Seconds of boost left; when dashDuration runs out dash drops to 0 at once, while slide then
    /// decays by 5% per frame.
    /// </summary>
    float dashDuration = 0, slideDuration = 0;
    float turnSpeed;

    /// <summary>
    /// Vertical speed in the motion vector; after a jump Update moves it toward -10 at 25 per
    /// second, so a jump of 11 reaches zero after 0.44 s.
    /// </summary>
    float jumpPower;
    /// <summary>
    /// Seconds since the controller last touched ground; under 0.3 s still counts as grounded for
    /// the animator.
    /// </summary>
    float airTime = 0;
    /// <summary>
    /// Seconds of continuous ground contact; a new jump can only start once this reaches 0.6.
    /// </summary>
    float groundTimer = 0;
    bool isGround;
    public bool isScared;

    private Animator anim;
    private CharacterController controller;

    [SerializeField] private Skills skill;

    /// <summary>
    /// Set only by dead(); once true Update returns at its first line and setScared plays no sound.
    /// </summary>
    public bool wasted = false;
    /// <summary>
    /// True from loseBalance until regainBalance; while set, Update follows the puppet instead of
    /// running.
    /// </summary>
    bool fallState;
    float turnDuration;
    int prevTurnDirection = 0;

    float knockoutDistance;
    float collisionThreshold;
    Weight collisionResistance;

    public bool isChased;
    /// <summary>
    /// Animator integer codes taken from the data enums and applied by loseBalance.
    /// </summary>
    int runModeAfterFall;
    int jumpModeAfterFall;
    int runModeWhenScared;
    int jumpModeWhenScared;

    public bool IsAttacking;

    /// <summary>
    /// Applied during jump attack, dive roll and the shield powerup, and replaced by
    /// collisionResistance on landing, on regaining balance or at powerup expiry.
    /// </summary>
    Weight collisionResistanceStrong = new Weight(5500);

    public enum Skills
    {
        Jump,
        JumpAttack,
        DoubleJump,
        DiveRoll,
    }

    /// <summary>
    /// Armed only by a ground jump with the DoubleJump skill and consumed by the first double tap
    /// in the air.
    /// </summary>
    bool canDoubleJump = false;

    [SerializeField] private AudioListener m_audioListener;

    SoundPack m_soundPack;

    /// <summary>
    /// Defaults until updateStats overwrites both from the data.
    /// </summary>
    bool scaredIfChased = true;
    bool scaredIfFallWhileChased = true;

    /// <summary>
    /// Hands audio listening from the game camera to this character, registers it as activeHuman
    /// and points the follow camera at cameraLockController before the base init.
    /// </summary>
    void Start()
    {
        GameCamera.instance.audioListener.enabled = false;
        m_audioListener.enabled = true;

        anim = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();

        activeHuman = this;

        GameCamera.instance.SetupCameraMode(CameraMode.FollowChar, cameraLockController);

        startRotation = transform.rotation;

        init();
    }

    /// <summary>
    /// Saved in Start so StartRunning can snap back to the spawn facing after idle animations have
    /// turned the character with root motion.
    /// </summary>
    Quaternion startRotation;
    public void StartRunning()
    {
        anim.applyRootMotion = false;
        transform.rotation = startRotation;
        anim.SetInteger("Animation_int", 0);
    }

    /// <summary>
    /// Fetches the Animator itself because this can be called before Start; the collision values
    /// stored here are the baseline later restored.
    /// </summary>
    public void updateStats(HumanBaseData data)
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        GameCamera.instance.SetupCameraEffect(data.CameraEffect);

        topSpeed = data.runSpeed;
        turnTopSpeed = data.turnSpeed * 3;
        turnSpeed = turnTopSpeed;
        skill = data.Skill;
        anim.applyRootMotion = data.idleUseRootMotion;
        anim.SetInteger("Animation_int", (int)data.charSelectedAnim);
        anim.SetInteger("jumpType", (int)data.jumpType);
        anim.SetInteger("runType", (int)data.runType);
        runModeAfterFall = (int)data.runAfterFall;
        jumpModeAfterFall = (int)data.jumpAfterFall;

        runModeWhenScared = (int)data.runWhenScared;
        jumpModeWhenScared = (int)data.jumpWhenScared;

        knockoutDistance = data.knockOutDistance;

        collisionResistance = new Weight(data.collisionResistance);
        collisionThreshold = data.collisionThreshold;
        scaredIfChased = data.scaredIfChased;
        scaredIfFallWhileChased = data.scaredIfFallWhileChased;
        m_soundPack = data.soundPack;

        puppetBehaviour.collisionResistance = collisionResistance;
        puppetBehaviour.collisionThreshold = collisionThreshold;
        puppetBehaviour.knockOutDistance = knockoutDistance;
    }

    /// <summary>
    /// Disposes the skin's skeleton and destroys its object before the base teardown.
    /// </summary>
    public override void Destroy()
    {
        mainChar.skeleton.Dispose();
        Destroy(mainChar.gameObject);
        base.Destroy();
    }

    /// <summary>
    /// Ignored outside a run. A fall while chased can first trigger the scare; a scared character
    /// gets the scared run and jump animations and its skill is lowered to plain Jump, otherwise
    /// the after-fall animations are used.
    /// </summary>
    public override void loseBalance()
    {
        if (!GameManager.instance.ingame)
        {
            return;
        }

        if (isChased && scaredIfFallWhileChased)
        {
            setScared();
        }
        if (isScared)
        {
            anim.SetInteger("jumpType", jumpModeWhenScared);
            anim.SetInteger("runType", runModeWhenScared);
            skill = Skills.Jump;
        }
        else
        {
            anim.SetInteger("jumpType", jumpModeAfterFall);
            anim.SetInteger("runType", runModeAfterFall);
        }

        // If already down, only the attack flag is cleared; otherwise the hurt line, the
        // skeleton's fall effect and a random fall sound play.
        if (fallDown)
        {
            if (IsAttacking)
            {
                IsAttacking = false;
            }
        }
        else
        {
            if (!wasted && m_soundPack.HurtAudios.Length > 0)
            {
                Audible(m_soundPack.HurtAudios[Random.Range(0, m_soundPack.HurtAudios.Length)]);
            }
            mainChar.skeleton.OnFall();

            GameManager.instance.playSfx2D(AudioManager.instance.falls[Random.Range(0, AudioManager.instance.falls.Length)]);
        }

        dashDuration = dash = 0;
        slide = slideDuration = 0;
        jumpPower = 0;
        airTime = 0;

        // Puts knockout out of reach while down; regainBalance restores the data value.
        puppetBehaviour.knockOutDistance = 999;

        anim.SetFloat("Speed_f", 0);
        anim.SetBool("Grounded", true);
        anim.SetBool("isFallAlready", true);
        // Drops any buffered tap so it cannot fire a jump once running resumes.
        GameInput.doubleTap = false;
        fallState = true;
        // Turning toward input during the fall stays off until beganStandUp sets this.
        inputWhileFall = false;
        base.loseBalance();
    }

    /// <summary>
    /// Plays a random clip from the array; an empty array plays nothing.
    /// </summary>
    public void Audible(AudioClip[] clips)
    {
        if (clips.Length > 0)
        {
            Audible(clips[Random.Range(0, clips.Length)]);
        }
    }

    /// <summary>
    /// Seconds until another line may play; Update counts it down and Audible sets it to the clip
    /// length, so lines played through Audible don't overlap.
    /// </summary>
    float speakDelay = 0;
    public void Audible(AudioClip clip)
    {
        if (clip != null && speakDelay <= 0)
        {
            GameManager.instance.playSfx2D(clip);
            speakDelay = clip.length;
        }
    }

    public int SurvivorCount()
    {
        return survivorsFollow.Count;
    }

    /// <summary>
    /// Ends the run: removes the powerup particle, plays the death line, sets wasted, clears
    /// fallBehaviour.canEnd, switches to ragdoll and tells GameManager.
    /// </summary>
    void dead()
    {
        if (powerupParticle != null)
        {
            Destroy(powerupParticle);
        }

        Audible(m_soundPack.Death);
        wasted = true;
        fallBehaviour.canEnd = false;

        triggerRagdoll();
        GameManager.instance.playerDeadDispatch();
    }

    /// <summary>
    /// Footstep effects only when the controller is on the ground.
    /// </summary>
    public override void FootStep()
    {
        if (controller.isGrounded)
        {
            GameManager.instance.footStep(transform.position, transform.rotation);
        }

        base.FootStep();
    }

    public void onCaptureCamera()
    {
        mainChar.skeleton.OnCaptureCamera();
    }

    /// <summary>
    /// Only during a run: a hit on body part Favor at squared relative speed above 50 (about 7.07
    /// units per second) plays a hurt line, touching a Mine counts toward the 10-mine achievement,
    /// and Enemy contact is handled below.
    /// </summary>
    public override void collisionRegister(Collision col, BodyPartID bodyPart)
    {
        if (GameManager.instance.ingame)
        {
            if (bodyPart == BodyPartID.Favor && m_soundPack.HurtAudios.Length > 0)
            {
                if (col.relativeVelocity.sqrMagnitude > 50)
                {
                    Audible(m_soundPack.HurtAudios);
                }
            }
            if (col.collider.GetComponent<Mine>() != null)
            {
                GameData.mineStepped++;
                GameTaskManager.Instance.CustomEventTrigger(TaskEvent.PlayerHitMine);
                if (GameData.mineStepped >= 10)
                {
                    GameServicesManager.GetAchievement(AchievementID.bemine);
                }
            }

            switch (col.collider.tag)
            {
                case "Enemy":
                    if (GameManager.GodMode)
                    {
                        break;
                    }
                    // Each enemy touch cuts speed by 10% but not below 0.5, e.g. 1 to 0.9 to 0.81.
                    currentSpeed = Mathf.Max(0.5f, currentSpeed * 0.9f);
                    // Death needs the character already down, not attacking, and a squared
                    // relative speed above 15 (about 3.87 units per second); GodMode skips this
                    // whole case.
                    if (!wasted && !IsAttacking && fallDown)
                    {
                        if (col.relativeVelocity.sqrMagnitude > 15)
                        {
                            dead();
                        }
                    }
                    break;
            }
        }

        base.collisionRegister(col, bodyPart);
    }

    /// <summary>
    /// Panic music starts only on the first call; the sound pack's own track comes first, then the
    /// active season's panicBgm, then the default panic music. Nothing in this class clears
    /// isChased.
    /// </summary>
    public void setChase()
    {
        if (!isChased)
        {
            if (m_soundPack.CustomPanicBgm == null)
            {
                if (Main.instance.activeSeason != null && Main.instance.activeSeason.panicBgm != null && Main.instance.activeSeason.panicBgm.Get() != null)
                {
                    Debug.Log("play custom");
                    AudioManager.instance.playBgm(Main.instance.activeSeason.panicBgm.Get());
                }
                else
                {
                    AudioManager.instance.playBgm(AudioManager.instance.gameMusicPanic);
                }
            }
            else
            {
                AudioManager.instance.playBgm(m_soundPack.CustomPanicBgm);
            }
        }

        isChased = true;
        if (scaredIfChased)
        {
            setScared();
        }
    }

    /// <summary>
    /// Acts only the first time: the scared sound (unless wasted), the animator flag and the
    /// skeleton's scared effect after a random 0.25 to 0.65 s.
    /// </summary>
    public void setScared()
    {
        if (!isScared)
        {
            if (!wasted)
            {
                GameManager.instance.playSfx2D(m_soundPack.ScaredAudio);
            }
            StartCoroutine(triggerScaredEffect(0.25f + Random.value * 0.4f));
            anim.SetBool("IsScared", true);
            isScared = true;
        }
    }

    IEnumerator triggerScaredEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Checked after the wait because the character may have been destroyed in the meantime.
        if (mainChar != null)
        {
            mainChar.skeleton.OnScared();
        }
    }

    /// <summary>
    /// Removes null or no-longer-following entries in place (the i-- revisits the element shifted
    /// into the gap) and links each remaining survivor to the one ahead, so removals close the
    /// chain.
    /// </summary>
    void UpdateSurvivorQueue()
    {
        for (int i = 0; i < survivorsFollow.Count; i++)
        {
            CharacterTrapped charT = survivorsFollow[i];
            if (charT == null || !charT.follow)
            {
                survivorsFollow.RemoveAt(i);
                i--;
                continue;
            }
            if (i == 0)
            {
                charT.followTarget = transform;
            }
            else
            {
                charT.followTarget = survivorsFollow[i - 1].transform;
            }
        }
    }

    /// <summary>
    /// Restores the collision settings that loseBalance overrode and drops any buffered tap.
    /// </summary>
    public override void regainBalance()
    {
        base.regainBalance();

        puppetBehaviour.knockOutDistance = knockoutDistance;
        puppetBehaviour.collisionResistance = collisionResistance;
        puppetBehaviour.collisionThreshold = collisionThreshold;
        fallState = false;
        GameInput.doubleTap = false;
    }

    /// <summary>
    /// From here Update lets the fallen character turn toward the input direction.
    /// </summary>
    public override void beganStandUp()
    {
        inputWhileFall = true;
        base.beganStandUp();
    }

    public void Celebrate()
    {
        // The celebration line plays only while standing.
        if (!fallDown)
        {
            Audible(m_soundPack.CelebrateAudios);
        }
    }

    #region POWERUPS
    /// <summary>
    /// When false, Update skips steering and zeroes GameInput.direction.
    /// </summary>
    public bool enableRotation = true;
    public PowerupsType GetCurrentPowerupsType()
    {
        if (currentPowerup == null)
        {
            return PowerupsType.None;
        }
        return currentPowerup.Type;
    }

    public PowerupData currentPowerup;
    float powerupDuration;
    GameObject powerupParticle;

    /// <summary>
    /// Sets the duration and immediate effect for each type; Magnet only gets a timer, and types
    /// not listed leave powerupDuration as it was. Both effects are parented without keeping world
    /// position, but only the powerup's own particle is tracked for removal.
    /// </summary>
    public void UsePowerups(PowerupData powerup)
    {
        this.currentPowerup = powerup;
        switch (currentPowerup.Type)
        {
            case PowerupsType.Dash:
                powerupDuration = 5;
                anim.SetFloat("RunAnimSpeed", 2);
                break;
            case PowerupsType.Shield:
                powerupDuration = 10;
                GameManager.GodMode = true;
                break;
            case PowerupsType.Magnet:
                powerupDuration = 15;
                break;
            case PowerupsType.Slowmo:
                Main.instance.SetTimeScale(0.5f);
                powerupDuration = 4;
                break;
        }

        GameObject effect = Instantiate(GameManager.instance.sourcePowerupEffect);
        effect.transform.SetParent(transform, false);

        powerupParticle = Instantiate(currentPowerup.effectPrefab);
        powerupParticle.transform.SetParent(transform, false);

    }
    #endregion

    bool inputWhileFall;
    /// <summary>
    /// Order matters: a dead character does nothing, the fall state returns early, then movement,
    /// the powerup timer, and finally the Grounded flag and the kill height.
    /// </summary>
    private void Update()
    {
        if (wasted)
        {
            return;
        }
        speakDelay -= Time.deltaTime;

        if (updateSurvivorQueue)
        {
            UpdateSurvivorQueue();
            updateSurvivorQueue = false;
        }

        if (fallState)
        {
            // SimpleMove ignores y and adds gravity itself, so only the horizontal gap to the
            // puppet's lock point pulls the controller along while down.
            controller.SimpleMove(cameraLockPuppet.position - cameraLockController.position + Physics.gravity);
            airTime = 0;
            currentSpeed = 0;
            isGround = true;

            if (inputWhileFall)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, GameInput.targetRotation, 180f * Time.deltaTime);
            }
            return;
        }

        // After walking off a ledge the animator still reports grounded for 0.3 s.
        isGround = airTime < 0.3f;

        //------------GAME MODE-------------//
        if (GameManager.instance.ingame)
        {
            // Speed reaches full one second after starting from 0; after an enemy hit leaves 0.9
            // it takes 0.1 s to recover.
            currentSpeed = Mathf.MoveTowards(currentSpeed, 1, Time.deltaTime);
            anim.SetFloat("Speed_f", currentSpeed);

            if (enableRotation)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, GameInput.targetRotation, turnSpeed * Time.deltaTime);
            }
            else
            {
                GameInput.direction = Vector2.zero;
            }

            // Built from this frame's values before the timers below change, so a dash still
            // applies on the frame its time runs out.
            Vector3 motion = Vector3.up * jumpPower + transform.forward * (currentSpeed * topSpeed + dash + slide);

            if (dashDuration <= 0)
            {
                dash = 0;
            }
            else
            {
                dashDuration -= Time.deltaTime;
            }

            jumpPower = Mathf.MoveTowards(jumpPower, -10, 25 * Time.deltaTime);

            if (slideDuration <= 0)
            {
                slide *= 0.95f;
            }
            else
            {
                slideDuration -= Time.deltaTime;
            }

            if (controller.isGrounded)
            {
                airTime = 0;

                groundTimer += Time.deltaTime;
                // Landing effects, powerup boosts and a new jump wait for 0.6 s of ground contact.
                if (groundTimer >= 0.6f)
                {
                    // Ends a jump attack or dive roll on landing by restoring the baseline
                    // collision values.
                    if (IsAttacking)
                    {
                        puppetBehaviour.knockOutDistance = knockoutDistance;
                        puppetBehaviour.collisionResistance = collisionResistance;
                        puppetBehaviour.collisionThreshold = collisionThreshold;
                        IsAttacking = false;
                    }

                    // Dash adds a 0.1 s burst equal to topSpeed on every grounded frame, doubling
                    // ground speed; Shield runs after the attack reset above, so its strong
                    // settings win.
                    if (powerupDuration > 0)
                    {
                        switch (GetCurrentPowerupsType())
                        {
                            case PowerupsType.Dash:
                                dash = topSpeed;
                                dashDuration = 0.1f;
                                break;
                            case PowerupsType.Shield:
                                puppetBehaviour.knockOutDistance = 999;
                                puppetBehaviour.collisionResistance = collisionResistanceStrong;
                                break;
                        }
                    }

                    if (GameInput.doubleTap)
                    {
                        anim.SetTrigger("JumpTrig");

                        Audible(m_soundPack.JumpAudios);
			GameManager.instance.playSfx2D(AudioManager.instance.jump);
                        GameInput.doubleTap = false;

                        groundTimer = 0;

                        // Each skill sets its own lift and forward boost; e.g. Jump gives
                        // jumpPower 11 and slide 2.5 held for 0.6 s, then decaying.
                        switch (skill)
                        {
                            case Skills.DoubleJump:
                                jumpPower = 11;
                                slide = 1;
                                canDoubleJump = true;
                                slide = 2.5f;
                                slideDuration = 0.6f;
                                break;

                            case Skills.Jump:
                                jumpPower = 11;
                                slide = 2.5f;
                                slideDuration = 0.6f;
                                break;

                            // Lower lift but the largest slide, plus strong collision settings
                            // kept until 0.6 s after landing.
                            case Skills.JumpAttack:
                                jumpPower = 9.5f;
                                puppetBehaviour.knockOutDistance = 999;
                                puppetBehaviour.collisionResistance = collisionResistanceStrong;
                                slide = 4;
                                slideDuration = 0.6f;
                                IsAttacking = true;
                                break;

                            // Short hop with a 20 unit per second dash for 0.35 s.
                            case Skills.DiveRoll:
                                puppetBehaviour.knockOutDistance = 999;
                                puppetBehaviour.collisionResistance = collisionResistanceStrong;
                                jumpPower = 3;
                                dash = 20;
                                dashDuration = 0.35f;
                                IsAttacking = true;
                                break;
                        }
                    }
                }
                else if (groundTimer < 0.35f)
                {
                    GameInput.doubleTap = false;
                }
            }
            else // airborn
            {

                // Only the DoubleJump skill arms canDoubleJump; resetting airTime makes isGround
                // true for the next 0.3 s.
                if (canDoubleJump)
                {
                    if (GameInput.doubleTap)
                    {
                        anim.SetTrigger("JumpTrig");

                        Audible(m_soundPack.JumpAudios);
			GameManager.instance.playSfx2D(AudioManager.instance.jump);
                        GameInput.doubleTap = false;
                        canDoubleJump = false;

                        switch (skill)
                        {
                            case Skills.DoubleJump:
                                jumpPower = 10;
                                airTime = 0;
                                break;
                        }
                    }
                }

                groundTimer = 0;
                airTime += Time.deltaTime;
            }

            // Move takes a displacement, so the per-second motion is scaled by deltaTime.
            controller.Move(motion * Time.deltaTime);
        } //---------------interface mode---------------//
        else
        {
            GameInput.doubleTap = false;
            // Outside a run the gravity vector is applied unscaled as a per-frame displacement.
            controller.Move(Physics.gravity);
        }

        // Runs in every mode on scaled time, so Slowmo's 4 s at scale 0.5 lasts 8 real seconds.
        // Expiry resets collision values, GodMode, time scale and run speed whatever the type, and
        // tells the control screen.
        if (powerupDuration > 0)
        {
            powerupDuration -= Time.deltaTime;

            if (powerupDuration <= 0)
            {
                currentPowerup = null;
                Main.instance.controlScreen.PowerupCompleted();

                if (powerupParticle != null)
                {
                    Destroy(powerupParticle);
                }
                puppetBehaviour.knockOutDistance = knockoutDistance;
                puppetBehaviour.collisionResistance = collisionResistance;
                puppetBehaviour.collisionThreshold = collisionThreshold;
                GameManager.GodMode = false;
                Main.instance.SetTimeScale(1);
                anim.SetFloat("RunAnimSpeed", 1);
            }
        }

        anim.SetBool("Grounded", isGround);
        // dead() sets wasted, so this fires only once.
        if (cameraLockPuppet.position.y < -5)
        {
            dead();
        }
    }
}
