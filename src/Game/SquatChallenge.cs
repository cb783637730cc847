/*
 * Runs a timed squat duel between the player's character and an animated opponent, then pays out
 * coins. init places the camera and character and shows the start menu. GameStart resets the
 * scores and a 30-second timer, and hooks the animators' SquatAnimationEvent behaviours to the two
 * completion callbacks. Update drives both animators each frame: the player goes up while a touch
 * is held, and the opponent moves after a random delay. The round ends once time is up and the
 * scores differ. Squats are counted only from animation events, and backToMenu credits whatever
 * reward was reached.
 */
using UnityEngine;
using System.Collections;
using Helpers;
using Data;
using UnityEngine.UI;
using AnimationEvent;


namespace Game
{
    public class SquatChallenge : MonoBehaviour
    {
        [SerializeField] UI.BaseManagementScreen baseManagementScreen;
        [SerializeField] Transform cameraPosition;
        [SerializeField] Transform characterPosition;
        [SerializeField] GameObject mapObject;
        [SerializeField] Animator Opponent;

        [SerializeField] SpriteRenderer alertSprite;
        [SerializeField] PanelAnimatorMovement[] squatMenu;
        [SerializeField] PanelAnimatorMovement[] squatGameMenu;
        [SerializeField] PanelAnimatorMovement[] squatEndGameMenu;

        [SerializeField] Text timerText;
        [SerializeField] Text playerScoreText;
        [SerializeField] Text opponentScoreText;
        [SerializeField] Text squatRewardText;
        [SerializeField] Text rewardResultText;

        [SerializeField] PanelAnimator m_resultAnim;
        [SerializeField] PanelAnimator m_watchVideoAnim;


        /// <summary>
        /// Seconds left in the round; GameStart sets it to 30, and it is clamped to 0 while a tie
        /// keeps the round going.
        /// </summary>
        float timer;

        int playerNumSquat;
        int opponentNumSquat;

        /// <summary>
        /// Seconds the opponent waits before reacting to its last animation event; while it is
        /// positive, goUpOpponent keeps its previous value.
        /// </summary>
        float opponentReactionDelay;

        bool goUpOpponent;
        float dropSpeedPlayer = 1;
        /// <summary>
        /// True after an up event, so the next up only counts once a down event has cleared it;
        /// GameStart sets it true, so an up before the first full squat scores nothing.
        /// </summary>
        bool needDownPlayer = true;
        float dropSpeedOpponent = 1;
        /// <summary>
        /// Mirrors the opponent's last event: true after an up event, which makes Update send it
        /// down, and false after a down event, which sends it back up.
        /// </summary>
        bool needDownOpponent = true;

        /// <summary>
        /// Guards Counting so that only one counting loop runs at a time.
        /// </summary>
        bool coinCounting;
        int currentReward;
        /// <summary>
        /// Coins credited by backToMenu: 0 after a loss, GameSettings.RewardSquat after a win, and
        /// 10 once an ad finishes.
        /// </summary>
        int targetReward;
        AdsOptions adsOption = new AdsOptions();
        bool gameStarted;

        public void init()
        {
            GameCamera.instance.transform.position = cameraPosition.position;
            GameCamera.instance.transform.rotation = cameraPosition.rotation;

            baseManagementScreen.characterSkeleton.transform.position = characterPosition.position;
            baseManagementScreen.characterSkeleton.transform.rotation = characterPosition.rotation;
            baseManagementScreen.characterSkeleton.animator.SetInteger("Animation_int", 0);

            Opponent.SetInteger("Animation_int", 0);

            gameStarted = false;

            gameObject.SetActive(true);
            mapObject.SetActive(true);
            alertSprite.gameObject.SetActive(false);
            for (int i = 0; i < squatGameMenu.Length; i++)
            {
                squatGameMenu[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < squatEndGameMenu.Length; i++)
            {
                squatEndGameMenu[i].gameObject.SetActive(false);
            }

            m_watchVideoAnim.gameObject.SetActive(false);
            m_resultAnim.gameObject.SetActive(false);

            UIManager.ShowPanels(squatMenu);
        }

        public void GameStart()
        {
            UIManager.HidePanels(squatMenu);
            UIManager.ShowPanels(squatGameMenu);
            needDownPlayer = true;
            playerNumSquat = 0;
            opponentNumSquat = 0;
            targetReward = 0;
            currentReward = 0;
            // The opponent's first move waits a random 0 to 0.2 seconds.
            opponentReactionDelay = Random.value * 0.2f;
            timer = 30;

            gameStarted = true;

            // Trigger is assigned rather than added to, so calling GameStart again replaces the
            // callbacks instead of stacking them.
            AddSquatTriggers(baseManagementScreen.characterSkeleton.animator, PlayerSquatComplete);
            AddSquatTriggers(Opponent, OpponentSquatComplete);

            Opponent.SetInteger("Animation_int", 48); //squat
            Opponent.SetFloat("randomValue", 1);
            baseManagementScreen.characterSkeleton.animator.SetInteger("Animation_int", 48); //squat
            baseManagementScreen.characterSkeleton.animator.SetFloat("randomValue", 1);

            opponentScoreText.text = playerScoreText.text = "0";
        }

        void Start()
        {
            adsOption.onAdsCompletedSuccess = OnAdsShown;
            adsOption.source = AdsSource.SquatGame;
        }

        void Update()
        {
            if (gameStarted)
            {
                // Holding any touch means standing up; releasing lets the character squat down.
                bool isUp = Input.touchCount > 0;


                // Once the delay has run out, the opponent heads up after a down event and down
                // after an up event.
                if (opponentReactionDelay <= 0)
                {
                    goUpOpponent = !needDownOpponent;
                }
                else
                {
                    opponentReactionDelay -= Time.deltaTime;
                }


                Opponent.SetBool("squatUp", goUpOpponent);

                baseManagementScreen.characterSkeleton.animator.SetBool("squatUp", isUp);

                timer -= Time.deltaTime;
                if (timer <= 0)
                {

                    // A tie ends nothing: timer is clamped to 0 below and checked again next
                    // frame, so the round runs on until one side breaks the tie.
                    if (playerNumSquat != opponentNumSquat)
                    {
                        bool won = playerNumSquat > opponentNumSquat;
                        Opponent.SetBool("squatUp", false);
                        baseManagementScreen.characterSkeleton.animator.SetBool("squatUp", false);
                        baseManagementScreen.characterSkeleton.animator.SetInteger("Animation_int", won ? (int)Player.IdleType.Victory : (int)Player.IdleType.SitOnGround);
                        Opponent.SetInteger("Animation_int", won ? (int)Player.IdleType.SitOnGround : (int)Player.IdleType.Victory);

                        UIManager.ShowPanels(squatEndGameMenu);

                        // Only scores above 15 squats are sent to the leaderboard.
                        if (playerNumSquat > 15)
                        {
                            GameServicesManager.SubmitScore(GameSettings.LeaderboardSquatsID, playerNumSquat);
                        }
                        gameStarted = false;
                        alertSprite.gameObject.SetActive(false);
                        rewardResultText.text = Localization.LanguangeManager.getTranslation(won ? "you_win" : "you_lose");

                        // A loss skips the reward, leaving targetReward at the 0 set by GameStart.
                        if (won)
                        {
                            AudioManager.instance.playSfx2D(AudioManager.instance.taskCompleted, transform);
                            UIManager.ShowPanels(m_resultAnim);
                            UIManager.ShowPanels(m_watchVideoAnim);

                            targetReward = GameSettings.RewardSquat;
                            currentReward = 0;
                            squatRewardText.text = " 0";
                            StartCoroutine(Counting());
                        }
                    }


                    timer = 0;
                }

                timerText.text = ((int)timer).ToString();
            }
        }

        /// <summary>
        /// Called by the player's SquatAnimationEvent behaviours with true for an up event and
        /// false for a down event. A point counts only for an up that follows a down; an up while
        /// needDownPlayer is still set plays the invalid sound instead. Either way an up sets
        /// needDownPlayer, so each down allows at most one point.
        /// </summary>
        void PlayerSquatComplete(bool isSquatUp)
        {
            if (!gameStarted) return;
            if (isSquatUp)
            {
                if (needDownPlayer)
                {
                    AudioManager.instance.playSfx2D(AudioManager.instance.taskCollectInvalid, transform);
                }
                else
                {
                    playerNumSquat++;
                    AudioManager.instance.playSfx2D(AudioManager.instance.taskCollect, transform);
                    baseManagementScreen.characterSkeleton.animator.SetFloat("randomValue", Random.Range(0.9f, 1.1f));
                    playerScoreText.text = playerNumSquat.ToString();
                }
                needDownPlayer = true;
            }
            else
            {
                needDownPlayer = false;
            }
            // The alert is shown after a down event and hidden after an up event.
            alertSprite.gameObject.SetActive(!isSquatUp);
        }

        void AddSquatTriggers(Animator anim, System.Action<bool> action)
        {

            var squatEvents = anim.GetBehaviours<SquatAnimationEvent>();


            for (int i = 0; i < squatEvents.Length; i++)
            {
                squatEvents[i].Trigger = action;
            }
        }

        /// <summary>
        /// opponentLoosing is read before the increment, so it reflects the score before this
        /// squat. While behind, the opponent gets randomValue between 1 and 1.2 and a reaction
        /// delay under 0.23 s; otherwise it gets 0.9 to 1 and a delay of up to 0.5 s.
        /// </summary>
        void OpponentSquatComplete(bool isSquatUp)
        {
            Debug.Log("Opponent " + isSquatUp);
            bool opponentLoosing = opponentNumSquat < playerNumSquat;

            if (isSquatUp && !needDownOpponent && gameStarted)
            {
                opponentNumSquat++;
                opponentScoreText.text = opponentNumSquat.ToString();
                if (opponentLoosing)
                {
                    Opponent.SetFloat("randomValue", Random.Range(1f, 1.2f));
                }
                else
                {
                    Opponent.SetFloat("randomValue", Random.Range(0.9f, 1f));
                }
            }

            // Updated even after the round has ended, unlike the score.
            needDownOpponent = isSquatUp;
            opponentReactionDelay = opponentLoosing ? Random.value * 0.23f : Random.value * 0.5f;
        }

        /// <summary>
        /// Credits targetReward and saves, then restores the idle animations and the start menu;
        /// the cash sound plays only when the player is ahead.
        /// </summary>
        public void backToMenu()
        {
            if (playerNumSquat > opponentNumSquat)
            {
                AudioManager.instance.playSfx2D(AudioManager.instance.cashRegister, transform);
            }

            baseManagementScreen.characterSkeleton.animator.SetInteger("Animation_int", 0);
            Opponent.SetInteger("Animation_int", 0);

            Main.instance.addMoney(targetReward);
            GameData.saveData();

            UIManager.HidePanels(squatEndGameMenu);
            UIManager.HidePanels(squatGameMenu);
            UIManager.HidePanels(m_resultAnim);
            UIManager.HidePanels(m_watchVideoAnim);
            UIManager.ShowPanels(squatMenu);
        }

        public void ShowVideoAds()
        {
            AdsManager.Instance.showAds(adsOption);
        }

        /// <summary>
        /// Replaces targetReward with 10 rather than adding to it, and starts Counting again. If a
        /// count is already running, the new coroutine exits at once, and the running loop picks up
        /// the new target on its next check.
        /// </summary>
        void OnAdsShown()
        {
            AudioManager.instance.playSfx2D(AudioManager.instance.cashRegister, transform);
            m_watchVideoAnim.hide();
            targetReward = 10;
            StartCoroutine(Counting());
        }

        /// <summary>
        /// Raises currentReward by one per frame until it reaches targetReward, showing each value
        /// in squatRewardText. For example, a target of 10 takes ten frames from 0. It never lowers
        /// the count.
        /// </summary>
        IEnumerator Counting()
        {
            if (!coinCounting)
            {
                coinCounting = true;
                var wait = new WaitForEndOfFrame();
                while (currentReward < targetReward)
                {
                    currentReward++;
                    squatRewardText.text = string.Format(" {0}", currentReward);
                    yield return wait;
                }
                coinCounting = false;
            }
        }

        public void ShowLeaderboard()
        {
            GameServicesManager.ShowLeaderboard(GameSettings.LeaderboardSquatsID);
        }
    }
}
