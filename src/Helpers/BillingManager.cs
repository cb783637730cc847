/*
 * Connects to the in-app purchase client and unlocks each character whose product ID the store
 * reports as bought. Purchase and RestorePurchase do nothing until the connect callback sets
 * GameSettings.haveInApp. Otherwise they send the request and open Main's blocker, which the
 * purchase and restore callbacks later close. The shared isRestoreFlow flag marks a running
 * restore. While it is set, a purchase result still unlocks its character but is not logged to
 * analytics and leaves the blocker open for the restore callback.
 */
using UnityEngine;
using Fabric.Answers;

namespace Helpers
{
	/// <summary>
    /// Manage all UM billing processes
	/// </summary>
	public class BillingManager : MonoBehaviour 
	{
		private static BillingManager _instance;
		/// <summary>
		/// Before Start has run, or after the stored object is destroyed, this falls back to a
		/// scene search.
		/// </summary>
		public static BillingManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<BillingManager>();
				}
				return _instance;
			}
		}

        void Start()
        {
            _instance = this;
            
            UM_InAppPurchaseManager.Client.Connect();

            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
            UM_InAppPurchaseManager.Client.OnRestoreFinished += OnPurchasesRestoreFinishedAction;

            // Subscribed after Connect is called, so the handler only catches the connection
            // result if it arrives after Start returns.
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        }

        void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
        {
            // Unsubscribes so any later connection event does not reset haveInApp or re-scan
            // purchases.
            UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
            GameSettings.haveInApp = result.isSuccess;

            if(GameSettings.haveInApp)
                UpdatePurchases();
        }

        bool isRestoreFlow = false;
        void OnPurchasesRestoreFinishedAction(UM_BaseResult obj)
        {
            if(obj.IsSucceeded)
            {
                UpdatePurchases();
            }
            // Cleared even when the restore fails, so later purchase results are logged and close
            // the blocker again.
            isRestoreFlow = false;
            Main.instance.blocker.close();
        }

        public static void Purchase(HumanBaseData character)
        {
            if(!GameSettings.haveInApp)
                return;

            // The character ID is the store product ID; the result maps back through GetHumanData.
            UM_InAppPurchaseManager.Client.Purchase(character.characterID);
            Main.instance.blocker.init();
        }

        public void RestorePurchase()
        {
            if(!GameSettings.haveInApp)
                return;

            UM_InAppPurchaseManager.Client.RestorePurchases();
            isRestoreFlow = true;
            Main.instance.blocker.init();
        }

        /// product ID is character ID
        void OnPurchaseFlowFinishedAction(UM_PurchaseResult obj)
        {
            if(obj.isSuccess)
            {
                Debug.LogFormat("Purchase {0}", obj.product.id);

                HumanBaseData character = Main.instance.GetHumanData(obj.product.id);
                Data.GameData.UnlockCharacter(character);
                Main.instance.characterSelect.UpdatePurchaseUI(character.characterID);
            }

            // Outside a restore, each result is logged with its price, currency and success flag,
            // and it closes the blocker that Purchase opened.
            if(!isRestoreFlow)
            {
                Answers.LogPurchase(
                    (decimal) obj.product.ActualPriceValue, 
                    obj.product.CurrencyCode, 
                    obj.isSuccess);

                Main.instance.blocker.close();
            }
        }

        /// Updates Purchases according the the billed
        #region API Simulation Event Handlers

        void UpdatePurchases()
        {
            for(int i=0 ; i<Main.instance.allCharacters.Length ; ++i)
            {
                HumanBaseData character = Main.instance.allCharacters[i];

                if(UM_InAppPurchaseManager.Client.IsProductPurchased(character.characterID))
                {
                    Data.GameData.UnlockCharacter(character);
                    // too early to update UI 
                }
            }
            // The default character is unlocked whatever the store reports.
            Main.instance.defaultCharacter.Unlocked = true;
        }
        #endregion

	}
}
