/*
 * Home-base menu that moves the camera and character between set locations. init sets a
 * perspective camera, lighting from levelSettings, base music and the current skin, then opens the
 * entrance. Each Visit method passes its SceneSetup to SetupScene, which hides every base object,
 * shows that scene's objects and colored panels, places the character and starts a camera descent
 * that Update interpolates.
 */
using Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    class BaseManagementScreen : MenuBase
    {
        [SerializeField] PlayerLevelSetting levelSettings;

        public Skeleton characterSkeleton;
        [SerializeField] GameObject[] baseObjects;

        [SerializeField] SceneSetup EntranceSceneData;
        [SerializeField] SceneSetup FarmSceneData;
        [SerializeField] SceneSetup GymSceneData;
        [SerializeField] SceneSetup DinerSceneData;

        [SerializeField] SceneSetup settlementSceneData;



        [SerializeField] Gradient buttonsGradient;

        [SerializeField] GameObject mainButtonsLayout;

        [SerializeField] Game.SquatChallenge squatChallenge;

        /// <summary>
        /// A transition runs while camMoveTimer is below camMoveTimerMax; SetupScene restarts it at
        /// 0.
        /// </summary>
        float camMoveTimer = 0;
        float camMoveTimerMax = 2;

        Vector3 camStartPosition;
        Vector3 camEndPosition;

        public override void init()
        {
            base.init();

            GameCamera.instance.cam.orthographic = false;
            GameCamera.instance.cam.fieldOfView = 60;

            GameCamera.instance.SetupCameraEffect(Main.activeSkin.CameraEffect);

            RenderSettings.ambientLight = levelSettings.BaseColor;
            RenderSettings.ambientIntensity = levelSettings.AmbientIntensity;

            GameCamera.instance.SetupCameraMode(CameraMode.Idle, transform);
            GameCamera.instance.UpdateSky(SkyBoxMode.Day);

            AudioManager.instance.playBgm(AudioManager.instance.baseMusic);

            characterSkeleton.updateLooks(Main.activeSkin, false);

            VisitEntrance();
        }

        public void VisitEntrance()
        {
            SetupScene(EntranceSceneData);
        }

        public void VisitSettlement()
        {
            SetupScene(settlementSceneData);
        }


        public void VisitFarm()
        {
            SetupScene(FarmSceneData);
        }

        public void VisitGym()
        {
            SetupScene(GymSceneData);
        }

        public void VisitDiner()
        {
            SetupScene(DinerSceneData);
        }

        public void StartSquatChallenge()
        {
            // Setting the timer to its maximum stops any camera slide where it is.
            camMoveTimer = camMoveTimerMax;
            mainButtonsLayout.SetActive(false);
            squatChallenge.init();
        }

        private void Update()
        {
            if (camMoveTimer < camMoveTimerMax)
            {
                camMoveTimer += Time.deltaTime;

                float p = camMoveTimer / camMoveTimerMax;

                // Linear descent: with OffsetStart 5 and a 1 s duration the camera has dropped 2.5
                // units at 0.5 s; Lerp clamps p, so the last frame's overshoot lands exactly on
                // the end.
                GameCamera.instance.transform.position = Vector3.Lerp(camStartPosition, camEndPosition, p);
            }
        }

        void SetupScene(SceneSetup scene)
        {
            // Runs on a scene's first visit only, caching each panel animator's parent object and
            // Image at the same index as PanelAnims.
            if (scene.init)
            {
                scene.PanelObjects = new GameObject[scene.PanelAnims.Length];
                scene.PanelImages = new Image[scene.PanelAnims.Length];

                for (int i = 0; i < scene.PanelAnims.Length; i++)
                {
                    PanelAnimator anim = scene.PanelAnims[i];
                    scene.PanelObjects[i] = anim.transform.parent.gameObject;
                    scene.PanelImages[i] = anim.GetComponent<Image>();
                }

                scene.init = false;
            }

            mainButtonsLayout.SetActive(true);

            camMoveTimer = 0;
            camMoveTimerMax = scene.CameraTransitionDuration;


            // All base objects are hidden before the scene's own are shown, so objects that belong
            // to several scenes end up visible.
            for (int i = 0; i < baseObjects.Length; i++)
            {
                baseObjects[i].SetActive(false);
            }

            // The camera starts OffsetStart units above its target and descends to it.
            camStartPosition = GameCamera.instance.transform.position = scene.CameraPosition.position + (Vector3.up * scene.OffsetStart);
            camEndPosition = scene.CameraPosition.position;

            GameCamera.instance.transform.rotation = scene.CameraPosition.rotation;
            GameCamera.instance.UpdateSky(scene.CameraPosition.position);

            characterSkeleton.transform.position = scene.CharacterPosition.position;
            characterSkeleton.transform.rotation = scene.CharacterPosition.rotation;

            for (int i = 0; i < scene.SceneObjects.Length; i++)
            {
                scene.SceneObjects[i].SetActive(true);
            }

            // Panel count minus one; a single panel takes the gradient's start.
            float len = scene.PanelAnims.Length - 1;

            for (int i = 0; i < scene.PanelAnims.Length; i++)
            {
                // Spreads colors evenly over the gradient: with 4 panels, i / 3 gives 0, 0.33,
                // 0.67 and 1.
                scene.PanelImages[i].color = buttonsGradient.Evaluate(i / Mathf.Max(len, 1));

                scene.PanelObjects[i].SetActive(true);

                // The last panel starts first: with 4 panels the delays are 0.3, 0.2, 0.1 and 0 s.
                scene.PanelAnims[i].delay = (len - i) * 0.1f;
                scene.PanelAnims[i].init();
            }
        }
    }

    /// <summary>
    /// One base location filled in the Inspector; SetupScene fills PanelObjects and PanelImages on
    /// first use.
    /// </summary>
    [System.Serializable]
    class SceneSetup
    {
        public Transform CameraPosition;
        public Transform CharacterPosition;
        public GameObject[] SceneObjects;
        public PanelAnimator[] PanelAnims;
        public float OffsetStart = 5;
        public float CameraTransitionDuration = 1;

        public GameObject[] PanelObjects { get; set; }
        public Image[] PanelImages { get; set; }

        /// <summary>
        /// Stays true until SetupScene has cached the panel arrays.
        /// </summary>
        public bool init = true;
    }
}
