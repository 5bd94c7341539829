/*
 * Builds a horizontally scrolling row of character capsules with a matching row of page dots,
 * where the player swipes between characters, buys locked ones with coins, or picks an owned one.
 * Awake creates one capsule and one dot for each CharacterDataList entry. Update turns swipes into
 * a target index, eases the capsule parent toward it with speed-limited motion, and takes the
 * highlighted index from where the parent actually is. Capsule clicks reach OnCapsuleClick, which
 * spends coins, selects a downloaded character and returns to LastSceneName, or sends the player
 * to the download scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterSelection : UIWindow
{
	/// <summary>
	/// Per-character inspector settings; CreateCapsules copies every field onto the capsule made
	/// for that entry.
	/// </summary>
	[Serializable]
	public class CharacterData
	{
		public string BundleID;
		public GameManager.Characters Character;
		public string SpriteName;
		public string ModelBundleId;
		public GameObject ModelPrefab;
		public bool ComingSoon;
	}

	public GameObject CapsuleObject;
	public GameObject CapsulePrefab;
	public GameObject SelectDotObject;
	public GameObject SelectDotPrefab;
	public InputControl SwipeInputControl;
	public List<CharacterData> CharacterDataList = new List<CharacterData>();
	public float MaxAcceleration = 8000.0f;
	public float MaxSpeed = 30000.0f;
	public float DistanceBetweenCapsules = 800.0f;
	public float DistanceBetweenSelectedDots = 35.0f;

	public static string LastSceneName = "GameSelection";
	
	public bool DEBUG_UnlockAll;
	public GameObject DebugMenuObject;

	private int _currentSelection = -1;
	/// <summary>
	/// Index whose dot is highlighted; the setter clamps to the list range and refreshes the dots
	/// only when the value changes.
	/// </summary>
	protected int CurrentSelection
	{
		get
		{
			return _currentSelection;
		}

		set
		{
			if (value != _currentSelection)
			{
				_currentSelection = Mathf.Clamp(value, 0, CharacterDataList.Count - 1);
				UpdateSelectionInterface();
			}
		}
	}
	
	private int _wantedSelection = -1;
	/// <summary>
	/// Index the row moves toward. Setting it stores the negated local x of that capsule as the
	/// target, so the parent moves that capsule onto its origin: index 2 with 800 spacing targets
	/// -1600.
	/// </summary>
	protected int WantedSelection
	{
		get
		{
			return _wantedSelection;
		}

		set
		{
			if (value != _wantedSelection)
			{
				_wantedSelection = Mathf.Clamp(value, 0, CharacterDataList.Count - 1);
				_wantedX = -_characterTransforms[_wantedSelection].localPosition.x;
			}
		}
	}

	private float _wantedX;
	private Transform _capsulesCachedTransform;
	private List<Transform> _characterTransforms = new List<Transform>();
	private List<CharacterCapsule> _capsules = new List<CharacterCapsule>();
	private List<GameSelectionSelectDot> _selectDots = new List<GameSelectionSelectDot>();
	private Vector3 _capsulesSpeed = Vector3.zero;

	/// <summary>
	/// CreateCapsules must run before the selections are set, because the WantedSelection setter
	/// indexes _characterTransforms and the CurrentSelection setter updates _selectDots.
	/// </summary>
	private void Awake()
	{
		_capsulesCachedTransform = CapsuleObject.transform;

		CreateCapsules();

		CurrentSelection = 0;
		WantedSelection = 0;

		UpdateDebugButton();
	}

	protected override void Update()
	{
		float swipeTouchpointOffset = 0.0f;
		if (SwipeInputControl.AssignedTouches != null &&
			SwipeInputControl.AssignedTouches.Count > 0)
		{
			TouchInfo touchInfo = SwipeInputControl.AssignedTouches[0].GetTouchInfo();

			// A swipe mostly to the left moves to the next character and one mostly to the right
			// to the previous one, both clamped by the setter.
			if (touchInfo.IsSwiped() && touchInfo.GetSwipeDirection().x < -0.5f)
			{
				WantedSelection++;
			}
			else if (touchInfo.IsSwiped() && touchInfo.GetSwipeDirection().x > 0.5f)
			{
				WantedSelection--;
			}

			// While a finger is down the row also follows the drag, damped as 300·d/(d+300) on the
			// magnitude: a 300-unit drag moves it 150, a 900-unit drag 225, and no drag passes
			// 300.
			swipeTouchpointOffset = touchInfo.GetDeltaPosFromStart().x; 
			float sign = Mathf.Sign(swipeTouchpointOffset);
			swipeTouchpointOffset = Mathf.Abs(swipeTouchpointOffset);
			swipeTouchpointOffset = (-1.0f / ((swipeTouchpointOffset / 300.0f) + 1.0f) + 1.0f) * 300.0f;
			swipeTouchpointOffset = swipeTouchpointOffset * sign;
		}

		Vector3 wantedPos = new Vector3(_wantedX + swipeTouchpointOffset,
		                                _capsulesCachedTransform.localPosition.y,
		                                _capsulesCachedTransform.localPosition.z);
		
		Vector3 speedDiff;
		// The velocity change returned in speedDiff is added to _capsulesSpeed, which is then
		// integrated into the position.
		VectorTools.MoveToPosition3D(_capsulesCachedTransform.localPosition, wantedPos, _capsulesSpeed, MaxAcceleration, MaxSpeed, Time.deltaTime, out speedDiff);
		
		_capsulesSpeed += speedDiff;
		_capsulesCachedTransform.localPosition += _capsulesSpeed * Time.deltaTime;

		// The highlight follows the nearest capsule to the actual position, not the target: x =
		// -1300 with 800 spacing gives 1.625, rounded to 2.
		CurrentSelection = Mathf.RoundToInt(-_capsulesCachedTransform.localPosition.x / DistanceBetweenCapsules);

		if (Input.GetKeyUp(KeyCode.Escape) && PopupMenu.PopupActive == false)
		{
			OnBackClicked();
		}
	}

	private void UpdateSelectionInterface()
	{
		if (_currentSelection < 0 || _currentSelection >= CharacterDataList.Count)
		{
			return;
		}

		for (int i = 0; i < _selectDots.Count; i++)
		{
			_selectDots[i].Selected = (i == _currentSelection);
		}
	}

	private void CreateCapsules()
	{
		_characterTransforms.Clear();
		_selectDots.Clear();
		for (int i = 0; i < CharacterDataList.Count; i++)
		{
			GameObject obj = Instantiate(CapsulePrefab) as GameObject;
			Transform capsuleTransform = obj.transform;
			capsuleTransform.parent = CapsuleObject.transform;
			capsuleTransform.localPosition = new Vector3(i * DistanceBetweenCapsules, 0.0f, 0.0f);
			capsuleTransform.localScale = Vector3.one;

			CharacterCapsule character = obj.GetComponent<CharacterCapsule>();
			character.BundleID = CharacterDataList[i].BundleID;
			character.Character = CharacterDataList[i].Character;
			character.SpriteName = CharacterDataList[i].SpriteName;
			character.ModelBundleId = CharacterDataList[i].ModelBundleId;
			character.ModelPrefab = CharacterDataList[i].ModelPrefab;
			character.IsComingSoon = CharacterDataList[i].ComingSoon;
			character.OnClick += new CharacterCapsule.OnClickHandler(OnCapsuleClick);
			character.UpdateValues();
			_capsules.Add(character);

			// Debug !!
			if (DEBUG_UnlockAll)
			{
				character.IsLocked = false;
			}
			
			_characterTransforms.Add(capsuleTransform);
			
			GameObject selectObj = Instantiate(SelectDotPrefab) as GameObject;
			Transform selectDotTransform = selectObj.transform;
			selectDotTransform.transform.parent = SelectDotObject.transform;
			// The dots line up across the centre. For example, with 4 dots at 35 spacing the x
			// values are -52.5, -17.5, 17.5 and 52.5.
			selectDotTransform.transform.localPosition = new Vector3(((CharacterDataList.Count - 1) / 2f - i) * -DistanceBetweenSelectedDots, 0.0f, 0.0f);
			selectDotTransform.transform.localScale = Vector3.one;
			_selectDots.Add(selectObj.GetComponentInChildren<GameSelectionSelectDot>());
		}
		
		GameData.Save();
	}

	/// <summary>
	/// While the character's CharacterLockStatus entry is false a click is a purchase: with enough
	/// coins the price is spent, the entry set true, saved and reported to analytics; otherwise a
	/// not-enough-coins popup shows. Both paths return, so buying never also selects.
	/// </summary>
	private void OnCapsuleClick(CharacterCapsule characterCapsule)
	{
		if (!GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)characterCapsule.Character])
		{
			if (GameData.Instance.CurrentPlayerData.Coins >= GameSettings_Data.GetPriceOfCharacter(characterCapsule.Character))
			{
				GameData.Instance.SpendCoins(GameSettings_Data.GetPriceOfCharacter(characterCapsule.Character));
				GameData.Instance.CurrentPlayerData.CharacterLockStatus[(int)characterCapsule.Character] = true;
				GameData.Save();
				characterCapsule.UpdateInterface();

				AnalyticsEvent.SendInAppCurrencyAction(GameSettings_Data.GetPriceOfCharacter(characterCapsule.Character), "Monster purchase", GameManager.GetCharacterName(characterCapsule.Character), 1, GameData.Instance.CurrentPlayerData.Coins, "CharacterSelect", 1);

			}
			else
			{
				PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinTitle"), SellariaLocalization.Instance.GetValue("StoreNoEnoughCoinDescription"));
			}

			return;
		}

		// An owned character can only be picked once its assets are downloaded; the status is
		// refreshed just before the check.
		characterCapsule.UpdateDownloadedStatus();

		if (characterCapsule.IsDownloaded)
		{
			GameManager.SelectedCharacter = characterCapsule.Character;
			MainMenu.voToPlay = "SFX.Game." + characterCapsule.Character.ToString() + ".VO.Select";
			GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked = false;
			GameData.Save();

			OnBackClicked();
		}
		else
		{
			GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked = false;
			GameData.Save();
			// Declining keeps the player here; accepting sets DownloadingScreen's static fields so
			// it downloads the "Monsters" item and then reloads this scene.
			PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("ItemNotDownloadedTitle"),
					    SellariaLocalization.Instance.GetValue("CharacterNotDownloadedDescription"),
					    delegate(bool isYes) {
						if (isYes)
						{	
							DownloadingScreen.sNextSceneName = "CharacterSelect";
							DownloadingScreen.sNextLoadingSceneName = "LoadingScreen_Black";
							DownloadingScreen.sFileToDownload.Add("Monsters");
							GameFlowManager.LoadScene("DownloadScene", "LoadingScreen_Black");
						}
					});
		}
	}

	/// <summary>
	/// Clears the new-character flag, saving only if it was set, then loads whichever scene
	/// LastSceneName names.
	/// </summary>
	private void OnBackClicked()
	{
		if (GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked)
		{
			GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked = false;
			GameData.Save();
		}

		GameFlowManager.LoadScene(LastSceneName, "LoadingScreen_Black");
	}
	
	public void UpdateDebugButton()
	{
		DebugMenuObject.SetActive(BuildConfig_Data.Instance.CharacterSelectDebugMenu);
	}
	
	/// <summary>
	/// Turning the flag on unlocks every capsule; turning it off makes each capsule recompute its
	/// lock state and redraw.
	/// </summary>
	private void OnClickDebug()
	{
		DEBUG_UnlockAll = !DEBUG_UnlockAll;
		
		foreach (CharacterCapsule capsule in _capsules)
		{
			if (DEBUG_UnlockAll)
			{
				capsule.IsLocked = false;
			}
			else
			{
				capsule.UpdateValues();
				capsule.UpdateInterface();
			}
		}
	}
}
