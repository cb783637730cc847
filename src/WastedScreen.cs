using UnityEngine;
using UnityEngine.UI;
using Data;
using Helpers;

/// <summary>
/// End of a run: stops the recording, counts the play and the sample-bundle tries, keeps the best
/// time, shows the run's time, best time and coins, submits the score and saves.
/// </summary>
public class WastedScreen : MenuBase
{
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private Text bestTimeText;
    [SerializeField]
    private Text coinText;

    public override void init()
    {
        base.init();
        Main.BackButtonHandler = Continue;

        GameManager game = GameManager.instance;
        game.EndRecording();

        GameData.numPlay++;
        if (GameData.muteSampleBundle > 0)
            GameData.muteSampleBundle--;

        // A sample skin lasts its tries, then the selected skin comes back.
        if (Main.sampleBundleSkin != null && --GameData.sampleBundleTriesLeft <= 0)
        {
            GameData.sampleBundleTriesLeft = 0;
            Main.sampleBundleSkin = null;
            Main.activeSkin = Main.selectedSkin;
        }

        if (game.duration > GameData.bestTimer)
            GameData.bestTimer = game.duration;

        timeText.text = Main.getTimerString(game.duration);
        bestTimeText.text = Main.getTimerString(GameData.bestTimer);
        coinText.text = game.coinEarned.ToString();

        GameServicesManager.SubmitScore(GameSettings.LeaderboardRunningID, game.duration);
        GameData.saveData();
    }

    /// <summary>
    /// The sample-bundle offer, else the next run. The rate prompt has no callback for its caller,
    /// so when it may be asked it opens over the next run, whose input the blocker holds until
    /// the answer.
    /// </summary>
    public void Continue()
    {
        if (GameData.haveSampleBundle())
        {
            Main.instance.initSampleBundle();
            return;
        }
        if (GameData.canShowRate())
            NativeRate.Init();
        Main.instance.initGame();
    }
}
