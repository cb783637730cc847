/*
 * Plays a scripted gift-chest scene and pays out coins. init(int) stores the reward and resets the
 * camera, door, character and panels. Update then steps a state machine through a wait, two door
 * kicks with camera shake, a slam that knocks the camera back, a pause and a camera move to the
 * chests, and ends by showing the chest buttons. Its states share one timer and a kick counter.
 * OpenChest credits the reward once per init, and a completed ad credits it again while the label
 * counts up to double.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System.Collections;
using GoogleAnalytics;
using System.Collections.Generic;
using System;
using Helpers;
using UI;

public class CashOpeningScreen : MenuBase
{
    [SerializeField]
    private PanelAnimatorMovement[] selectChestButtons;
    [SerializeField]
    private PanelAnimatorMovement[] resultChestPanels;
    [SerializeField]
    private PanelAnimator doubleCoinButton;
    [SerializeField]
    private Transform lookDoorTransform;
    [SerializeField]
    private Transform lookKnockBackTransform;
    [SerializeField]
    private Transform lookChestsTransform;
    [SerializeField]
    private Skeleton charPreview;
    [SerializeField]
    private Transform charStartRotation;
    [SerializeField]
    private Transform charEndRotation;
    [SerializeField]
    private Transform doorTransform;
    [SerializeField]
    private Transform doorCloseTranform;
    [SerializeField]
    private Transform doorOpenTransform;
    [SerializeField]
    private Text coinEarnedText;
    [SerializeField]
    private ParticleSystem[] openDoorParticles;
    [SerializeField]
    private ParticleSystem[] openCoinParticle;
    [SerializeField]
    private Transform openCoinParticleHolder;
    [SerializeField]
    private GameObject halloweenAssets;
    [SerializeField]
    private ParticleSystem[] halloweenParticles;

    /// <summary>
    /// Current step of the scene; Update advances it and init resets it to DoorOpenWait.
    /// </summary>
    private AnimationState state;
    /// <summary>
    /// Coins per payout; init(int) sets it before the reset so the label shows it.
    /// </summary>
    private int freeGiftValue;

    private AdsOptions adsOption = new AdsOptions();

    /// <summary>
    /// Shared by every state. It counts down in the wait and kick states, and counts up in the
    /// knockback and chest-move states, where it is divided by that state's duration.
    /// </summary>
    private float timer = 1.0f;
    /// <summary>
    /// Kicks left before the slam; it is set to 2 when the opening wait ends, which gives two kick
    /// sounds and then the slam.
    /// </summary>
    private int count = 10;
    /// <summary>
    /// Seconds for the camera to move from the knockback pose to the chests.
    /// </summary>
    private float moveToChestTimer = 1.0f;
    /// <summary>
    /// Seconds for the camera to move from the door pose to the knockback pose.
    /// </summary>
    private float knockedBackTimer = 0.3f;

    /// <summary>
    /// Allows one chest per init; OpenChest clears it.
    /// </summary>
    private bool canOpenChest = true;

    /// <summary>
    /// Start runs once, so the Halloween particles are appended to the coin particle array only
    /// once; OpenChest then plays them with the regular ones and needs no season check.
    /// </summary>
    private void Start()
    {
        adsOption.source = AdsSource.ChestMultiplier;
        adsOption.onAdsCompletedSuccess = this.OnAdsShown;

        halloweenAssets.gameObject.SetActive(false);
        if (Main.instance.IsSeason(Data.Season.Halloween))
        {
            halloweenAssets.gameObject.SetActive(true);
            List<ParticleSystem> particleListTemp = new List<ParticleSystem>();
            particleListTemp.AddRange(openCoinParticle);
            particleListTemp.AddRange(halloweenParticles);
            openCoinParticle = particleListTemp.ToArray();
        }
    }

    public void init(int numCoins)
    {
        freeGiftValue = numCoins;
        init();
    }

    /// <summary>
    /// Shadows on the character stay off until the door slam turns them back on. Setting timer to 1
    /// gives a one-second pause before the first kick.
    /// </summary>
    public override void init()
    {
        base.init();

        for (int i = 0; i < selectChestButtons.Length; i++)
            selectChestButtons[i].gameObject.SetActive(false);
        for (int i = 0; i < resultChestPanels.Length; i++)
            resultChestPanels[i].gameObject.SetActive(false);

        // The camera starts at the door pose in perspective; the kick states shake it around this
        // point and the knockback state lerps away from it.
        GameCamera.instance.transform.position = lookDoorTransform.position;
        GameCamera.instance.transform.rotation = lookDoorTransform.rotation;
        GameCamera.instance.cam.fieldOfView = 38;
        GameCamera.instance.cam.orthographic = false;

        Data.GameData.muteSampleBundle = 5;
        charPreview.updateLooks(Main.activeSkin);
        GameCamera.instance.SetupCameraEffect(Main.activeSkin.CameraEffect);
        GameCamera.instance.UpdateSky(lookChestsTransform.position);
        charPreview.animator.SetInteger("Animation_int", (int)Player.IdleType.KickPose);
        SetShadow(charPreview.transform, ShadowCastingMode.Off);

        doorTransform.rotation = doorCloseTranform.rotation;
        charPreview.transform.rotation = charStartRotation.rotation;
        canOpenChest = true;
        state = AnimationState.DoorOpenWait;
        timer = 1.0f;
        openCoinParticleHolder.gameObject.SetActive(false);

        coinEarnedText.text = string.Format(" {0}", freeGiftValue);

        EffectRepositionLocal effectRepositionLocal = charPreview.GetComponentInChildren<EffectRepositionLocal>();
        if (effectRepositionLocal != null)
        {
            effectRepositionLocal.triggerOnScared();
        }
    }

    /// <summary>
    /// Takes the chosen chest's animator. It credits the reward, counts the gift, restarts the
    /// next-gift countdown from now and saves, all before any visuals, so the payout is stored even
    /// if the scene ends early. The coin burst is then moved to the chest, and the choice buttons
    /// give way to the result panels.
    /// </summary>
    public void OpenChest(Animator anim)
    {
        if (canOpenChest == false)
        {
            return;
        }

        AudioManager.instance.playSfx2D(AudioManager.instance.cashRegister, transform);
        Main.instance.addMoney(freeGiftValue);
        Data.GameData.numGift++;
        Data.GameData.nextGiftDuration = Data.GameData.getNextGiftPlayTime();
        Data.GameData.timeStartToNextGift = DateTime.UtcNow;
        Data.GameData.saveData();

        openCoinParticleHolder.gameObject.SetActive(true);
        anim.SetBool("Open",true);
        openCoinParticleHolder.transform.position = anim.transform.position;
        for (int i = 0; i < openCoinParticle.Length; i++)
        {
            openCoinParticle[i].Play();
        }
        UIManager.HidePanels(selectChestButtons);
        UIManager.ShowPanels(resultChestPanels);

        canOpenChest = false;
    }

    public void Back()
    {
        UIManager.HidePanels(resultChestPanels);
    }

    public void DoubleChestCoins()
    {
        AdsManager.Instance.showAds(adsOption);
    }

    /// <summary>
    /// Ad completion callback set in Start. It credits freeGiftValue a second time, so the total
    /// granted is double, and animates the label toward twice the value.
    /// </summary>
    private void OnAdsShown()
    {
        AudioManager.instance.playSfx2D(AudioManager.instance.cashRegister, transform);
        Main.instance.addMoney(freeGiftValue);

        StartCoroutine(giftCounting());

        Data.GameData.saveData();
        doubleCoinButton.hide();
    }

    /// <summary>
    /// Counts the label from the reward up to twice the reward over min(reward × 0.1, 1) seconds: 5
    /// coins take 0.5 s, and 10 or more take 1 s. Mathf.Lerp clamps, so the last frame shows
    /// exactly double. A reward of 0 gives a zero duration, so the loop never runs.
    /// </summary>
    private IEnumerator giftCounting()
    {
        float timer = 0;
        float timerMax = Mathf.Min(freeGiftValue * .1f, 1);
        float current = freeGiftValue;
        float target = freeGiftValue * 2;
        while (timer < timerMax)
        {
            timer += Time.deltaTime;
            coinEarnedText.text = string.Format(" {0}", (int)Mathf.Lerp(current , target , timer / timerMax));
            yield return null;
        }
    }

    public void SetupPreviousScreen()
    {
        // Stops the counting coroutine so it cannot keep writing to the label after leaving.
        StopAllCoroutines();
        Main.instance.initGame();
    }

    void Update()
    {
        // States with no case, such as WaitForInput, do nothing here.
        switch (state)
        {
            case AnimationState.DoorOpenWait:
                if (timer <= 0.0f)
                {
                    timer = 0;
                    count = 2;
                    state = AnimationState.DoorKickShake;
                }
                else
                {
                    timer -= Time.deltaTime;
                }
                break;

            // Trace from the wait: shake 0 s, attempt 0.2 s, kick (count 1), shake 0.1 s, attempt
            // 0.1 s, kick (count 0), shake 0.1 s, attempt starting at 0, then the slam. Because
            // the test is strict (< 0), a zero timer still waits one frame.
            case AnimationState.DoorKickAttempt:
                if (timer < 0.0f)
                {
                    if (count == 0)
                    {
                        for (int i = 0; i < openDoorParticles.Length; i++)
                            openDoorParticles[i].Emit(30);

                        SetShadow(charPreview.transform, ShadowCastingMode.On);
                        AudioManager.instance.playSfx2D(AudioManager.instance.doorSlam, transform);
                        state = AnimationState.CameraKnockedBack;
                        timer = 0;
                    }
                    else
                    {
                        AudioManager.instance.playSfx2D(AudioManager.instance.doorKick, transform);
                        state = AnimationState.DoorKickShake;
                        timer = 0.1f;
                        count--;
                    }
                }
                else
                {
                    timer -= Time.deltaTime;
                }
                break;

            case AnimationState.DoorKickShake:
                if (timer <= 0.0f)
                {
                    // Each attempt waits for 0.1 s per kick left: 0.2 s with two left, 0.1 s with
                    // one, and none with zero.
                    timer = count * 0.1f;
                    GameCamera.instance.transform.position = lookDoorTransform.position;

                    state = AnimationState.DoorKickAttempt;
                }
                else
                {
                    // Jitters the camera up to 0.1 units around the door pose while the shake
                    // lasts.
                    GameCamera.instance.transform.position = lookDoorTransform.position + UnityEngine.Random.onUnitSphere * 0.1f;
                    timer -= Time.deltaTime;
                }
                break;

            case AnimationState.CameraKnockedBack:
                // Clamp01 returns exactly 1 once timer reaches knockedBackTimer, so the equality
                // test is reliable.
                float progress = Mathf.Clamp01(timer / knockedBackTimer);
                if (progress == 1)
                {
                    state = AnimationState.MoveToChestWait;
                    timer = 1;
                    charPreview.animator.SetInteger("Animation_int", 0);
                    charPreview.transform.rotation = charEndRotation.rotation;
                }
                else
                {
                    timer += Time.deltaTime;
                    // Moves the door 30% of its remaining angle each frame, so it nears the open
                    // pose without a fixed duration.
                    doorTransform.rotation = Quaternion.Lerp(doorTransform.rotation, doorOpenTransform.rotation, 0.3f);
                }
                // These lines also run on the final frame, so the camera lands exactly on the
                // knockback pose.
                GameCamera.instance.transform.position = Vector3.Lerp(lookDoorTransform.position, lookKnockBackTransform.position, progress);
                GameCamera.instance.transform.rotation = Quaternion.Lerp(lookDoorTransform.rotation, lookKnockBackTransform.rotation, progress);
                break;

            case AnimationState.MoveToChestWait:
                if (timer <= 0.0f)
                {
                    state = AnimationState.MoveToChest;
                    timer = 0;
                }
                else
                {
                    timer -= Time.deltaTime;
                }
                break;

            case AnimationState.MoveToChest:
                // Same pattern as the knockback: progress reaches exactly 1 after moveToChestTimer
                // seconds, and the camera then rests on the chest pose.
                float movementProgress = Mathf.Clamp01(timer / moveToChestTimer);

                if (movementProgress == 1)
                {
                    UIManager.ShowPanels(selectChestButtons);
                    state = AnimationState.WaitForInput;
                }
                else
                {
                    timer += Time.deltaTime;
                }
                GameCamera.instance.transform.position = Vector3.Lerp(lookKnockBackTransform.position, lookChestsTransform.position, movementProgress);
                GameCamera.instance.transform.rotation = Quaternion.Lerp(lookKnockBackTransform.rotation, lookChestsTransform.rotation, movementProgress);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Applies the mode to every active Renderer on target and its children.
    /// </summary>
    void SetShadow(Transform target, ShadowCastingMode shadowMode)
    {
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.shadowCastingMode = shadowMode;
        }
    }
}
