using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Character;

/// <summary>
/// In-game HUD: tutorial flow, joystick visual, timer, danger meter, speed-up announcer and the
/// 50-coin random powerup button.
/// </summary>
public class ControlScreen : MenuBase
{
    [SerializeField]
    private Text secondText;        // timer score 3rd position
    [SerializeField]
    private Text milliSecondText;   // timer score 4th position
    [SerializeField]
    private GameObject turnTutorialScreen;  // tutorial turn
    [SerializeField]
    private GameObject turnCompleteTutorialScreen;  // tutorial turn
    [SerializeField]
    private GameObject jumpTutorialScreen;  // tutorial turn
    [SerializeField]
    private GameObject tutorialCompletedScreen;  // tutorial turn
    [SerializeField]
    private PanelAnimator taskTutorialPanel;
    [SerializeField]
    private Text taskTutorialText;
    [SerializeField]
    public GameObject waitScreen;            // wait for revive screen
    [SerializeField]
    private GameObject ingameControl;

    [SerializeField]
    private PanelAnimatorMovement[] prestartPanel;
    [SerializeField]
    private PanelAnimatorMovement[] startPanels;
    [SerializeField]
    private PanelAnimatorMovement timerPanelAnim;
    [SerializeField]
    private PanelAnimator dangerBarAnim;

    [SerializeField]
    private GameObject startGameButton;

    // visual joystick
    [SerializeField]
    private RectTransform joystickBase;
    [SerializeField]
    private RectTransform joystickKnob;
    [SerializeField]
    private CanvasGroup joystickCanvas;

    // visual tutorial 
    [SerializeField]
    private RectTransform fingerMove;                                   // tutorial Ui for turning direction 
    [SerializeField]
    private RectTransform fingerJump;                                   // tutorial visual for jumping
    private float showJoystickDuration;

    // speed up ui
    [SerializeField]
    private Text levelText;                                           // speed up phrase for each level
    private bool levelupShown = false;                                  
    private float levelUpShownDuration;                                 // how long to show the speed up message
    [SerializeField]
    private PanelAnimator levelUpPanel;                                // animate the speed up message

    [SerializeField]
    private AnnouncerData defaultAnnouncer;
    [SerializeField]
    private UI.UIAnimator newsAnchorAnimator;

    // danger meter
    [SerializeField]
    private Image dangerMeterBar;           // danger bar
    [SerializeField]
    private Image skullImage;               // danger skull emote
    [SerializeField]
    private Sprite[] skullIcons;            // multiple sprite for the skull
    [SerializeField]
    private UI.UIAnimator skullAnims;       // jumping skull animation when near the danger zone (level 5)
    private Game.PowerupsType currentPowerupType = Game.PowerupsType.None;  // updated when the powerup icon is randomized

    // powerup button
    [SerializeField]
    private PanelAnimatorMovement powerupPanel;     // activated when you trigger the powerup item
    [SerializeField]
    private Image powerupIcon;                      // icon for the powerup
    [SerializeField]
    private Sprite randomPowerupIcon;               // random sprite icon for when you're randomizing the powerups
    [SerializeField]
    private Text powerupPriceText;                  // price of the powerups

    [SerializeField]
    private GameObject powerupPriceObject;
    [SerializeField]
    private Text powerUpTitleText;
    [SerializeField]
    private Image gameTitle;

    private Game.PowerupsType prevPowerupType = Game.PowerupsType.None;         // cache the prev powerup to reroll the random powerup in case its the same
    private Game.PowerupData currentPowerupData;                         // the current power up

    private bool powerupReadyToTrigger = true;      // is the current power up ready to trigger
    private bool canInitialize = true;                      // the first time this is initialized

    private void Start()
    {
        powerupPriceText.text = Helpers.GameSettings.powerupCost.ToString();
    }

    /// <summary>
    /// initialize the control screen
    /// </summary>
    public override void init()
    {
        // The season title sprite is read only on the first init; later inits keep whatever sprite
        // was set then.
        if (canInitialize)
        {
            if (Main.instance.activeSeason != null && Main.instance.activeSeason.CustomTitle != null && Main.instance.activeSeason.CustomTitle.Get() != null)
            {
                gameTitle.sprite = Main.instance.activeSeason.CustomTitle.Get();
            }
            canInitialize = false;
        }

        // reset all the states to prepare for a new run
        skullImage.sprite = skullIcons[0];
        dangerMeterBar.fillAmount = 0f;
        currentPowerupType = Game.PowerupsType.None;
        powerupReadyToTrigger = true;
        skullAnims.enabled = false;

        gameObject.SetActive(true);
        startGameButton.SetActive(true);

        // inactive all of the tutorial screens
        turnTutorialScreen.SetActive(false);
        turnCompleteTutorialScreen.SetActive(false);
        jumpTutorialScreen.SetActive(false);

        // ui states for powerups
        powerupPanel.gotoEnd();
        powerupPanel.gameObject.SetActive(false);
        taskTutorialPanel.gameObject.SetActive(false);

        tutorialCompletedScreen.SetActive(false);

        // activate the wait screen
        waitScreen.SetActive(true);

        // deactivate the timer
        timerPanelAnim.gameObject.SetActive(false);

        // reset the joystick
        GameInput.doubleTap = false;
        GameInput.direction = Vector2.right;
        joystickBase.gameObject.SetActive(false);
        showJoystickDuration = 0f;

        // stop all joystick and various coroutines (the joystick one has not ended yet)
        StopAllCoroutines();

        showMain();

        // reset timer
        timerPanelAnim.gameObject.SetActive(false);
        dangerBarAnim.gameObject.SetActive(false);
        secondText.text = "0";
        milliSecondText.text = "00";

        ingameControl.SetActive(false);
        levelUpPanel.gameObject.SetActive(false);
        levelupShown = false;

        base.init();
    }

    private void OnDisable()
    {
        //stop the joystick coroutine
        StopAllCoroutines();
    }

    public void OnApplicationQuit()
    {
        //stop the joystick coroutine
        StopAllCoroutines();
    }

    /// <summary>
    /// show main menu panels
    /// </summary>
    void showMain()
    {
        // immediately show the ui panels if we already beaten the tutorial
        for (int i = 0; i < prestartPanel.Length; i++)
        {
            PanelAnimatorMovement p = prestartPanel[i];
            // Before the tutorial is done these panels stay hidden and only appear after the
            // tutorial is completed.
            if (Data.GameData.tutorialCompleted)
            {
                p.init();
            }
            else
            {
                p.gameObject.SetActive(false);  // deactivate the panel since we're still on tutorial
            }
        }

        // animate the panels
        UIManager.ShowPanels(startPanels);
    }

    /// <summary>
    /// hide main menu panels
    /// </summary>
    void hideMain()
    {
        startGameButton.SetActive(false);
        UIManager.HidePanels(startPanels);
        UIManager.HidePanels(prestartPanel);
    }

    /// <summary>
    /// start the game
    /// </summary>
    public void startGame()
    {
        Main.BackButtonHandler = null;

        hideMain();

        // The joystick fades after 5 seconds of accumulated press time, counted only while a
        // finger is down.
        showJoystickDuration = 5f;
        ingameControl.SetActive(true);

        // trigger the turning tutorial too
        if (!Data.GameData.tutorialCompleted)
        {
            GameInput.HaveJumped = false;
            // The tutorial run starts the timer, danger bar and powerups itself at its end, so
            // they are skipped here.
            StartCoroutine(UpdateTurn());
        }
        else
        {
            timerPanelAnim.init();
            dangerBarAnim.init();
            ShowPowerup();
        }

        // run the joystick when in game 
        StartCoroutine(UpdateJoystick());
    }

    /// <summary>
    /// pause the game, show the task tutorial prompt and preview the task object
    /// </summary>
    public void InitTaskTutorialPrompt(string tutorialText, TaskTutorialData taskData)
    {
        // Time scale 0 freezes gameplay, but the tutorial panel still animates only if it ignores
        // scaled time.
        Time.timeScale = 0f;
        taskTutorialPanel.init();
        taskTutorialText.text = Localization.LanguangeManager.getTranslation(tutorialText);
        GameCamera.instance.SetupCameraMode(CameraMode.ObjectPreview, taskData);
    }

    public void ConfirmTutorialTask()
    {
        taskTutorialPanel.hide();
        GameCamera.instance.SetupCameraMode(CameraMode.ObjectPreviewEnd, HumanBase.activeHuman.cameraLockController);
    }

    /// <summary>
    /// update turning mechanic on tutorial
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateTurn()
    {
        // A huge duration keeps the joystick loop running for the whole tutorial; it is reset to 5
        // at the end.
        showJoystickDuration = int.MaxValue;   // always show permanent joystick

        yield return new WaitForSeconds(1);

        // turning tutorial
        turnTutorialScreen.SetActive(true);

        float progress = 0;
        Vector3 originalRotation = HumanBase.activeHuman.transform.eulerAngles;
        Coroutine c = StartCoroutine(FingerMoveSwipe(fingerMove));// ongoing finger tutorial

        
        while (progress < 1)
        {
            if (GameInput.InputPressed || Input.anyKey)
            {
                // The turn step needs about 2 seconds of held input in total (0.5 per second)
                // before continuing.
                progress += Time.deltaTime * 0.5f;
            }

            yield return null;
        }

        if (c != null)
        {
            StopCoroutine(c);
        }
        turnTutorialScreen.SetActive(false);

        // force turn the survivor to show the directional change
        HumanBase.activeHuman.enableRotation = false;

        yield return new WaitForSeconds(2);

        progress = 0;
        // The survivor is rotated from -90 degrees about Y to 0 over half a second, regardless of
        // its previous rotation.
        originalRotation = Vector3.down * 90;
        while ( progress < 1 )
        {
            progress += Time.deltaTime * 2;
            HumanBase.activeHuman.transform.eulerAngles = Vector3.Lerp( originalRotation, Vector3.zero, progress );
            yield return null;
        }

        turnCompleteTutorialScreen.SetActive(true);
        Data.GameData.tutorialRunCompleted = true;

        yield return new WaitForSeconds(3);
        turnCompleteTutorialScreen.SetActive(false);

        yield return new WaitForSeconds(1);
        jumpTutorialScreen.SetActive(true);

        yield return new WaitForSeconds(3);

        // jumping tutorials
        GameInput.HaveJumped = false;
        // A new tap animation starts every 1.2 seconds; each lasts 0.5 seconds so they don't
        // overlap.
        while (!GameInput.HaveJumped)
        {
            StartCoroutine(FingerTap(fingerJump));  // ongoing finger tutorial
            yield return new WaitForSeconds(1.2f);
        }

        Data.GameData.tutorialJumpCompleted = true;
        jumpTutorialScreen.SetActive(false);

        yield return new WaitForSeconds(1);
        tutorialCompletedScreen.SetActive(true);
        yield return new WaitForSeconds(5);
        tutorialCompletedScreen.SetActive(false);

        HumanBase.activeHuman.enableRotation = true;

        Data.GameData.tutorialCompleted = true;
        showJoystickDuration = 5f;

        timerPanelAnim.init();
        dangerBarAnim.init();

        ShowPowerup();
    }

    /// <summary>
    /// ongoing finger tutorial for turning mechanic
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    IEnumerator FingerMoveSwipe(RectTransform target)
    {
       
        // Infinite loop: press, slide up 90 units, circle for 3 seconds, return, release; only
        // stopped by StopCoroutine.
        Vector3 currentScale = target.localScale;
        Vector3 pressScale = target.localScale * 0.75f;
        Vector2 originalPosition = target.anchoredPosition;
        float fingerDistance = 90f;
        while (true)
        {
            float timer = 0;
            float duration = 0.25f;
            while ( timer < duration )
            {
                timer += Time.deltaTime;
                target.localScale = Vector3.Lerp(currentScale, pressScale, timer / duration );
                yield return null;
            }

            timer = 0;
            duration = 0.5f;
            while (timer < duration )
            {
                timer += Time.deltaTime;
                target.anchoredPosition = originalPosition + Vector2.up * fingerDistance * timer / duration;
                yield return null;
            }

            timer = 0;
            duration = 3f;
            while ( timer < duration)
            {
                timer += Time.deltaTime;
                target.anchoredPosition = originalPosition + new Vector2( Mathf.Sin( timer * 3 ), Mathf.Cos( timer * 3) ) * fingerDistance;
                yield return null;
            }

            timer = 0;
            duration = 0.5f;
            Vector2 currentPosition = target.anchoredPosition;
            while ( timer < duration )
            {
                timer += Time.deltaTime;
                target.anchoredPosition = Vector2.Lerp( currentPosition, originalPosition, timer / duration );
                yield return null;
            }

            timer = 0;
            duration = 0.5f;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                target.localScale = Vector3.Lerp(pressScale, currentScale, timer / duration);
                yield return null;
            }
            yield return null;
        }
    }

    /// <summary>
    /// ongoing finger tutorial for jump mechanic
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    IEnumerator FingerTap( RectTransform target )
    {
        float duration = 0.5f;
        float timer = 0;
        while (timer < duration)
        {
            // PingPong with length 0.3 shrinks the finger to 0.7 scale and back, like a tap.
            target.transform.localScale = (1 - Mathf.PingPong(timer / duration, 0.3f)) * Vector3.one;
            timer += Time.deltaTime;
            yield return null;
        }
        
    }

    /// <summary>
    /// joystick tutorial and gameplay visual aid
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateJoystick()
    {
        joystickCanvas.alpha = 0;
        joystickCanvas.gameObject.SetActive(true);
        // Alpha rises to full in half a second while pressed; after the duration runs out it fades
        // at 5 per second.
        while ( showJoystickDuration > 0 )
        {
            if ( GameInput.InputPressed )
            {
                joystickCanvas.alpha = Mathf.MoveTowards(joystickCanvas.alpha, 1f, Time.deltaTime * 2);
                showJoystickDuration -= Time.deltaTime;
                joystickBase.gameObject.SetActive(true);
                joystickBase.transform.position = GameInput.anchorPosition;
                joystickKnob.transform.localPosition = GameInput.touchDistance;
            }
            else
            {
                joystickBase.gameObject.SetActive(false);
            }
            yield return null;
        }

        while ( joystickCanvas.alpha > 0 )
        {
            joystickBase.transform.position = GameInput.anchorPosition;
            joystickKnob.transform.localPosition = GameInput.touchDistance;
            joystickCanvas.alpha -= Time.deltaTime * 5;
            yield return null;
        }

        // The joystick canvas is disabled here; the next run's UpdateJoystick enables it again.
        joystickCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// speed up event
    /// </summary>
    public void UpdateSpeedUpProgress(float progress)
    {
        dangerMeterBar.fillAmount = progress;
    }

    public void SpeedUp(int level)
    {
        // A skin's own announcer overrides the default one.
        AnnouncerData data = (Main.activeSkin.CustomAnnouncer == null ? defaultAnnouncer : Main.activeSkin.CustomAnnouncer);
        string localization;
        switch (level)
        {
            // Level 4 and any unknown level use the top tier and start the skull bounce instead of
            // changing its sprite.
            case 4:
            default:    //Nitro
                skullAnims.enabled = true;
                // Each level text array must be non-empty, or Random.Range(0,0) gives 0 and
                // indexing throws.
                localization = data.Level5Text[Random.Range(0, data.Level5Text.Length)];
                newsAnchorAnimator.setFrames(data.animLevel5);
                break;
            case 3:     //Sprint
                skullImage.sprite = skullIcons[3];
                localization = data.Level4Text[Random.Range(0, data.Level4Text.Length)];
                newsAnchorAnimator.setFrames(data.animLevel4);
                break;
            case 2:     //Increased
                skullImage.sprite = skullIcons[2];
                localization = data.Level3Text[Random.Range(0, data.Level3Text.Length)];
                newsAnchorAnimator.setFrames(data.animLevel3);
                break;
            // Levels 0 and 1 share the second tier; skull icon 0 is only the reset state from
            // init.
            case 0:     //Warming Up
            case 1:     //Slight
                skullImage.sprite = skullIcons[1];
                localization = data.Level2Text[Random.Range(0, data.Level2Text.Length)];
                newsAnchorAnimator.setFrames(data.animLevel2);
                break;
        }

        levelText.text = Localization.LanguangeManager.getTranslation(localization);
        levelupShown = true;
        levelUpShownDuration = 10f;
        levelUpPanel.init();
    }

    /// <summary>
    /// use powerups to gain an advantage over the ai player
    /// </summary>
    public void UsePowerups()
    {
        // Costs 50 coins; the shuffle sets powerupReadyToTrigger false, so a tap during the
        // shuffle is ignored.
        if ( powerupReadyToTrigger && isActiveAndEnabled && Data.GameData.money >= Helpers.GameSettings.powerupCost && !HumanBase.activeHuman.wasted )
        {
            powerupReadyToTrigger = false;

            // trigger the powerups in game
            HumanBase.activeHuman.UsePowerups(currentPowerupData);
            prevPowerupType = currentPowerupType;
            currentPowerupType = Game.PowerupsType.None;

            powerupPanel.hide();

            // deduct the money
            GameManager.instance.addMoney(-Helpers.GameSettings.powerupCost);
            AudioManager.instance.playSfx2D(AudioManager.instance.powerupActivated, GameManager.instance.temp);
        }
    }

    /// <summary>
    /// show powerups
    /// </summary>
    public void ShowPowerup()
    {
        // check for power up to initialize, do not need to show power up icon in the tutorial mode
        if (Data.GameData.money >= Helpers.GameSettings.powerupCost && Data.GameData.tutorialCompleted && GameManager.instance.ingame && currentPowerupType == Game.PowerupsType.None &&
            powerupReadyToTrigger && !powerupPanel.isShow )
        {
            powerUpTitleText.text = string.Empty;
            powerupPriceObject.SetActive(false);

            powerupIcon.sprite = randomPowerupIcon;
            powerupPanel.init();
            StartCoroutine(ShufflePowerup());
        }
    }

    /// <summary>
    /// reset the ui for powerup to wait for the next powerup
    /// </summary>
    public void PowerupCompleted()
    {
        powerupReadyToTrigger = true;
        currentPowerupType = Game.PowerupsType.None;
        ShowPowerup();
    }

    /// <summary>
    /// animate the power up ui when its first initialized
    /// </summary>
    IEnumerator ShufflePowerup()
    {
        // Blocks both use and another ShowPowerup until the shuffle ends.
        powerupReadyToTrigger = false;

        yield return new WaitForSeconds(1f);
        AudioManager.instance.playSfx2D(AudioManager.instance.powerupShuffled, GameManager.instance.temp);
        float duration = 2f;
        float shuffleTimer = 0f;
        float shuffleDelay = 0.02f;
        int shuffleCount = 0;
        // Starts at a random index and steps through the list in order, so the final pick is not
        // uniformly random.
        int powerupIndex = Random.Range(0, Main.instance.allPowerups.Length);

        bool canReshuffle = true;
        while ( duration > 0 )
        {
            if (shuffleTimer < 0 )
            {
                currentPowerupData = Main.instance.allPowerups[powerupIndex];
                
                powerupIcon.sprite = currentPowerupData.Icon;
                currentPowerupType = currentPowerupData.Type;
                powerupIndex = ++powerupIndex % Main.instance.allPowerups.Length;

                shuffleCount++;
                // The icon slows down as it goes: every 0.02s, then 0.05s after 3 swaps, 0.1s
                // after 6, 0.2s after 9.
                switch( shuffleCount )
                {
                    case 9:
                        shuffleDelay = 0.2f;
                        break;
                    case 6:
                        shuffleDelay = 0.1f;
                        break;
                    case 3:
                        shuffleDelay = 0.05f;
                        break;
                }
                shuffleTimer = shuffleDelay;
            }
            else
            {
                shuffleTimer -= Time.deltaTime;
            }

            duration -= Time.deltaTime;
            // At most once, with 50% chance, the shuffle runs one more step when the result equals
            // prevPowerupType.
            if (canReshuffle && duration <= 0 && Random.value < 0.5f && prevPowerupType == currentPowerupType)
            {
                duration = shuffleDelay;
                canReshuffle = false;
            }

            yield return null;
        }

        float pulsateDuration = 0.5f;
        float pulsateTimer = 0;
        AudioManager.instance.playSfx2D(AudioManager.instance.powerupShuffleCompleted, GameManager.instance.temp);
        while (pulsateTimer < pulsateDuration)
        {
            pulsateTimer += Time.deltaTime;
            // The icon grows to 1.25 scale halfway and shrinks back over 0.5 seconds.
            powerupIcon.transform.localScale = Vector3.one * ( 1f + Mathf.PingPong( pulsateTimer / pulsateDuration, 0.5f) * 0.5f );
            yield return null;
        }
        powerupIcon.transform.localScale = Vector3.one;

        powerUpTitleText.text = Localization.LanguangeManager.getTranslation(currentPowerupData.descLocale);
        powerupPriceObject.SetActive(true);
        powerupReadyToTrigger = true;
    }

    private void Update()
    {
        if ( GameManager.instance.ingame )
        {
            
            // transition to 16:9 aspect
            GameCamera.instance.cam.orthographicSize = Mathf.MoveTowards(GameCamera.instance.cam.orthographicSize, 15.5f, Time.deltaTime * 3);

            // update the timer
            if ( HumanBase.activeHuman != null && HumanBase.activeHuman.isChased )
            {
                // Example: duration 12.347 gives "12" and "34"; the hundredths are truncated, not
                // rounded.
                float seconds = Mathf.FloorToInt( GameManager.instance.duration );
                secondText.text = seconds.ToString();
                milliSecondText.text = Mathf.FloorToInt( ( GameManager.instance.duration - seconds) * 100 ).ToString("00");
            }

            // the speed up message phrases
            if ( levelupShown )
            {
                if (levelUpShownDuration <= 0)
                {
                    levelupShown = false;
                    levelUpPanel.hide();
                }
                else
                {
                    levelUpShownDuration -= Time.deltaTime;
                }
            }
        }
    }
}
