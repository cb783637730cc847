/*
 * Drives the settings menu. It seeds the toggles from the saved GameData values, writes each
 * change back through a handler, and switches between the main, settings, credits and quit-prompt
 * views. Each view change reassigns Main.BackButtonHandler, so the back button walks a chain.
 * Settings or credits return to the main view's Close, Close hides the screen and arms QuitPrompt,
 * and the prompt alternates with QuitPromptCancel. UIAnimator, also here, cycles an Image through
 * a sprite array on a fixed interval.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Data;
using Localization;

 
namespace UI
{
    internal class SettingsScreen : MenuBase
    {
        [SerializeField] private PanelAnimator mainPanel;
        [SerializeField] private PanelAnimatorMovement creditsPanel, settingsPanel;

        [SerializeField] private Text currentLanguangeText;
        [SerializeField] private Image currentLanguangeImage;

        [SerializeField] private Toggle sfxToggle, bgmToggle, graphicToggle, recordVideoToggle, faceCamToggle, recordQualityToggle;
        [SerializeField] private GameObject quitPromptObject;




        /// <summary>
        /// Set by InitSettingsOnly, so SettingsClose hides the whole screen instead of returning to
        /// the main panel.
        /// </summary>
        bool settingsOnly = false;

        void Start()
        {
            // The sound toggles mean on, so they take the inverse of the stored mute flags.
            sfxToggle.isOn = !Data.GameData.sfxMute;
            bgmToggle.isOn = !Data.GameData.bgmMute;
            graphicToggle.isOn = Data.GameData.bestGraphics;

            recordVideoToggle.isOn = GameData.shareGameplayVideo;
            recordQualityToggle.isOn = GameData.shareVideoHiQuality;
            faceCamToggle.isOn = GameData.shareVideoWithFacecam;

            // Listeners are added after the values are seeded, so the seeding above doesn't run
            // the handlers.
            sfxToggle.onValueChanged.AddListener(UpdateSfxState);
            bgmToggle.onValueChanged.AddListener(UpdateBgmState);
            graphicToggle.onValueChanged.AddListener(UpdateGraphicState);
            recordVideoToggle.onValueChanged.AddListener(UpdateRecordVideoState);
            recordQualityToggle.onValueChanged.AddListener(UpdateVideoQualityState);
            faceCamToggle.onValueChanged.AddListener(UpdateFaceCamState);

            //Currently faceCam is not supported
            faceCamToggle.gameObject.SetActive(false);
        }

        public override void init()
        {
            settingsOnly = false;

            quitPromptObject.SetActive(false);
            settingsPanel.gameObject.SetActive(false);
            creditsPanel.gameObject.SetActive(false);

            mainPanel.init();

			Main.BackButtonHandler = Close;

            base.init();
        }

        /// <summary>
        /// Opens straight into the settings panel with the main panel hidden. Unlike init, it
        /// leaves the back-button handler as it was.
        /// </summary>
        public void InitSettingsOnly()
        {
            base.init();

            settingsOnly = true;

            quitPromptObject.SetActive(false);
            creditsPanel.gameObject.SetActive(false);
            mainPanel.gameObject.SetActive(false);

            settingsPanel.init();
        }

        void UpdateBgmState(bool isOn)
        {
            // Passes the inverse of the toggle, matching how the toggle was seeded from the mute
            // flag.
            AudioManager.instance.Setbgm(!isOn);
        }

        void UpdateSfxState(bool isOn)
        {
            AudioManager.instance.SetSfx(!isOn);
        }

        void UpdateGraphicState(bool isOn)
        {
            Data.GameData.bestGraphics = isOn;
            // Stores the choice first, then re-applies the quality settings.
            Helpers.Utility.UpdateQualitySetting();
        }

        public void Close()
        {
			// Once the screen is closed, the next back press opens the quit prompt.
			Main.BackButtonHandler = QuitPrompt;

            mainPanel.hide();
            UIManager.HidePanels(animUI);
        }

        public void LanguangeUpdated()
        {
            currentLanguangeText.font = LanguangeManager.currentFont();
            currentLanguangeText.text = LanguangeManager.ActiveLanguange.languange;
            currentLanguangeImage.sprite = LanguangeManager.ActiveLanguange.languangeIcon;

        }

        public void toggleLanguange()
        {
            LanguangeManager.instance.ToggleLanguange();

        }


        void UpdateFaceCamState(bool isOn)
        {
            GameData.shareVideoWithFacecam = isOn;
            // Permission is requested only when enabling and not already granted.
            if (isOn && !Everyplay.FaceCamIsRecordingPermissionGranted())
            {
                Everyplay.FaceCamRequestRecordingPermission();
            }
        }

        void UpdateVideoQualityState(bool isOn)
        {
            GameData.shareVideoHiQuality = isOn;
            // Choosing low quality marks the device as low-memory for the recording library.
            Everyplay.SetLowMemoryDevice(!isOn);
        }

        void UpdateRecordVideoState(bool isOn)
        {
            GameData.shareGameplayVideo = isOn;
        }

        public void CreditInit()
        {
            creditsPanel.init();
			Main.BackButtonHandler = CreditClose;
        }

        public void SettingsInit()
        {
            settingsPanel.init();
			Main.BackButtonHandler = SettingsClose;
        }

        public void SettingsClose()
        {
            settingsPanel.hide();

            // In settings-only mode, closing the panel closes the whole screen; otherwise back
            // leads to the main view's Close.
            if(settingsOnly)
                UIManager.HidePanels(animUI);
            else
				Main.BackButtonHandler = Close;
        }

        public void CreditClose()
        {
			Main.BackButtonHandler = Close;
			creditsPanel.hide();

        }

        public void QuitPrompt()
        {
			Main.BackButtonHandler = QuitPromptCancel;
			quitPromptObject.SetActive(true);
        }

        public void QuitPromptCancel()
        {
			Main.BackButtonHandler = QuitPrompt;
			quitPromptObject.SetActive(false);

        }

        public void QuitPromptConfirm()
        {
            Application.Quit();
        }

    }


    // Get's more flexible instead of using unity's built-in SetSprite
    internal class UIAnimator : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] frames;
        [SerializeField]
        private float frameTimer;
        [SerializeField]
        private Image image;

        private int currentFrame;
        /// <summary>
        /// Seconds left until the next sprite swap; Start fills it, so the first swap waits a full
        /// frameTimer.
        /// </summary>
        private float timer;

        private void Start () {
            timer = frameTimer;
        }

        private void Update ()
        {
            if(timer <= 0)
            {
                // Wraps to the first sprite: with four frames, index 3 goes to 0. Leftover
                // negative time is dropped when the timer refills.
                currentFrame = (currentFrame + 1) % frames.Length;
                image.sprite = frames[currentFrame];
                timer = frameTimer;
            }else{
                timer -= Time.deltaTime;
            }
        }

        public void setFrames(Sprite[] newFrames)
        {
            frames = newFrames;
            currentFrame = 0;
            timer = 0;
            // Calling Update at once with timer 0 swaps the sprite this frame to index 1 % length,
            // e.g. frames[1] for four frames.
            Update();
        }


    }
}
