/*
 * Shows a localized native rate dialog and stores the player's answer. Init builds the popup from
 * five translated strings, sets the store IDs from packageName, hooks OnRatePopUpClose and opens
 * Main's blocker. OnResultEnjoyGame builds the same popup when given YES and does nothing for NO.
 * OnRatePopUpClose closes the blocker and clears askForRate for RATED or DECLINED. It then saves
 * the game data.
 */
namespace Helpers
{
public class NativeRate
{
	public NativeRate ()
	{}

    /// <summary>
    /// Rate Main entrance
    /// This function always calls the current rate dialog
    /// Some controls are made by the caller, make sure the condition to call is right
    /// </summary>
    public static void Init()
    {
        MobileNativeRateUs popUp = new MobileNativeRateUs(Localization.LanguangeManager.getTranslation("ask_rate_title"),
                    Localization.LanguangeManager.getTranslation("ask_rate_content"),
                    Localization.LanguangeManager.getTranslation("ask_rate_yes"),
                    Localization.LanguangeManager.getTranslation("ask_rate_later"),
                    Localization.LanguangeManager.getTranslation("ask_rate_no"));

        popUp.SetAndroidAppUrl("market://details?id=" + GameSettings.packageName);
        popUp.SetAppleId(GameSettings.packageName);

        //subscribe for popup callback event:
        popUp.OnComplete += OnRatePopUpClose;

        popUp.Start();

        // The blocker opened here is closed in OnRatePopUpClose when the dialog completes.
        Main.instance.blocker.init();
    }

    static void OnResultEnjoyGame (MNDialogResult result)
	{
		switch(result)
		{
		case MNDialogResult.YES:
			MobileNativeRateUs popUp = new MobileNativeRateUs(Localization.LanguangeManager.getTranslation("ask_rate_title"),
				Localization.LanguangeManager.getTranslation("ask_rate_content"),
				Localization.LanguangeManager.getTranslation("ask_rate_yes"),
				Localization.LanguangeManager.getTranslation("ask_rate_later"),
				Localization.LanguangeManager.getTranslation("ask_rate_no"));

			popUp.SetAndroidAppUrl("market://details?id=" + GameSettings.packageName);
			popUp.SetAppleId(GameSettings.packageName);

                //subscribe for popout callback event:
            popUp.OnComplete += OnRatePopUpClose;
                    
            popUp.Start();
            break;

        case MNDialogResult.NO:
            break;
        }
    }

    static void OnRatePopUpClose (MNDialogResult result) 
	{
		Main.instance.blocker.close();

        //parsing result
        switch(result) 
		{
		case MNDialogResult.RATED:
			Data.GameData.askForRate = false;
			break;

		case MNDialogResult.REMIND:
			// REMIND leaves askForRate set, so the caller may show the dialog again later.
			break;

		case MNDialogResult.DECLINED:
			Data.GameData.askForRate = false;
			break;
		}

		// Data is saved after every result, including REMIND.
		Data.GameData.saveData ();
	}

}
}
