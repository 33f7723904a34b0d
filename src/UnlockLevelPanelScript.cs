using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel inside a locked level row: unlock the level by a reward video or buy the campaign.
/// LevelListItemScript sets levelListItemScript and closes the panel on a reward or a purchase.
/// </summary>
public class UnlockLevelPanelScript : MonoBehaviour
{
	public LevelListItemScript levelListItemScript;

	public Text titleText;
	public Button WatchVideoButton;
	public Text WatchVideoDescText;
	public Button UnlockCampaignButton;
	public Text UnlockCampaignDescText;
	public Button CancelButton;

	void Start()
	{
		setStrings();
	}

	public void setStrings()
	{
		titleText.text = GameController.FirstLetterToUpper(L.unlockLevel);
		WatchVideoButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.watchVideo);
		WatchVideoDescText.text = L.watchVideoDesc;
		UnlockCampaignButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.unlockCampaign);
		UnlockCampaignDescText.text = L.unlockCampaignDesc;
		CancelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.cancel);
	}

	public void WatchVideoButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		GameController.instance.ShowRewardVideo(GMA.AdRewardType.Level);
	}

	public void UnlockCampaignButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		GameController.instance.BUnC();
	}

	public void CancelButtonTouched()
	{
		MusicManager.instance.audioClick.Play();
		if (levelListItemScript != null)
			levelListItemScript.SetUnlockLevelPanel(false);
		else
			Destroy(gameObject);
	}
}
