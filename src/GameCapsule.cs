/*
 * Capsule for one minigame: UpdateValues reads the saved best results for MiniGame into the lock
 * state, score and star labels. UpdateInterface switches between the score view and the
 * free-upgrade and coming-soon view, and between the normal and download bottom parts. A tap
 * raises OnClick only while the capsule is unlocked and playable.
 */
using UnityEngine;

public class GameCapsule : BaseCapsule
{
	public UITexture Background;

	public UILabel LabelTotalScoreTitle;
	public UILabel LabelTotalScore;
	public UILabel LabelStarCount;
	
	public UILabel LabelFreeUpgrade;
	public UISprite SpriteRibbonFreeUpgrade;
	public UILabel LabelComingSoon;
	
	public InputControl Input;
	
	public GameManager.Minigame MiniGame;
	
	public bool HasTutorial;
	
	public bool Playable;
	
	public Transform BottomPart;
	public Transform BottomPartDownload;

	public override void UpdateInterface()
	{
		base.UpdateInterface();

		LabelTotalScoreTitle.enabled = Playable;
		LabelTotalScore.enabled = Playable;
		LabelStarCount.enabled = Playable;

		LabelFreeUpgrade.enabled = !Playable;
		SpriteRibbonFreeUpgrade.enabled = !Playable;
		LabelComingSoon.enabled = !Playable;

		UpdateDownloadedStatus();
        BottomPart.gameObject.SetActive(IsDownloaded && Playable);
        BottomPartDownload.gameObject.SetActive(!IsDownloaded);

		// The lock overlay is hidden here whatever IsLocked holds.
		LockObject.gameObject.SetActive(false);
	}

	protected override void Update()
	{
		base.Update();

		if (OnClick != null &&
			!IsLocked &&
		    Playable &&
			Input.AssignedTouches != null &&
			Input.AssignedTouches.Count > 0)
		{
			if (Input.AssignedTouches[0].GetTouchInfo().IsTapped())
			{
				OnClick(this);
			}
		}
	}
	
	public void UpdateValues()
	{
		GameData.PlayerData.MiniGameBestData bestData = GameData.Instance.CurrentPlayerData.RunsBestData[(int) MiniGame];
		IsLocked = !bestData.IsUnlocked;
		LabelTotalScore.text = SellariaLocalization.Instance.GetFormattedInt(bestData.GetTotalHighScore());
		// Stars read as earned over maximum, for example "7/15".
		LabelStarCount.text = string.Format("{0}/{1}", bestData.GetTotalStarCount(), bestData.GetMaximumStarCount()); 
	}
	
	public event OnClickHandler OnClick;
	public delegate void OnClickHandler(GameCapsule gameCapsule);	
}
