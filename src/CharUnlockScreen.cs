/*
 * Plays the reveal of a newly granted character. unlock records the character, updates its look
 * and name, runs init to stage the scene, and saves. Update then steps a timed state machine: the
 * camera pans, a light flickers on, the body drops from height, dust appears, and the camera
 * closes in with a fading shake. After that, back input accepts the gift and returns to character
 * selection.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleAnalytics;
using System;
using Helpers;
using UI;

public class CharUnlockScreen : MenuBase 
{
    /// <summary>
    /// Update plays these in declaration order; End has no case, so the scene then holds still.
    /// </summary>
    enum UnlockAnimState
    {
        CameraPan = 0,
        LightGlow,
        Fall,
        CamGetCloser,
        End,
    }

    private const float cameraPanDuration = 1.5f;
    private const float lightGlowDuration = 1;
    private const float camCloserDuration = 3;

    [SerializeField]
    private Skeleton skeleton;
    [SerializeField]
    private Transform camLocationInit;
    [SerializeField]
    private Transform camLocationEnd;
    [SerializeField]
    private Transform camLocationPreview;

    [SerializeField]
    private Light glowLight;
    [SerializeField]
    private Projector lightProject;
    [SerializeField]
    private AnimationCurve lightFlickerAnim;

    [SerializeField]
    private ParticleSystem dustEffect;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private PlayerLevelSetting levelSettings;
    [SerializeField]
    private GameObject halloweenObjects;

    /// <summary>
    /// Counts up from 0 in each state and is reset at every transition.
    /// </summary>
    private float timer = 0;
    /// <summary>
    /// Perlin noise coordinates and their per-frame steps, randomized in init so each reveal shakes
    /// differently.
    /// </summary>
    private float shakeX;
    private float shakeY;
    private float shakeXVel;
    private float shakeYVel;
    /// <summary>
    /// Shake amplitude. It decays toward zero at one unit per second, so starting from 0.45 the
    /// shake fades out within 0.45 s of the approach starting.
    /// </summary>
    private float shakeDuration;

    UnlockAnimState state = UnlockAnimState.Fall;

    /// <summary>
    /// Lifts the body to y 30 and zeroes the light range and projector field of view, so nothing
    /// shows until the fall and glow states.
    /// </summary>
    public override void init()
    {
        RenderSettings.ambientLight = levelSettings.BaseColor;
        RenderSettings.ambientIntensity = levelSettings.AmbientIntensity;
        GameCamera.instance.cam.orthographic = false;
        GameCamera.instance.cam.fieldOfView = 38;
        GameCamera.instance.SetupCameraMode(CameraMode.Idle, transform);
        GameCamera.instance.UpdateSky(camLocationEnd.position);
        GameCamera.instance.cam.transform.position = camLocationInit.position;
        GameCamera.instance.cam.transform.rotation = camLocationInit.rotation;
        GameCamera.instance.UpdateSky(SkyBoxMode.Night);
        state = UnlockAnimState.CameraPan;

        Vector3 bodyPosition = skeleton.transform.position;
        bodyPosition.y = 30;
        skeleton.transform.position = bodyPosition;
        timer = 0;

        glowLight.range = 0;
        lightProject.fieldOfView = 0;

        Main.instance.charUnlockPreview.SetActive(true);
        
        shakeX = UnityEngine.Random.value;
        shakeY = UnityEngine.Random.value;
        shakeXVel = UnityEngine.Random.value * 0.3f;
        shakeYVel = UnityEngine.Random.value * 0.3f;
        shakeDuration = 0.45f;
        Data.GameData.muteSampleBundle = 10;

        GameCamera.instance.SetupCameraEffect(CameraEffect.None);
        halloweenObjects.SetActive(Main.instance.IsSeason(Data.Season.Halloween));
        base.init();
    }

    /// <summary>
    /// The analytics event is picked before UnlockCharacter runs, so Unlocked still tells whether
    /// the character was already owned.
    /// </summary>
    public void unlock(HumanBaseData data)
    {
        Main.instance.hideAll();
        Main.activeSkin = data;

        if (data.Unlocked)
        {
            GoogleAnalytics.Client.SendEventHit("GameEvent", "CharUnlockRepeat", data.characterID);
        }
        else
        {
            GoogleAnalytics.Client.SendEventHit("GameEvent", "CharUnlock", data.characterID);
        }

        Data.GameData.UnlockCharacter(data);
        skeleton.updateLooks(data);
        nameText.text = Localization.LanguangeManager.getTranslation(string.Format("{0}_name", data.characterID));
        init();

        Data.GameData.saveData();
    }

    public void AcceptGift()
    {
        Main.instance.initCharSelect();
    }

    public void Update()
    {
        switch (state)
        {
            case UnlockAnimState.CameraPan:
                if (timer >= cameraPanDuration)
                {
                    state = UnlockAnimState.LightGlow;
                    skeleton.animator.SetInteger("Animation_int",0);
                    skeleton.animator.CrossFade("Falling",0.01f);
                    timer = 0;
                }
                else
                {
                    timer += Time.deltaTime;
                    float progress = timer / cameraPanDuration;
                    GameCamera.instance.transform.position = Vector3.Lerp(camLocationInit.position, camLocationEnd.position, progress);
                    GameCamera.instance.transform.rotation = Quaternion.Lerp(camLocationInit.rotation, camLocationEnd.rotation, progress);
                }
                break;
            case UnlockAnimState.LightGlow:
                if (timer >= lightGlowDuration)
                {
                    state = UnlockAnimState.Fall;
                    timer = 0;
                }
                else
                {
                    timer += Time.deltaTime;
                    // The curve is sampled across 0 to 1; a curve value of 1 gives a light range
                    // of 22 and a projector field of view of 30.
                    float intensity = lightFlickerAnim.Evaluate(timer / lightGlowDuration);
                    glowLight.range = intensity * 22;
                    lightProject.fieldOfView = intensity * 30;
                }
                break;
            case UnlockAnimState.Fall:
                // The fall lasts one second and uses timer directly as the lerp factor, taking y
                // from 30 to -1.08.
                if (timer >= 1)
                {
                    timer = 0;
                    ParticleSystem dust = Instantiate(dustEffect);
                    dust.transform.SetParent(camLocationPreview);
                    state = UnlockAnimState.CamGetCloser;
                    skeleton.animator.CrossFade("GetUpProne",0.3f);
                }
                else
                {
                    timer += Time.deltaTime;

                    Vector3 bodyPosition = skeleton.transform.position;
                    bodyPosition.y = Mathf.Lerp(30, -1.08f, timer);
                    skeleton.transform.position = bodyPosition;
                }
                break;
            case UnlockAnimState.CamGetCloser:
                if (timer >= camCloserDuration)
                {
                    state = UnlockAnimState.End;
                    skeleton.animator.SetInteger("Animation_int",1);
				    // Back input accepts the gift only once the reveal has ended.
				    Main.BackButtonHandler = AcceptGift;
                    timer = 0;
                }
                else
                {
                    timer += Time.deltaTime;
                    float progress = timer / camCloserDuration;
                    // The same noise value offsets all three axes, scaled by the decaying
                    // amplitude.
                    Vector3 strength = Vector3.one * Mathf.PerlinNoise(shakeX, shakeY) * shakeDuration;
                    GameCamera.instance.transform.position = Vector3.Lerp(camLocationEnd.position, camLocationPreview.position, progress) + strength;
                    shakeX += shakeXVel;
                    shakeY += shakeYVel;
                    shakeDuration = Mathf.MoveTowards(shakeDuration, 0, Time.deltaTime);
                    GameCamera.instance.transform.rotation = Quaternion.Lerp(camLocationEnd.rotation, camLocationPreview.rotation, progress);
                }
                break;
        }
    }
}
