/*
 * Runs the startup sequence. It keeps the screen awake, starts analytics tracking and listens for
 * a game-service login. It then fades a logo screen in and out and fades in the loading screen.
 * Finally it probes connectivity and loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class PreloaderScreen : MenuBase {


    [SerializeField]
    CanvasGroup gameLoadingScreen;
    [SerializeField]
    CanvasGroup syneNexLoadingScreen;

    void Start() {

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GoogleAnalytics.Client.StartTracking();

		UM_GameServiceManager.OnPlayerConnected += OnGameServiceConnected;

		StartCoroutine(ShowSyneNexLogo());
	}

	IEnumerator ShowSyneNexLogo() {
        syneNexLoadingScreen.alpha = 0;
        gameLoadingScreen.alpha = 0;

		syneNexLoadingScreen.gameObject.SetActive(true);
		gameLoadingScreen.gameObject.SetActive(false);

        // Alpha rises by deltaTime, so this fade-in takes about one second; the fade-out below
        // doubles the rate to about half a second.
        while(syneNexLoadingScreen.alpha < 1) {
            syneNexLoadingScreen.alpha += Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSeconds(2);

		while(syneNexLoadingScreen.alpha > 0) {
			syneNexLoadingScreen.alpha -= Time.deltaTime * 2;
			yield return null;
		}

		syneNexLoadingScreen.gameObject.SetActive(false);
		gameLoadingScreen.gameObject.SetActive(true);

		while(gameLoadingScreen.alpha < 1) {
			gameLoadingScreen.alpha += Time.deltaTime;
			yield return null;
		}

        Application.targetFrameRate = 1;
        StartCoroutine(SetupInitialization());
        yield break;

	}

    IEnumerator SetupInitialization()
    {
        //Check if there's internet connection when game is loading
        Helpers.GameSettings.haveInternetConnection = Advertisement.IsReady();
        // Ad readiness serves as the connectivity probe; a false result is retried once after one
        // second, and the second answer is kept.
        if (!Helpers.GameSettings.haveInternetConnection)
        {
            //We want to make sure it's really not connected because sometimes unity ads show adblock even though device is connected to internet
            yield return new WaitForSeconds(1);
            Helpers.GameSettings.haveInternetConnection = Advertisement.IsReady();
        }

        yield return new WaitForSeconds(1);

        // Loads the scene at build index 1 after one more second.
        SceneManager.LoadScene(1);

        yield break;
    }

    void OnGameServiceConnected()
    {
        Helpers.GameSettings.haveInternetConnection = true;
        // Unsubscribing means the flags are set only on the first connection.
        UM_GameServiceManager.OnPlayerConnected -= OnGameServiceConnected;

        Helpers.GameSettings.haveGameService = true;

    }
}
