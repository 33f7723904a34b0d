/*
 * Drives the workshop panel where the player previews and selects a rocket skin. Start subscribes
 * nine handlers to purchase and reward-video events, fills the labels, copies the saved skin into
 * chosenRocketType and draws the buttons; Close removes the same handlers and destroys the panel.
 * Tapping a skin always rebuilds the preview rocket, but it writes and saves the global skin only
 * when IsSkinAvailable allows it. The purchase and reward handlers apply and save a skin only when
 * the event matches the skin still being previewed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkshopPanelScript : MonoBehaviour
{
	public Text titleText;

	public Text rocketSkinText;
   
    public Button usualSkinButton;
    public Text usualSkinText;

    public Button cosmicSkinButton;
    public Text cosmicSkinText;

    public Button telekineticSkinButton;
    public Text telekineticSkinText;

    public Button rainbowSkinButton;
    public Text rainbowSkinText;

    public Button steamSkinButton;
    public Text steamSkinText;

    public Button angelSkinButton;
    public Text angelSkinText;

    /// <summary>
    /// Skin currently previewed in the panel; it can differ from global.rocketSkin when the player
    /// taps a skin that is neither owned nor on trial. setButtons and every click and event handler
    /// branch on it.
    /// </summary>
    public RocketSkin chosenRocketType;



    public Text CosmicSkinRequirementsText;

    public Button WatchVideoToTrySkinButton;

    public Button BuySkinButton;

    /// <summary>
    /// Highlight image that SetSkinButtonActive moves vertically so it sits behind the chosen skin
    /// button.
    /// </summary>
    public RectTransform bckgChosenImageRT;

    void Start ()
    {
		GameController.instance.purchaser.OnTelekineticSkinBought += OnTelekineticSkinBought;
		GameController.instance.purchaser.OnRainbowSkinBought += OnRainbowSkinBought;
		GameController.instance.purchaser.OnSteamSkinBought += OnSteamSkinBought;
		GameController.instance.purchaser.OnAngelSkinBought += OnAngelSkinBought;
		GameController.instance.gma.OnRewardCSReceived += OnRewardCSReceived;
		GameController.instance.gma.OnRewardTSReceived += OnRewardTSReceived;
		GameController.instance.gma.OnRewardRSReceived += OnRewardRSReceived;
		GameController.instance.gma.OnRewardSSReceived += OnRewardSSReceived;
		GameController.instance.gma.OnRewardASReceived += OnRewardASReceived;
		// setButtons reads chosenRocketType, so the saved skin has to be copied in before the
		// buttons are drawn.
		setStrings ();
		chosenRocketType = GameController.instance.global.rocketSkin;
		setButtons ();
    }

    /// <summary>
    /// Starts a purchase for the previewed paid skin. Only the telekinetic, rainbow, steam and
    /// angel skins can be bought here; UsualSkin and CosmicSkin fall through to the last branch,
    /// which logs and toasts an error instead.
    /// </summary>
    public void BuySkinButtonClicked()
    {
        MusicManager.instance.audioClick.Play();
        if (chosenRocketType == RocketSkin.TelekineticSkin)
        {
            GameController.instance.BTS();
        }
        else
        {
            if (chosenRocketType == RocketSkin.RainbowSkin)
            {
                GameController.instance.BRS();
            }
            else
            {
                if (chosenRocketType == RocketSkin.SteamSkin)
                {
                    GameController.instance.BSS();
                }
                else
                {
                    if (chosenRocketType == RocketSkin.AngelSkin)
                    {
                        GameController.instance.BAS();
                    }
                    else
                    {
                        Debug.Log("Wrong rocket skin: " + chosenRocketType);
                        Toast.ShowAppend("Wrong rocket skin: " + chosenRocketType, 3f, false);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requests a reward video for a trial of the previewed skin and logs an analytics event naming
    /// it. CosmicSkin is handled here but not in BuySkinButtonClicked, while UsualSkin reaches the
    /// error branch.
    /// </summary>
    public void WatchVideoToTrySkinButtonClicked()
    {
        MusicManager.instance.audioClick.Play();
        if (chosenRocketType == RocketSkin.TelekineticSkin)
        {
            GameController.instance.ShowRewardVideo(GMA.AdRewardType.TS);
			GameController.instance.gaLogEvent ("RewardVideo", "Called to try TS");
        }
        else
        {
            if (chosenRocketType == RocketSkin.RainbowSkin)
            {
                GameController.instance.ShowRewardVideo(GMA.AdRewardType.RS);
				GameController.instance.gaLogEvent ("RewardVideo", "Called to try RS");
            }
            else
            {
				if (chosenRocketType == RocketSkin.CosmicSkin)
				{
					GameController.instance.ShowRewardVideo (GMA.AdRewardType.CS);
					GameController.instance.gaLogEvent ("RewardVideo", "Called to try CS");
				}
				else
				{
                    if (chosenRocketType == RocketSkin.SteamSkin)
                    {
                        GameController.instance.ShowRewardVideo(GMA.AdRewardType.SS);
                        GameController.instance.gaLogEvent("RewardVideo", "Called to try SS");
                    }
                    else
                    {
                        if (chosenRocketType == RocketSkin.AngelSkin)
                        {
                            GameController.instance.ShowRewardVideo(GMA.AdRewardType.AS);
                            GameController.instance.gaLogEvent("RewardVideo", "Called to try AS");
                        }
                        else
                        {
                            Debug.Log("Wrong rocket skin: " + chosenRocketType);
                            Toast.ShowAppend("Wrong rocket skin: " + chosenRocketType, 3f, false);
                            return;
                        }
                    }
				}
			}
        }
    }

	/// <summary>
	/// Runs whichever skin is being previewed: the buttons are redrawn first so a Buy button can
	/// disappear. The skin is applied and saved only if the bought skin is the one still being
	/// previewed and it is owned or on trial. The rainbow, steam and angel handlers below follow
	/// the same pattern with their own flags.
	/// </summary>
	public void OnTelekineticSkinBought()
	{
		setButtons ();
        if (chosenRocketType == RocketSkin.TelekineticSkin)//not sure if need (maybe not but let the condition be here)
        {
			if (GameController.instance.global.TSB || GameController.instance.trTSActive)//not sure if need (maybe not but let the condition be here)
            {
                SetGlobalRocketSkin(RocketSkin.TelekineticSkin);
                Global.Save(GameController.instance.global, true, true);
			}
		}
	}

	public void OnRainbowSkinBought()
	{
		setButtons ();
        if (chosenRocketType == RocketSkin.RainbowSkin)//not sure if need (maybe not but let the condition be here)
        {
			if (GameController.instance.global.RSB || GameController.instance.trRSActive) //not sure if need (maybe not but let the condition be here)
            {
                SetGlobalRocketSkin(RocketSkin.RainbowSkin);
                Global.Save(GameController.instance.global, true, true);
			}
		}
	}

	public void OnSteamSkinBought()
	{
		setButtons ();
		if (chosenRocketType == RocketSkin.SteamSkin)//not sure if need (maybe not but let the condition be here)
		{
			if (GameController.instance.global.SSB || GameController.instance.trSSActive) //not sure if need (maybe not but let the condition be here)
			{
				SetGlobalRocketSkin (RocketSkin.SteamSkin);
				Global.Save (GameController.instance.global, true, true);
			}
		}
	}

	public void OnAngelSkinBought()
	{
		setButtons ();
		if (chosenRocketType == RocketSkin.AngelSkin)//not sure if need (maybe not but let the condition be here)
		{
			if (GameController.instance.global.ASB || GameController.instance.trASActive) //not sure if need (maybe not but let the condition be here)
			{
				SetGlobalRocketSkin (RocketSkin.AngelSkin);
				Global.Save (GameController.instance.global, true, true);
			}
		}
	}

    /// <summary>
    /// When a finished trial video's reward matches the previewed skin, that skin becomes the
    /// global skin, is saved, and the buttons are redrawn; a reward for any other skin changes
    /// nothing here. The four handlers below do the same for their own skins.
    /// </summary>
    public void OnRewardCSReceived()
    {
        if (chosenRocketType == RocketSkin.CosmicSkin)
        {
            SetGlobalRocketSkin(RocketSkin.CosmicSkin);
            Global.Save(GameController.instance.global, true, true);
            setButtons();
        }
    }

    public void OnRewardTSReceived()
    {
        if (chosenRocketType == RocketSkin.TelekineticSkin)
        {
            SetGlobalRocketSkin(RocketSkin.TelekineticSkin);
            Global.Save(GameController.instance.global, true, true);
            setButtons();
        }
    }

    public void OnRewardRSReceived()
    {
        if (chosenRocketType == RocketSkin.RainbowSkin)
        {
            SetGlobalRocketSkin(RocketSkin.RainbowSkin);
            Global.Save(GameController.instance.global, true, true);
            setButtons();
        }
    }

    public void OnRewardSSReceived()
    {
        if (chosenRocketType == RocketSkin.SteamSkin)
        {
            SetGlobalRocketSkin(RocketSkin.SteamSkin);
            Global.Save(GameController.instance.global, true, true);
            setButtons();
        }
    }

    public void OnRewardASReceived()
    {
        if (chosenRocketType == RocketSkin.AngelSkin)
        {
            SetGlobalRocketSkin(RocketSkin.AngelSkin);
            Global.Save(GameController.instance.global, true, true);
            setButtons();
        }
    }

    public void UsualSkinButtonTouched() { ChooseSkin(RocketSkin.UsualSkin); }
    public void CosmicSkinButtonTouched() { ChooseSkin(RocketSkin.CosmicSkin); }
    public void TelekineticSkinButtonTouched() { ChooseSkin(RocketSkin.TelekineticSkin); }
    public void RainbowSkinButtonTouched() { ChooseSkin(RocketSkin.RainbowSkin); }
    public void SteamSkinButtonTouched() { ChooseSkin(RocketSkin.SteamSkin); }
    public void AngelSkinButtonTouched() { ChooseSkin(RocketSkin.AngelSkin); }

    /// <summary>
    /// The preview rocket shows any chosen skin; the skin is saved only when it may be used.
    /// </summary>
    void ChooseSkin(RocketSkin skin)
    {
        MusicManager.instance.audioClick.Play();
        chosenRocketType = skin;
        // Buttons are redrawn for the new choice first; setButtons depends only on
        // chosenRocketType and the ownership and trial flags.
        setButtons();

        GameController.instance.RecreateRocket(skin);
        // The rocket is read after RecreateRocket, so the camera focus comes from whatever rocket
        // that call leaves in place.
        GameController.instance.cameraFocusObject = GameController.instance.rocket.engineBlockGameObject;
        GameController.instance.SetRocketForWorkshopScreen();

        // An unavailable skin stays a preview only: global.rocketSkin keeps its previous value,
        // and a later purchase or reward handler applies the skin if the player is still on it.
        if (IsSkinAvailable(skin))
        {
            SetGlobalRocketSkin(skin);
            Global.Save(GameController.instance.global, true, true);
        }
    }

    /// <summary>
    /// Owned or on trial, the same conditions as setButtons and the bought handlers.
    /// </summary>
    static bool IsSkinAvailable(RocketSkin skin)
    {
        GameController gc = GameController.instance;
        switch (skin)
        {
            // The cosmic skin has no purchase flag; it counts as available once RocketScript's
            // requirements are met or its trial is active.
            case RocketSkin.CosmicSkin: return RocketScript.RequirementsForCosmicSkinAreMet() || gc.trCSActive;
            case RocketSkin.TelekineticSkin: return gc.global.TSB || gc.trTSActive;
            case RocketSkin.RainbowSkin: return gc.global.RSB || gc.trRSActive;
            case RocketSkin.SteamSkin: return gc.global.SSB || gc.trSSActive;
            case RocketSkin.AngelSkin: return gc.global.ASB || gc.trASActive;
            // UsualSkin and any other value are always available.
            default: return true;
        }
    }

    /// <summary>
    /// Writes the skin to the shared global state without saving it; every caller follows this with
    /// Global.Save. Any skin other than UsualSkin also requests the achievement unlock, and it does
    /// so on every such call.
    /// </summary>
    public void SetGlobalRocketSkin(RocketSkin rocketSkin)
    {
        GameController.instance.global.rocketSkin = rocketSkin;

        if (rocketSkin != RocketSkin.UsualSkin)
        {
            GPG.UnlockAchievement("YOUR_ACHIEVEMENT_ID");
        }
    }

    /// <summary>
    /// Shows whether a skin button is chosen through its label colour: light green (80, 255, 80)
    /// when active, white otherwise. For the active button it also moves the highlight to that
    /// button's anchored y and keeps the highlight's x. setButtons calls it for all six buttons, so
    /// only the chosen one moves the highlight.
    /// </summary>
    void SetSkinButtonActive(Button button, bool active)
    {
		Color activeColor = new Color(80f/255f, 255f/255f, 80f/255f, 1f);
		Color inactiveColor = Color.white;
		Text text = button.GetComponentInChildren<Text>();
		text.color = active ? activeColor : inactiveColor;
        if (active == true)
        {
            bckgChosenImageRT.anchoredPosition = new Vector2(bckgChosenImageRT.anchoredPosition.x, button.GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

    /// <summary>
    /// Rebuilds the action area for chosenRocketType. All three optional controls are hidden first
    /// so none lingers from a previous choice, and only the chosen skin's block can show them
    /// again. For a paid skin, Buy appears when the skin is not owned, and Watch Video appears when
    /// it is also not on trial; for example, RainbowSkin with RSB false and trRSActive true shows
    /// Buy only. CosmicSkin shows its requirements text and Watch Video when its requirements are
    /// unmet and no trial is active; UsualSkin shows neither.
    /// </summary>
    public void setButtons()
    {
        CosmicSkinRequirementsText.gameObject.SetActive(false);
        BuySkinButton.gameObject.SetActive(false);
        WatchVideoToTrySkinButton.gameObject.SetActive(false);

        this.SetSkinButtonActive(usualSkinButton, chosenRocketType == RocketSkin.UsualSkin);
        if (chosenRocketType == RocketSkin.CosmicSkin)
        {
            if(!RocketScript.RequirementsForCosmicSkinAreMet() && !GameController.instance.trCSActive)
            {
                CosmicSkinRequirementsText.gameObject.SetActive(true);
                WatchVideoToTrySkinButton.gameObject.SetActive(true);
            }
        }
        this.SetSkinButtonActive(cosmicSkinButton, chosenRocketType == RocketSkin.CosmicSkin);
        if (chosenRocketType == RocketSkin.TelekineticSkin)
        {
			if (!GameController.instance.global.TSB)
            {
                BuySkinButton.gameObject.SetActive(true); 
				if (!GameController.instance.trTSActive)
                {
                    WatchVideoToTrySkinButton.gameObject.SetActive(true);
                }
			}
		}
        this.SetSkinButtonActive(telekineticSkinButton, chosenRocketType == RocketSkin.TelekineticSkin);
        if (chosenRocketType == RocketSkin.RainbowSkin)
        {
            if (!GameController.instance.global.RSB)
            {
                BuySkinButton.gameObject.SetActive(true);
                if (!GameController.instance.trRSActive)
                {
                    WatchVideoToTrySkinButton.gameObject.SetActive(true);
                }
			}
		}
        this.SetSkinButtonActive(rainbowSkinButton, chosenRocketType == RocketSkin.RainbowSkin);

		if (chosenRocketType == RocketSkin.SteamSkin)
		{
			if (!GameController.instance.global.SSB)
			{
				BuySkinButton.gameObject.SetActive(true); 
				if (!GameController.instance.trSSActive)
				{
					WatchVideoToTrySkinButton.gameObject.SetActive(true);
				}
			}
		}
		this.SetSkinButtonActive(steamSkinButton, chosenRocketType == RocketSkin.SteamSkin);

		if (chosenRocketType == RocketSkin.AngelSkin)
		{
			if (!GameController.instance.global.ASB)
			{
				BuySkinButton.gameObject.SetActive(true); 
				if (!GameController.instance.trASActive)
				{
					WatchVideoToTrySkinButton.gameObject.SetActive(true);
				}
			}
		}
		this.SetSkinButtonActive(angelSkinButton, chosenRocketType == RocketSkin.AngelSkin);
    }

    /// <summary>
    /// Fills the labels from L. The title, heading and Buy label get only their first letter
    /// upper-cased, skin names are fully upper-cased, and the requirements and video texts are used
    /// as given. The Buy and Watch Video labels are the first Text found under each button.
    /// </summary>
    public void setStrings()
    {
        titleText.text = GameController.FirstLetterToUpper(L.workshop);

        rocketSkinText.text = GameController.FirstLetterToUpper(L.rocketSkin);

        usualSkinText.text = L.usual.ToUpper();
        cosmicSkinText.text = L.cosmic.ToUpper();
        telekineticSkinText.text = L.telekinetic.ToUpper();
        rainbowSkinText.text = L.rainbow.ToUpper();
		steamSkinText.text = L.steam.ToUpper();
		angelSkinText.text = L.angel.ToUpper();

        BuySkinButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.buy);

        CosmicSkinRequirementsText.text = L.requirementsForCosmicSkin;
        WatchVideoToTrySkinButton.GetComponentInChildren<Text>().text = L.watchVideoToTry;
    }

	/// <summary>
	/// Removes exactly the nine handlers that Start added before destroying the panel; otherwise
	/// the purchaser and gma events would keep references to this panel and call its handlers after
	/// it is gone.
	/// </summary>
	public void Close()
    {
		GameController.instance.purchaser.OnTelekineticSkinBought -= OnTelekineticSkinBought;
		GameController.instance.purchaser.OnRainbowSkinBought -= OnRainbowSkinBought;        
        GameController.instance.purchaser.OnSteamSkinBought -= OnSteamSkinBought;
		GameController.instance.purchaser.OnAngelSkinBought -= OnAngelSkinBought;
		GameController.instance.gma.OnRewardCSReceived -= OnRewardCSReceived;
		GameController.instance.gma.OnRewardTSReceived -= OnRewardTSReceived;
		GameController.instance.gma.OnRewardRSReceived -= OnRewardRSReceived;
		GameController.instance.gma.OnRewardSSReceived -= OnRewardSSReceived;
        GameController.instance.gma.OnRewardASReceived -= OnRewardASReceived;
        GameObject.Destroy(this.gameObject);
	}
}
