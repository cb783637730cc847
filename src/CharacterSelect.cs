/*
 * Runs the character selection screen. init sets up an orthographic camera, and on its first call
 * only it spawns a preview skeleton and one button per character. Every call refreshes the lock
 * visuals on the buttons, scrolls toward the current character and shows that character through
 * updateCharSelection. That method swaps the preview, labels the action button and makes any
 * usable character active at once. SelectCharacter starts a game with a usable character, and
 * otherwise unlocks a social character or starts a purchase; purchaseGift spends coins and hands a
 * character to the unlock screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GoogleAnalytics;
using System.Collections.Generic;
using System;
using Helpers;
using UI;

public class CharacterSelect : MenuBase 
{
    private const int row = 1;

    private Skeleton skeleton;

    [SerializeField]
    private Transform cameraPos;
    [SerializeField]
    private Transform charObject;
    [SerializeField]
    private Material bgMaterial;

    [SerializeField]
    private Transform charTransform;
    [SerializeField]
    private Text charNameText;
    [SerializeField]
    private Color AvailableColor;
    [SerializeField]
    private Color UnavailableColor;

    [SerializeField]
    private Image SelectCharButton;
    [SerializeField]
    private Text selectCharText;
    [SerializeField]
    private Transform charSelectPanel;
    [SerializeField]
    private Text randomCharCostText;
    [SerializeField]
    private Image socialIcon;
    [SerializeField]
    private GameObject socialUI;

    [SerializeField]
    private Sprite twitterIcon;
    [SerializeField]
    private Sprite facebookIcon;

    private HumanBaseData activeSkin = null;


    [SerializeField]
    private Color commonColor = Color.white;
    [SerializeField]
    private Color rareColor = Color.white;
    [SerializeField]
    private Color epicColor = Color.white;
    [SerializeField]
    private Color legendaryColor = Color.white;

     [SerializeField]
    private PanelAnimatorMovement[] nameAnims;

    private HumanBaseData currentSkin = null;
    [SerializeField]
    private PanelAnimator characterExtraDesc;

    [SerializeField]
    private GameObject restorePurchase;


    [SerializeField]
    private UI.CharacterSelectButton characterSelectPrefab;
    [SerializeField]
    private Transform characterSelectButtonHolder;
    [SerializeField]
    private ScrollRect charSelectScroll;
    [SerializeField]
    private Material grayscaleMaterial;

    /// <summary>
    /// Guards the one-time creation of the skeleton and buttons, so later visits reuse them.
    /// </summary>
    private bool needInit = true;
    [SerializeField]
    private List<UI.CharacterSelectButton> charButtons = new List<UI.CharacterSelectButton>();
    private Vector2 offset = Vector3.zero;

    private void Start()
    {
        randomCharCostText.text = GameSettings.giftCost.ToString();
    }

    public override void init()
    {
        base.init();
        RenderSettings.ambientLight = Color.grey;
        GameCamera.instance.cam.orthographic = true;
        GameCamera.instance.cam.orthographicSize = 4.5f;
        GameCamera.instance.UpdateSky(cameraPos.position);
        GameCamera.instance.transform.position = cameraPos.position;
        GameCamera.instance.transform.rotation = cameraPos.rotation;
        charNameText.font = selectCharText.font = Localization.LanguangeManager.ActiveLanguange.defaultFont;

        if (needInit)
        {
            // Falls back to the first character when nothing is active yet.
            if (Main.activeSkin == null)
                currentSkin = Main.instance.allCharacters[0];
            else
                currentSkin = Main.activeSkin;

            // load skin prefab
            skeleton = Instantiate(Main.instance.skeletonBase);
            skeleton.transform.SetParent(charTransform, false);
            skeleton.transform.localPosition = Vector3.zero;
            skeleton.transform.localRotation = Quaternion.identity;

            for (int i = 0; i < Main.instance.allCharacters.Length; i++)
            {
                HumanBaseData skinData = Main.instance.allCharacters[i];

                UI.CharacterSelectButton button = Instantiate(characterSelectPrefab);
                button.LoadSkin(skinData);
                button.transform.SetParent(characterSelectButtonHolder, false);

                charButtons.Add(button);
            }
            needInit = false;
        }

        for (int i = 0; i < charButtons.Count; i++)
        {
            UI.CharacterSelectButton button = charButtons[i];

            if (CheckCharUnlocked(button.data))
            {
                button.profilePicture.material = null;
                button.padlock.SetActive(false);
            }
            else 
            {
                // Each locked button is moved to the end in list order, so unlocked buttons come
                // first and locked ones follow, and each group keeps its list order.
                button.transform.SetAsLastSibling();
                button.profilePicture.material = grayscaleMaterial;
                button.padlock.SetActive(true);
            }

            // With no active skin yet, the fallback skin chosen above is the one shown.
            if (button.data.characterID == (Main.activeSkin ?? currentSkin).characterID)
            {
                StartCoroutine(ScrollToButton(button));
            }
        }
        updateCharSelection(Main.activeSkin ?? currentSkin);

        // disable extra info
        characterExtraDesc.gameObject.SetActive(false);

        GameCamera.instance.SetupCameraEffect(CameraEffect.None);

        // The panel stays level when the language uses the outline shader; otherwise it is tilted
        // 10 degrees about z.
        if (Localization.LanguangeManager.ActiveLanguange.outlineShader)
        {
            charSelectPanel.transform.rotation = Quaternion.identity;
        }
        else
        {
            charSelectPanel.transform.eulerAngles = Vector3.forward * 10;
        }

        restorePurchase.SetActive(false);
    }

    /// <summary>
    /// A null argument means the active skin. The preview is rebuilt only when the character
    /// changes or no look has loaded yet, and it is hidden while updateLooks runs.
    /// </summary>
    public void updateCharSelection(HumanBaseData data)
    {
        if (data == null)
        {
            data = Main.activeSkin;
        }


        if (currentSkin != data || skeleton.activeLookData == null)
        {
            skeleton.gameObject.SetActive(false);
            currentSkin = data;
            // update character prefab
            skeleton.updateLooks(currentSkin);
            skeleton.gameObject.SetActive(true);
            skeleton.animator.SetInteger("Animation_int", (int)currentSkin.charSelectedAnim);
            skeleton.animator.applyRootMotion = currentSkin.idleUseRootMotion;

            skeleton.transform.localPosition = Vector3.zero;
            skeleton.transform.localRotation = Quaternion.identity;
        }

        characterExtraDesc.hide();
        socialUI.SetActive(false);
        selectCharText.gameObject.SetActive(false);

        // Browsing to a usable character makes it Main.activeSkin at once, without pressing start.
        if (CheckCharUnlocked(currentSkin))
        {
            Main.activeSkin = currentSkin;

            selectCharText.gameObject.SetActive(true);
            selectCharText.text = Localization.LanguangeManager.getTranslation("start_game");
        }
        else
        {
            // A locked social character shows its network icon in place of the purchase label.
            switch (currentSkin.characterID)
            {
                // twitter
                case "twitter_guy":
                    socialIcon.sprite = twitterIcon;
                    socialUI.SetActive(true);
                    break;
                // facebook
                case "facebook_guy":
                    socialIcon.sprite = facebookIcon;
                    socialUI.SetActive(true);
                    break;

                default:
                    selectCharText.gameObject.SetActive(true);
                    selectCharText.text = Localization.LanguangeManager.getTranslation("purchase");
                    break;
            }
        }

        
        charNameText.text = Localization.LanguangeManager.getTranslation(string.Format("{0}_name", currentSkin.characterID));

        // Common, Free and any other rarity without its own case use commonColor.
        switch (currentSkin.rarity)
        {
            case CharacterRarity.Common:
            default:
                charNameText.color = commonColor;
                break;
            case CharacterRarity.Rare:
                charNameText.color = rareColor;
                break;
            case CharacterRarity.Epic:
                charNameText.color = epicColor;
                break;
            case CharacterRarity.Legendary:
                charNameText.color = legendaryColor;
                break;
        }

        UIManager.ShowPanels(nameAnims);
    }

    /// <summary>
    /// A character is usable when owned, when free in the active season, or when its rarity is
    /// Free.
    /// </summary>
    private bool CheckCharUnlocked(HumanBaseData charData)
    {
        return charData.Unlocked || HavePromo(charData) || charData.rarity == CharacterRarity.Free;
    }

    /// <summary>
    /// Uses the same test as CheckCharUnlocked. A social character is unlocked as its page opens
    /// and the view is refreshed; any other locked character goes to BillingManager.Purchase.
    /// </summary>
    public void SelectCharacter()
    {
        if (currentSkin.Unlocked || HavePromo(currentSkin) || currentSkin.rarity == CharacterRarity.Free)
        {
            Main.selectedSkin = currentSkin;

            Main.activeSkin = currentSkin;
            GoogleAnalytics.Client.SendEventHit("character_select_char_select", Main.activeSkin.characterID);

            Data.GameData.saveData();
            Main.instance.initGame();
        }
        else
        {
            switch (currentSkin.characterID)
            {
                // twitter
                case "twitter_guy":
                    GoogleAnalytics.Client.SendEventHit("IAPEvent", "SocialCharacter", currentSkin.characterID);
                    Data.GameData.UnlockCharacter(currentSkin);
                    Application.OpenURL("https://twitter.example/examplestudio");
                    updateCharSelection(currentSkin);
                    break;
                // facebook
                case "facebook_guy":
                    GoogleAnalytics.Client.SendEventHit("IAPEvent", "SocialCharacter", currentSkin.characterID);
                    Data.GameData.UnlockCharacter(currentSkin);
                    Application.OpenURL("https://facebook.example/examplegame/");
                    updateCharSelection(currentSkin);
                    break;
                default:
                    GoogleAnalytics.Client.SendEventHit("IAPEvent", "PurchasePreview", currentSkin.characterID);
                    BillingManager.Purchase(currentSkin);
                    break;
            }
        }
    }

    /// <summary>
    /// Removes the grayscale from the matching button, and refreshes the preview only if this
    /// screen is active and showing that character.
    /// </summary>
    public void UpdatePurchaseUI(string charIDPurchased)
    {
        for (int i = 0; i < charButtons.Count; i++)
        {
            UI.CharacterSelectButton button = charButtons[i];
            if (button.data.characterID == charIDPurchased)
            {
                button.profilePicture.material = null;
            }
        }

        if (gameObject.activeSelf && currentSkin != null && currentSkin.characterID == charIDPurchased)
        {
            updateCharSelection(currentSkin);
        }
    }

    /// <summary>
    /// Does nothing without enough coins. Otherwise it clears the back handler before the reveal
    /// and deducts the cost. It then draws a unique character while the owned count is at most
    /// GameSettings.uniqueCharacterCount, and a random one after that.
    /// </summary>
    public void purchaseGift()
    {
        if (Data.GameData.money >= GameSettings.giftCost)
        {
            Main.BackButtonHandler = null;
            Main.instance.addMoney(-GameSettings.giftCost);

            if (Data.GameData.unlockedCharsID.Count <= GameSettings.uniqueCharacterCount)
            {
                Main.instance.charUnlockScreen.unlock(Main.instance.getUniqueCharacter(Main.activeSkin));
            }
            else
            {
                Main.instance.charUnlockScreen.unlock(Main.instance.getRandomCharacter(Main.activeSkin));
            }
        }
    }

    /// <summary>
    /// True only when the character has a season and that season is the active one.
    /// </summary>
    private bool HavePromo(HumanBaseData humanData )
    {
        if (humanData.freeToUseSeason == Data.Season.None || Main.instance.activeSeason == null)
        {
            return false;
        }
        else
        {
            if (Main.instance.activeSeason.SeasonID == humanData.freeToUseSeason)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For 0.3 s, nudges the scroll each frame by the button's horizontal offset times 0.00005,
    /// clamped to ±0.3. An offset of 2000 moves it 0.1 per frame, and 6000 or more hits the cap.
    /// The offset is read again every frame, so the steps shrink as the gap closes.
    /// </summary>
    private IEnumerator ScrollToButton(UI.CharacterSelectButton button)
    {
        float duration = 0.3f;
        while (duration > 0)
        {
            duration -= Time.deltaTime;
            charSelectScroll.horizontalNormalizedPosition += Mathf.Clamp((button.transform.position.x - charSelectScroll.transform.position.x) * 0.00005f, -0.3f, 0.3f);

            yield return null;
        }
    }
}

/// <summary>
/// Maps whole-number cell coordinates to a position. Setting X stores X × 5 and setting Y stores Y
/// × 6.5 − 3, so cell (2,1) sits at (10, 3.5, 0).
/// </summary>
class Grid
{
    public const float GRID_X_DISTANCE = 5f;
    public const float GRID_Y_DISTANCE = 6.5f;     

    int m_x;
    int m_y;
    Vector3 m_pos = Vector3.zero;

    public override string ToString()
    {
        return string.Format("{0},{1}", m_x, m_y);
    }   

    public int X { get { return m_x; } set { m_pos.x = value * GRID_X_DISTANCE; m_x = value;  } }
    public int Y { get { return m_y; } set { m_pos.y = value * GRID_Y_DISTANCE - 3f; m_y = value; } }
    public Vector3 Pos { get { return m_pos; } }
}
