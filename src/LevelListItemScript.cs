/*
 * Drives one row of the level list. Awake caches components and routes the button's onClick to
 * OnClick. Update hides the row's texts while the row lies outside the mask window. set fills the
 * text and colors from a level's progress, and makes a locked row non-interactable. A click on a
 * locked row therefore reaches OnClick through OnPointerClick and shows a toast rather than firing
 * the callback. SetUnlockLevelPanel adds or removes a child unlock panel and subscribes to reward
 * and purchase events, either of which closes the panel again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelListItemScript : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Receives the pack id and level id stored by set.
	/// </summary>
	public delegate void SingleClickCallback(int levelPackId, int id);
	/// <summary>
	/// Must be assigned before an interactable row is clicked, because OnClick invokes it without a
	/// null check.
	/// </summary>
	public SingleClickCallback m_callbackSingleClick = null;

	private int id;
	private int levelPackId;
	public Text text1;
	public Text text2;

	public RectTransform maskRT;
	public RectTransform RT;

	public Canvas canvas;

	public Image bckgImage;
	// Old design with white level background color
	public Color usualBlackTextColor;
	public Color disabledGrayTextColor;
	public Color whiteLevelCompletedTextColor;
	public Sprite usualWhiteBckgSprite;
	public Sprite blackWithWhiteBorderSprite;

	// New design
	[Header("New design")]
	public Image FirstVertSprite;
	public Image SecondVertSprite;
	public Color bckgNormalUnevenColor;
	public Color bckgHighlightedUnevenColor;
	public Color bckgPressedUnevenColor;
	public Color bckgNormalEvenColor;
	public Color bckgHighlightedEvenColor;
	public Color bckgPressedEvenColor;
	public Color completedVertStripeColor;
	public Color completedTextColor;
	public Color availableVertStripeColor;
	public Color availableTextColor;
	public Color lockedVertStripeColor;
	public Color lockedTextColor;
	public RuntimeAnimatorController AnimatorController;

	private Button button;
	private LayoutElement layoutElement;
	/// <summary>
	/// Minimum row height captured in Awake and restored when the unlock panel closes.
	/// </summary>
	private float defaultMinHeight;

    private bool isUnlockedLevelPanelActive = false;
    public bool IsUnlockLevelPanelActive
    {
        get
        {
            return isUnlockedLevelPanelActive;
        }
    }
    public GameObject UnlockLevelPanelPrefab;
    GameObject UnlockLevelPanel;


    void Awake()
	{
		RT = GetComponent<RectTransform> ();
		button = GetComponent<Button> ();
		layoutElement = GetComponent<LayoutElement>();
		defaultMinHeight = layoutElement.minHeight;

		button.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick));
	}

	void Update()
	{
		// Disable visibility of cell item if it is not in the middle of mask window
		if(Math.Abs(RT.position.y - maskRT.position.y) > (maskRT.rect.height + RT.rect.height) * canvas.scaleFactor * 0.5)
		{
			text1.gameObject.SetActive(false);
			text2.gameObject.SetActive(false);
		}
		else
		{
			text1.gameObject.SetActive(true);
			text2.gameObject.SetActive(true);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Single click on a locked row; the button's onClick already calls OnClick for an
		// interactable one.
		if (eventData.clickCount == 1 && !button.IsInteractable())
		{
			OnClick ();
			eventData.clickCount = 0;
		}
	}

	public void OnClick()
	{
		MusicManager.instance.audioClick.Play ();

		// interactable is false only after set marked the level unavailable.
		if (button.IsInteractable()) 
		{
			m_callbackSingleClick.Invoke (levelPackId, id);
		}
		else
			Toast.Show(L.completeEarlierLevels);
	}

	/// <summary>
	/// Needs Awake to have run first, since it uses the cached button. indexNumber is the displayed
	/// position and also picks the even or odd palette.
	/// </summary>
	public void set(int id, int levelPackId, float difficulty, float bestTime, string createdBy, string levelName, bool available, int indexNumber)
	{
		this.id = id;
		this.levelPackId = levelPackId;

		// Level number and name
		text1.text = indexNumber.ToString();
		// Example: index 3 with the name "Cave" shows "3: Cave", and with an empty name just "3".
		if (levelName != string.Empty)
			text1.text += ": " + levelName;

		// Background color
		if (indexNumber % 2 == 0)
		{
			// Even background colors
			bckgImage.color = Color.white; 
			ColorBlock cb = button.colors;
			cb.normalColor = bckgNormalEvenColor;
			cb.highlightedColor = bckgHighlightedEvenColor;
			cb.pressedColor = bckgPressedEvenColor;
			button.colors = cb;
		}
		else
		{
			// Uneven background colors
			bckgImage.color = Color.white; 
			ColorBlock cb = button.colors;
			cb.normalColor = bckgNormalUnevenColor;
			cb.highlightedColor = bckgHighlightedUnevenColor;
			cb.pressedColor = bckgPressedUnevenColor;
			button.colors = cb;
		}

		// Text one position in middle of the cell
		SetTextOnePositionInMiddle(GameController.instance.global.timerMode != TimerMode.Always && !IsUnlockLevelPanelActive);

		// Colors
		if (bestTime > 0)
		{
			// Time of level completition (in timer mode 'always')
			if (GameController.instance.global.timerMode == TimerMode.Always)
			{
					// Example: 75.25 s gives minutes 1, seconds 15 and milliseconds 250, shown as
					// "01:15:250".
					int minutes = (int)(bestTime / 60.0f);
					int seconds = (int)(bestTime % 60.0f);
					int milliseconds = (int)(bestTime * 1000.0f % 1000.0f);
					string timeElapsedFormatted = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
					text2.text = L.bestTime + " " + timeElapsedFormatted;
			}
			// No time results in other timer modes
			else
			{
				text2.text = string.Empty;		
			}

			// Level completed
			if (available)
			{
				text1.color = completedTextColor;
				text2.color = completedTextColor;
				FirstVertSprite.color = completedVertStripeColor;
				SecondVertSprite.color = completedVertStripeColor;
			}
		}
		else
		{
			text2.text = string.Empty;
			// Level is available for completion
			if (available)
			{
				text1.color = availableTextColor;
				text2.color = availableTextColor;
				FirstVertSprite.color = availableVertStripeColor;
				SecondVertSprite.color = availableVertStripeColor;

				// Add blinking for level text to indicate that level is available
				Animator anim = text1.gameObject.AddComponent<Animator> ();
				anim.runtimeAnimatorController = AnimatorController;
			}
		}

		// Level is locked
		if (!available)
		{
			text1.color = lockedTextColor;
			text2.color = lockedTextColor;
			FirstVertSprite.color = lockedVertStripeColor;
			SecondVertSprite.color = lockedVertStripeColor;
			button.interactable = false;
		}
	}

	public void SetTextOnePositionInMiddle(bool middle)
	{
		// Anchored y -5 is the upper slot beside the time line, and -30 is the vertical middle.
		int targetPosY = -5;
		if(middle)
			targetPosY = -30;

		RectTransform textRT = text1.gameObject.GetComponent<RectTransform>();
		textRT.anchoredPosition = new Vector2(textRT.anchoredPosition.x, targetPosY);
	}

    public void SetUnlockLevelPanel(bool active)
    {
        // Returning early on an unchanged state prevents a second panel and duplicate event
        // subscriptions.
        if(isUnlockedLevelPanelActive == active)
        {
            return;
        }

        isUnlockedLevelPanelActive = active;
        if (isUnlockedLevelPanelActive)
        {
			// Enlarges the row so the layout makes room for the panel.
			layoutElement.minHeight = 220;

            UnlockLevelPanel = Instantiate(UnlockLevelPanelPrefab);
            UnlockLevelPanel.transform.SetParent(gameObject.transform, false);
            // Gives the panel a reference back to this row.
            UnlockLevelPanel.GetComponent<UnlockLevelPanelScript>().levelListItemScript = this;

            // A received reward point or a bought campaign unlock closes this panel through the
            // handlers below.
            GameController.instance.gma.OnRewardLevelPointReceived += onRewardLevelPointReceived;
            GameController.instance.purchaser.OnUnlockCampaignBought += OnUnlockCampaignBought;
        }
        else
        {
            Destroy(UnlockLevelPanel);
            UnlockLevelPanel = null;
			layoutElement.minHeight = defaultMinHeight;

            GameController.instance.gma.OnRewardLevelPointReceived -= onRewardLevelPointReceived;
            GameController.instance.purchaser.OnUnlockCampaignBought -= OnUnlockCampaignBought;
		}

		// Text one position in the middle of the cell
		SetTextOnePositionInMiddle(GameController.instance.global.timerMode != TimerMode.Always && !IsUnlockLevelPanelActive);
	}

	public void onRewardLevelPointReceived()
    {
        SetUnlockLevelPanel(false);
    }

    public void OnUnlockCampaignBought()
    {
        SetUnlockLevelPanel(false);
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so this is harmless
        // when no panel was opened.
        GameController.instance.gma.OnRewardLevelPointReceived -= onRewardLevelPointReceived;
        GameController.instance.purchaser.OnUnlockCampaignBought -= OnUnlockCampaignBought;
    }
}
