using System.Collections.Generic;
using UnityEngine;

using Data;

public class SampleBundle : MenuBase
{
    [SerializeField]
    private Transform cameraAnchor;
    [SerializeField]
    private Transform playerHolder;

    private Skeleton sampleSkeleton;
    [SerializeField]
    private PanelAnimatorMovement[] buttons;
    private HumanBaseData suggestedSkin;

    private bool needInit = true;

    public override void init()
    {
		Main.BackButtonHandler = Main.instance.initGame;
        // Points the shared camera at this screen's anchor for an orthographic preview.
        GameCamera.instance.transform.position = cameraAnchor.position;
        GameCamera.instance.transform.rotation = cameraAnchor.rotation;
        GameCamera.instance.cam.orthographicSize = 4;
        GameCamera.instance.cam.orthographic = true;
        GameCamera.instance.UpdateSky(cameraAnchor.position);
        RenderSettings.ambientLight = Color.black;
        GameData.muteSampleBundle = 5;//Limiting the amount of times player can play sample bundle (And get to the show sample bundle menu)

        GameCamera.instance.SetupCameraEffect(CameraEffect.None);

        base.init();

        // The preview skeleton is created on the first visit only and reused afterwards.
        if (needInit)
        {
            sampleSkeleton = Instantiate(Main.instance.skeletonBase);
            sampleSkeleton.transform.SetParent(playerHolder, false);
            sampleSkeleton.transform.localPosition = Vector3.zero;
            needInit = false;
        }


        //Generate random not unlocked bundle
        List<HumanBaseData> randomBundle = new List<HumanBaseData>();

        for (int i = 0; i < Main.instance.allCharacters.Length; i++)
        {
            HumanBaseData item = Main.instance.allCharacters[i];

            // Candidates are locked characters that are not the active skin.
            if (!item.Unlocked && Main.activeSkin.characterID != item.characterID)
                randomBundle.Add(item);
        }

		//Player have all the character already
		if (randomBundle.Count == 0)
		{
            // With no candidates, go straight to the game; the buttons are not shown.
            Main.instance.initGame();
            return;
        }
			
        // The int overload of Random.Range excludes the max, so the index stays within 0 to
        // Count-1.
        suggestedSkin = randomBundle[Random.Range(0, randomBundle.Count)];
        ApplySkin(sampleSkeleton, suggestedSkin);

        //Init buttons
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].init();
        }

        // Called by name, so renaming UpdateAnims breaks this without a compile error.
        Invoke("UpdateAnims", 1.0f);
    }

    //Ngecopy dari main juga
    //Fungsi : Update look skin dari skeleton yg mau diganti + update animasi  yg skinnya di ganti(Pake parameter skin)
    void ApplySkin(Skeleton skeleton, HumanBaseData skin)
    {
        skeleton.updateLooks(skin, false);
        skeleton.animator.applyRootMotion = skin.idleUseRootMotion;     //Buat avatar yg ga bs animaasi (besar, org bocah, dll.)
    }

    void UpdateAnims()
    {
        sampleSkeleton.animator.SetInteger("Animation_int", (int)sampleSkeleton.activeLookData.charSelectedAnim);
    }

    public void pickChar1()
    {
        //Reset remaining tries
        GameData.sampleBundleTriesLeft = Helpers.GameSettings.sampleBundleTriesNum;

        // Both activeSkin and sampleBundleSkin point at the suggested skin.
        Main.activeSkin = Main.sampleBundleSkin = suggestedSkin;

        GoogleAnalytics.Client.SendEventHit("sample_bundle_char_select", Main.activeSkin.characterID);

        Main.instance.initGame();
    }

    /// <summary>
    /// All three buttons pick the same suggested skin.
    /// </summary>
    public void pickChar2()
    {
        pickChar1();
    }

    public void pickChar3()
    {
        pickChar1();
    }
}
