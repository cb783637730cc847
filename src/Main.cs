/*
 * Central scene controller: a singleton MonoBehaviour that starts the game, switches between menu
 * and game screens, and holds shared state such as the active skin, active season, money display
 * and time scale. Start sorts characters into rarity pools, loads saved data, chooses the active
 * skin and season, then opens the game screen. Most screen-entry methods call hideAll first,
 * enable their own screen and set BackButtonHandler, which Update invokes when Escape is released.
 * Money writers change GameData.money and raise moneyChangedEvent, while UpdateMoney animates the
 * visible counter toward that value in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data;
using Fabric.Crashlytics;
using Game;
using Helpers;
using Localization;
using Player;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour 
{
    /// <summary>
    /// Physics step at time scale 1; updateTimeScale multiplies it by the current scale, so at 0.5
    /// fixedDeltaTime becomes 0.01 and physics keeps the same number of steps per scaled second.
    /// </summary>
    private const float FixedStep = .02f;
    private static Main _instance;

    public static Main instance {
        get {
            // Falls back to a scene search when accessed before Awake has assigned the field.
            if(_instance == null) {
                _instance = FindObjectOfType<Main>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Start resolves these in priority order: sampleBundleSkin, then selectedSkin, then
    /// defaultCharacter for both selected and active.
    /// </summary>
    public static HumanBaseData activeSkin;
    public static HumanBaseData selectedSkin;
    public static HumanBaseData sampleBundleSkin;

    /// <summary>
    /// Set by the screen-entry methods; null makes Escape do nothing.
    /// </summary>
    public static System.Action BackButtonHandler;

    public SeasonalDate[] seasons;
    public HumanBaseData[] allCharacters;
    public PowerupData[] allPowerups;
    public HumanBaseData defaultCharacter;

    [SerializeField]
    SettingsScreen settings;

    public InputBlocker blocker;
    [SerializeField]
    public GameObject topPanel;

    [SerializeField]
    public ControlScreen controlScreen;
    public WastedScreen wastedScreen;
    [SerializeField]
    GameManager gameScreen;
    [SerializeField]
    public CharacterSelect characterSelect;
    [SerializeField]
    GameObject charPreview;

    [SerializeField]
    SampleBundle sampleBundleUI;
    [SerializeField]
    GameObject sampleBundlePreview;

    [SerializeField] public CharUnlockScreen charUnlockScreen;
    [SerializeField] public GameObject charUnlockPreview;

    [SerializeField] CashOpeningScreen cashOpeningUI;
    [SerializeField] GameObject cashOpeningScene;

    [SerializeField] BaseManagementScreen baseManagementScreen;
    [SerializeField] GameObject baseManagementScene;

    public GiftPopupScreen giftPopupScreen;

    [SerializeField]
    Text moneyText;

    public Skeleton skeletonBase;

    [System.NonSerialized]
    public SeasonalDate activeSeason;
    [SerializeField]
    private PanelAnimator blackFader; 

    /// <summary>
    /// Filled once in Start from allCharacters; a character whose rarity is not Common, Rare or
    /// Epic lands in no pool and is never drawn.
    /// </summary>
    List<HumanBaseData> commonCharacters = new List<HumanBaseData>();
    List<HumanBaseData> rareCharacters = new List<HumanBaseData>();
    List<HumanBaseData> epicCharacters = new List<HumanBaseData>();

    /// <summary>
    /// Displayed amount, which lags GameData.money while UpdateMoneyCount is running.
    /// </summary>
    private int currentMoney;
    private bool moneyCounting;
    private bool timeScaleIsUpdating;
    /// <summary>
    /// Scale that updateTimeScale eases Time.timeScale toward.
    /// </summary>
    float TargetTimeScale = 1f;

    [SerializeField]
    UnityEvent moneyChangedEvent;

    void Awake ()
    {
        _instance = this;
        // Only Error, Exception and Assert messages are forwarded, as one line of type, message
        // and stack trace; other log types are ignored.
        Application.logMessageReceived += OnLogReceived;
    }

    void OnLogReceived(string condition, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                Crashlytics.Log(string.Format("{0}: {1} | {2}", type, condition, stackTrace));
                break;
        }
    }

	void Start () 
    {
        Application.targetFrameRate = 30;

        //categorise characters
        for (int i = 0; i < allCharacters.Length; i++)
        {
            HumanBaseData c = allCharacters[i];
            switch(c.rarity) {
                case CharacterRarity.Common:
                    commonCharacters.Add(c);
                    break;
                case CharacterRarity.Rare:
                    rareCharacters.Add(c);
                    break;
                case CharacterRarity.Epic:
                    epicCharacters.Add(c);
                    break;
            }
        }

        // Must run before the skin, tutorial and money steps below, which all read GameData.
        GameData.loadData();


        if (sampleBundleSkin!=null)
            activeSkin = sampleBundleSkin;
        else if (selectedSkin != null)
            activeSkin = selectedSkin;
        else
        {
            selectedSkin = defaultCharacter;
            activeSkin = defaultCharacter;
        }

        // Until the tutorial is completed, skins with the DiveRoll or KendoJump jump type are
        // swapped for the default one in play; selectedSkin keeps the player's choice.
        if (!GameData.tutorialCompleted)
        {
            switch (activeSkin.jumpType)
            {
                case JumpType.DiveRoll:
                case JumpType.KendoJump:
                    activeSkin = defaultCharacter;
                    break;
            }
        }

        LanguangeManager.instance.Init();
        Utility.UpdateQualitySetting();

        GameTaskManager.Instance.Load();

        // Local time is used; the first matching season in array order wins, and with no match
        // activeSeason stays null.
        System.DateTime date = System.DateTime.Now;
        for (int i = 0; i < seasons.Length; i++)
        {
            SeasonalDate d = seasons[i];
            if (checkSeasonDate(date, d))
            {
                activeSeason = d;
                break;
            }
        }
        // Syncing the displayed value first stops UpdateMoneyCount from counting up from zero.
        currentMoney = GameData.money;
        moneyText.text = GameData.money.ToString();
        // Needs activeSkin and activeSeason, which are set above.
        initGame();

        // The handler is attached before Initialize; OnEveryplayReady removes it again on its
        // first call.
        Everyplay.ReadyForRecording += OnEveryplayReady;

        Everyplay.Initialize ();

        blackFader.init();
    }

    /// <summary>
    /// Both months are inclusive and day limits apply only in the start and end months. For
    /// example, for a season from December 20 to December 31, December 25 matches and December 10
    /// does not. No date matches if StartMonth is greater than EndMonth.
    /// </summary>
    bool checkSeasonDate(System.DateTime currentDate, SeasonalDate season)
    {
        if (currentDate.Month >= season.StartMonth && currentDate.Month <= season.EndMonth)
        {
            if ((currentDate.Month == season.StartMonth && currentDate.Day < season.StartDate) ||
                (currentDate.Month == season.EndMonth && currentDate.Day > season.EndDate))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    void Update()
    {
        // In Unity, Escape also reports the Android back button.
        if (Input.GetKeyUp(KeyCode.Escape) && BackButtonHandler != null)
        {
            BackButtonHandler.Invoke();
        }
    }
	
	public void ClearBlackFader()
	{
		Destroy(blackFader.gameObject);
	}

    public void setMoney(int amount)
    {
        // Only GameData changes here; the visible counter moves only when UpdateMoney is called.
        GameData.money = amount;
        moneyChangedEvent.Invoke();
    }

    public void addMoney(int amount)
    {
        GameData.money += amount;
        moneyChangedEvent.Invoke();
    }

    public void UpdateMoney()
    {
        // The flag keeps a second counting coroutine from starting while one is running.
        if (!moneyCounting)
        {
            StartCoroutine(UpdateMoneyCount());
        }
    }

    public void initCharSelect()
    {
        hideAll();
        topPanel.SetActive(true);
        AudioManager.instance.playBgm(AudioManager.instance.menuMusic);
        charPreview.SetActive(true);
        characterSelect.init();
        // Escape from character select returns to the game screen.
        BackButtonHandler = initGame;
    }

    public void initCoinOpening(int reward)
    {
        hideAll();
        // Escape is disabled during the coin opening.
        BackButtonHandler = null;
        topPanel.SetActive(true);
        cashOpeningScene.SetActive(true);
        cashOpeningUI.init(reward);
    }

    public void initGame()
    {
        hideAll();
        topPanel.SetActive(true);
        // Music choice: the skin's custom track, else the active season's track if it yields a
        // clip, else the default game music.
        if (activeSkin.soundPack.CustomNormalBgm == null)
        {
            if (activeSeason != null && activeSeason.normalBgm != null && activeSeason.normalBgm.Get() != null)
                AudioManager.instance.playBgm(activeSeason.normalBgm.Get());
            else
                AudioManager.instance.playBgm(AudioManager.instance.gameMusicNormal);
        }
        else
            AudioManager.instance.playBgm(activeSkin.soundPack.CustomNormalBgm);

        // Escape on the game screen opens the quit prompt.
        BackButtonHandler = settings.QuitPrompt;

        giftPopupScreen.CheckGiftPopup();

        gameScreen.init();
    }

    /// <summary>
    /// Does not call hideAll, so only the control screen is swapped for the wasted screen.
    /// </summary>
    public void initWasted()
    {
        topPanel.SetActive(true);
        controlScreen.gameObject.SetActive(false);
        wastedScreen.init();
    }

    public void InitSettings()
    {
        settings.init();
    }

    public void InitGameSettings()
    {
        settings.InitSettingsOnly();
    }

    public void InitBaseManagement()
    {
        hideAll();
        // Escape from base management returns to character select.
        BackButtonHandler = initCharSelect;
        baseManagementScene.SetActive(true);
        baseManagementScreen.init();
    }

    public HumanBaseData getRandomCharacter(HumanBaseData exclude)
    {
        HumanBaseData c = getRandomCharacter();
        // Redraws until the ID differs, so the drawn pools must hold at least one character with
        // another ID or the loop never ends.
        while (c.characterID == exclude.characterID)
            c = getRandomCharacter();

        return c;
    }

    public HumanBaseData getUniqueCharacter(HumanBaseData exclude)
    {
        HumanBaseData c = getRandomCharacter(exclude);
        // Keeps drawing until the character is not unlocked; it returns only while some
        // non-excluded character is still locked.
        while (GameData.unlockedCharsID.Contains(c.characterID))
            c = getRandomCharacter(exclude);

        return c;
    }

    public HumanBaseData getRandomCharacter()
    {
        // Draws common 94%, rare 5%, epic 1%. For example, Random.value 0.97 gives roll 97, which
        // becomes 3 after subtracting 94, so the draw is rare. The pool for the drawn rarity must
        // not be empty: Range(0, 0) returns 0 and indexing an empty list throws.
        float roll = UnityEngine.Random.value * GameSettings.TotalWeight;
        if (roll < GameSettings.commonWeight)
        {
            return commonCharacters[UnityEngine.Random.Range(0, commonCharacters.Count)];
        }
        else
        {
            roll -= GameSettings.commonWeight;
            if (roll < GameSettings.RareWeight)
            {
                return rareCharacters[UnityEngine.Random.Range(0, rareCharacters.Count)];
            }
            else
            {
                roll -= GameSettings.RareWeight;
                return epicCharacters[UnityEngine.Random.Range(0, epicCharacters.Count)];
            }
        }
    }

    public void hideAll()
    {
        // Re-enables the camera's audio listener and clears puppets before deactivating every
        // screen and preview; topPanel is left as is, so each caller sets it.
        GameCamera.instance.audioListener.enabled = true;

        gameScreen.clearPuppets();

        charUnlockScreen.gameObject.SetActive(false);

        settings.gameObject.SetActive(false);
        controlScreen.gameObject.SetActive(false);
        wastedScreen.gameObject.SetActive(false);
        gameScreen.gameObject.SetActive(false);

        characterSelect.gameObject.SetActive(false);
        charPreview.SetActive(false);

        sampleBundlePreview.SetActive(false);
        sampleBundleUI.gameObject.SetActive(false);

        charUnlockPreview.SetActive(false);

        cashOpeningScene.SetActive(false);
        cashOpeningUI.gameObject.SetActive(false);

        baseManagementScene.SetActive(false);
        baseManagementScreen.gameObject.SetActive(false);
    }

    public void initSampleBundle()
    {
        hideAll();
        BackButtonHandler = initGame;
        topPanel.gameObject.SetActive(false);
        sampleBundleUI.init();
        sampleBundlePreview.SetActive(true);
    }

    public static string getTimerFormatted(float duration)
    {
        // Only the largest non-zero unit is shown, truncated: 3725 seconds gives 1 plus the hour
        // text and 125 seconds gives 2 plus the minute text. Durations under one second return an
        // empty string.
        int totalSec = Mathf.FloorToInt(duration);
        int totalHours = Mathf.FloorToInt(totalSec / 3600);
        int totalMinutes = Mathf.FloorToInt((totalSec - totalHours * 3600) / 60);

        int totalSeconds = totalSec % 60;
        string timerString = string.Empty;

        if (totalHours > 0)
        {
            timerString = string.Format("{0}{1}", totalHours, LanguangeManager.getTranslation("hour"));
        }
        else if (totalMinutes > 0)
        {
            timerString = string.Format("{0}{1}{2}", timerString, totalMinutes, LanguangeManager.getTranslation("minute"));
        }
        else if (totalSeconds > 0)
        {
            timerString = string.Format("{0}{1}{2}", timerString, totalSeconds, LanguangeManager.getTranslation("second"));
        }

        return timerString;
    }

	public static string getTimerString(float duration, bool millisec = true)
	{
		//get total
		int totalSec = Mathf.FloorToInt(duration);
		// Hours appear only when non-zero and the last field is hundredths, not milliseconds. For
		// example, 3725.456 gives 01:02:05:45 and 65.5 gives 01:05:50.
		int totalHours = Mathf.FloorToInt(totalSec / 3600);
		int totalMinutes = Mathf.FloorToInt((totalSec - totalHours * 3600) / 60);

		int totalSeconds = totalSec % 60;
        string timerString = string.Empty;
        
        if (totalHours > 0)
        {
            timerString = string.Format("{0:00}:", totalHours);
        }

        timerString = string.Format("{0}{1:00}:{2:00}", timerString, totalMinutes, totalSeconds);

        if (millisec)
        {
            int totalMillisec = Mathf.FloorToInt((duration - totalSec) * 100);
            timerString = string.Format("{0}:{1:00}", timerString, totalMillisec);
        }

		return timerString;
	}

    public void SetTimeScale(float timeScale)
    {
        // When the previous target has been reached, a new easing coroutine starts. Otherwise one
        // is assumed to be running, and only the target changes, which the coroutine picks up on
        // its next frame.
        if(TargetTimeScale != timeScale)
        {
            if(TargetTimeScale == Time.timeScale)
            {
                TargetTimeScale = timeScale;
                if(!timeScaleIsUpdating)
                {                 
                    StartCoroutine(updateTimeScale());
                }
            }
            else
            {
                TargetTimeScale = timeScale;
            }
        }
    }

    IEnumerator updateTimeScale()
    {
        timeScaleIsUpdating = true;
        while(TargetTimeScale != Time.timeScale)
        {
            // Moves 0.25 per frame, so easing from 1 to 0.25 takes three frames. fixedDeltaTime
            // follows each step.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, TargetTimeScale, 0.25f);
            Time.fixedDeltaTime = FixedStep * Time.timeScale;
            yield return null;
        }        
        timeScaleIsUpdating = false;
    }

    IEnumerator UpdateMoneyCount()
    {
        moneyCounting = true;
        while (currentMoney != GameData.money)
        {
            int delta = GameData.money - currentMoney;
            // Gains above 30 move at 500 per second, truncated to int. Smaller gaps and every
            // decrease step by one per frame. For example, a 1000 gain at 30 fps moves about 16
            // per frame until it is within 30, then 1 per frame.
            if (delta > 30)
            {
                currentMoney = (int)Mathf.MoveTowards(currentMoney, GameData.money, 500 * Time.deltaTime);
            }
            else
            {
                currentMoney += Mathf.Clamp(delta, -1, 1);
            }
            moneyText.text = currentMoney.ToString();
            yield return null;
        }
        moneyCounting = false;
    }

    public bool IsSeason(Season seasonID)
    {
        if (activeSeason == null)
            return false;
        else
            return activeSeason.SeasonID == seasonID;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // The frame cap drops to 0 while unfocused or paused and returns to 30 on resume.
        if (focusStatus)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 0;
        }
    }

    void OnApplicationPause (bool isPause)
    {
        if (isPause)
        {
            // Local notifications are scheduled each time the app pauses.
            GameData.setupLocalNotifs();
            Application.targetFrameRate = 0;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
    }

    void OnEveryplayReady(bool enabled)
    {
        // Runs once: it unsubscribes itself and records whether recording is available. Low-memory
        // mode is used when high-quality video sharing is off.
        Everyplay.ReadyForRecording -= OnEveryplayReady;
        GameData.everyplayInited = enabled;
        if (enabled)
        {
            Everyplay.SetLowMemoryDevice(!GameData.shareVideoHiQuality);
        }
    }

    public HumanBaseData GetHumanData(string id)
    {
        // LINQ First throws InvalidOperationException when no character has this ID.
        return allCharacters.First((h) => h.characterID == id);
    }
}
