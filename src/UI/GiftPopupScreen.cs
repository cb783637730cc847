/*
 * Decides whether to show the free-gift popup and keeps the coin amount for the later opening.
 * `CheckGiftPopup` shows the panel only after the tutorial and once the gift wait has elapsed;
 * otherwise it hides the object. `AcceptGiftConfirm` hides the panel, and `TriggerCashOpening`
 * passes the stored amount on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GiftPopupScreen : MonoBehaviour
    {
        [SerializeField]
        private PanelAnimator panel;
        private int numCoin;

        public void CheckGiftPopup()
        {

            if (Data.GameData.tutorialCompleted)
            {
                // The elapsed ticks are divided as whole numbers, so partial seconds are dropped.
                // For example, a wait of 3600 with 3700.9 s elapsed gives 3600 − 3700 = −100, so
                // the gift is due.
                float duration = Data.GameData.nextGiftDuration - ( System.DateTime.UtcNow.Ticks - Data.GameData.timeStartToNextGift.Ticks) / System.TimeSpan.TicksPerSecond;

                if (duration <= 0)
                {
                    // The gift value is fetched and stored before the panel animates in.
                    InitGiftPopup(Data.GameData.getFreeGiftValue());
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }

            }
            else
            {
                gameObject.SetActive(false);
            }

        }

        private void InitGiftPopup(int value)
        {
            numCoin = value;
            panel.init();
        }

        public void AcceptGiftConfirm()
        {
            panel.hide();
        }

        public void TriggerCashOpening()
        {
            // Uses the amount stored by `InitGiftPopup`; before any popup it is still 0.
            Main.instance.initCoinOpening( numCoin );
        }

    }
}
