using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Game selection
/// </summary>
public class GameSelection : UIWindow {
	/// <summary>
	/// Minigame data helper class
	/// </summary>
	[System.Serializable]
	public class MiniGameData {
		public Texture					BaseTexture;

		public string					BundleID;

		public GameManager.Minigame		MiniGame;

		public bool						HasTutorial;

		public bool						Playable;
	}

	/// <summary>
	/// List of all minigames.
	/// </summary>
	public List<MiniGameData>			MinigameDataList = new List<MiniGameData>();

	/// <summary>
	/// Capsule object, where all capsules are stored
	/// </summary>
	public GameObject					CapsuleObject;
	
	/// <summary>
	/// Capsule prefab.
	/// </summary>
	public GameObject					CapsulePrefab;

	/// <summary>
	/// Select dot object, where all select dots are stored
	/// </summary>
	public GameObject					SelectDotObject;
	
	/// <summary>
	/// Select dot prefab.
	/// </summary>
	public GameObject					SelectDotPrefab;
	
	/// <summary>
	/// Player level label
	/// </summary>
	public UILabel						PlayerLevel;

	/// <summary>
	/// Game title
	/// </summary>
	public UILabel						GameTitle;

	/// <summary>
	/// Swipe input controller
	/// </summary>
	public InputControl					SwipeInputController;

	/// <summary>
	/// Maximum capsule acceleration.
	/// </summary>
	public float						MaxAcceleration = 8000;
	
	/// <summary>
	/// Maxmimum capsule speed.
	/// </summary>
	public float						MaxSpeed = 30000;

	/// <summary>
	/// Distance between capsules
	/// </summary>
	public float						DistanceBetweenCapsules = 800;

	/// <summary>
	/// Distance between dots
	/// </summary>
	public float						DistanceBetweenSelectedDots = 35;

	/// <summary>
	/// Little card
	/// </summary>
	public LittleCard					LittleCard = null;

	/// <summary>
	/// Debug unlock all minigames
	/// </summary>
	public bool							DEBUG_UnlockAll = false;
	
	/// <summary>
	/// Current selected capsule
	/// </summary>
	private int							_currentSelection = -1;

	/// <summary>
	/// Current wanted selection
	/// </summary>
	private int							_wantedSelection = -1;

	/// <summary>
	/// Wanted X position to move to
	/// </summary>
	private float						_wantedX;

	/// <summary>
	/// Capsule cached transform.
	/// </summary>
	private Transform					_capsulesCachedTransform;

	/// <summary>
	/// List containing the transforms of each minigames
	/// </summary>
	private List<Transform>				_minigameTransforms = new List<Transform>();

	/// <summary>
	/// List containing all selection dots
	/// </summary>
	private List<GameSelectionSelectDot> _selectDots = new List<GameSelectionSelectDot>();

	/// <summary>
	/// Capsules speed
	/// </summary>
	private Vector3						_capsulesSpeed = Vector3.zero;
	
	/// <summary>
	/// Is gameSelection busy.
	/// </summary>
	private bool						_busy = false;
	
	/// <summary>
	/// Is gameSelection busy.
	/// </summary>
	public bool IsBusy {
		// Busy while a popup from this screen is open or while GUIHelper reports itself active;
		// every click handler and the back key check this first.
		get {
			return _busy || GUIHelper.IsActive;
		}
	}

	/// <summary>
	/// Gets or sets the current selection.
	/// </summary>
	/// <value>The current selection.</value>
	protected int CurrentSelection {
		get {
			return _currentSelection;
		}
		set {
			if (value != _currentSelection) {
				// The value is clamped to the last capsule, so an out-of-range index from the
				// rounded carousel position still names a real minigame. With an empty list the
				// upper bound is -1.
				_currentSelection = Mathf.Clamp(value,0,MinigameDataList.Count-1);
				UpdateSelectionInterface();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the wanted selection.
	/// </summary>
	/// <value>The wanted selection.</value>
	protected int WantedSelection {
		get {
			return _wantedSelection;
		}
		set {
			if (value != _wantedSelection) {
				// Clamping keeps swipes past either end from moving beyond the first or last
				// capsule; a second swipe at the edge clamps to the same index and does nothing.
				_wantedSelection = Mathf.Clamp(value,0,MinigameDataList.Count-1);

				// The container moves opposite to the capsule offset so the wanted capsule sits at
				// the centre. Example: selection 2 with 800 spacing gives a target x of -1600.
				_wantedX = -_minigameTransforms[_wantedSelection].localPosition.x;
			}
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		_capsulesCachedTransform	= CapsuleObject.transform;

		// Capsules must exist before either selection is set, because WantedSelection indexes
		// _minigameTransforms.
		CreateCapsules();

		// _currentSelection starts at -1, so setting 0 counts as a change and fills in the dots
		// and title once.
		CurrentSelection			= 0;
		WantedSelection				= 0;

		// Level is stored zero-based and shown one-based.
		PlayerLevel.text			= (GameData.Instance.GetCurrentCharacterLevelProgression().Level+1).ToString();

		// Little Card
		LittleCard.OnLittleCardClicked += new LittleCard.OnLittleCardClickedHandler(OnLittleCardClicked);
	}
	
	/// <summary>
	/// Updates this instance.
	/// </summary>
	protected override void Update () {

		float swipeOffset = 0;
		
		if (SwipeInputController.AssignedTouches != null && SwipeInputController.AssignedTouches.Count > 0) {

			TouchInfo touchInfo	= SwipeInputController.AssignedTouches[0].GetTouchInfo();

			// Left and right swipes are tested separately, so a frame with a mostly vertical swipe
			// changes nothing.
			if (touchInfo.IsSwiped()) {
				if (touchInfo.GetSwipeDirection().x < -0.5f) {
					WantedSelection++;
				}
			}
			
			if (touchInfo.IsSwiped()) {
				if (touchInfo.GetSwipeDirection().x > 0.5f) {
					WantedSelection--;
				}
			}

			// While a finger is down, the drag distance pulls the carousel along with diminishing
			// returns on top of the snapped target.
			swipeOffset				= touchInfo.GetDeltaPosFromStart().x;
			
			float side				= Mathf.Sign(swipeOffset);
			swipeOffset				= Mathf.Abs(swipeOffset);
			// This curve rises toward 300 without reaching it. Example: a 300 drag gives 150, a
			// 900 drag gives 225.
			swipeOffset				= (-1f / (swipeOffset / 300f + 1f) + 1f) * 300;
			swipeOffset				*= side;
		}
		
		Vector3 wantedPosition		= new Vector3(_wantedX + swipeOffset, _capsulesCachedTransform.localPosition.y, _capsulesCachedTransform.localPosition.z);
		
		Vector3 outputAcceleration;
		// Acceleration and speed are capped, so the carousel eases toward the target and does not
		// jump.
		VectorTools.MoveToPosition3D(_capsulesCachedTransform.localPosition, wantedPosition, _capsulesSpeed, MaxAcceleration, MaxSpeed, Time.deltaTime, out outputAcceleration);
		_capsulesSpeed 				+= outputAcceleration;
		
		Vector3 updatedMovement 	= _capsulesSpeed * Time.deltaTime;
		
		// Tiny steps are skipped so the carousel stops jittering once it is close to rest.
		if( updatedMovement.sqrMagnitude > 0.1f) {
			_capsulesCachedTransform.localPosition += updatedMovement;
		}

		// The displayed selection follows the capsule nearest the centre, not the swipe target, so
		// dots and title change partway through a move.
		CurrentSelection 			= Mathf.RoundToInt(-_capsulesCachedTransform.localPosition.x / DistanceBetweenCapsules);

		// Escape is ignored while a popup is showing so that the popup handles it instead.
		if( Input.GetKeyUp(KeyCode.Escape) && !PopupMenu.PopupActive) {
			OnBackClicked();
		}
	}

	/// <summary>
	/// Updates the selection interface.
	/// </summary>
	private void UpdateSelectionInterface() {
		// This guards the -1 start value and an empty minigame list.
		if( _currentSelection < 0 || _currentSelection >= MinigameDataList.Count)
			return;

		// Update Dot selection
		for(int i = 0; i < _selectDots.Count; i++) {
			_selectDots[i].Selected		= i == _currentSelection;
		}
		
		// Update Game Title
		GameTitle.text					= GameManager.GetMinigameName( MinigameDataList[_currentSelection].MiniGame );
	}

	/// <summary>
	/// Creates the capsules.
	/// </summary>
	private void CreateCapsules() {
		// Clearing both lists first keeps the capsule, transform and dot indices aligned with
		// MinigameDataList.
		_minigameTransforms.Clear();
		_selectDots.Clear();

		for(int i = 0; i < MinigameDataList.Count; i++) {
			// Create game capsule
			GameObject gameCapsuleObject = (GameObject) GameObject.Instantiate( CapsulePrefab );
			Transform capsuleTransform = gameCapsuleObject.transform;
			capsuleTransform.parent			= CapsuleObject.transform;
			// Capsule i sits at i * DistanceBetweenCapsules; the selection math in Update depends
			// on this spacing.
			capsuleTransform.localPosition	= new Vector3(i * DistanceBetweenCapsules, 0, 0);
			capsuleTransform.localScale		= Vector3.one;

			// Setup Game Capsule
			GameCapsule gc					= gameCapsuleObject.GetComponent<GameCapsule>();
			gc.Background.mainTexture		= MinigameDataList[i].BaseTexture;
			gc.BundleID						= MinigameDataList[i].BundleID;
			gc.MiniGame						= MinigameDataList[i].MiniGame;
			gc.HasTutorial					= MinigameDataList[i].HasTutorial;
			gc.Playable						= MinigameDataList[i].Playable;
			
			gc.OnClick						+= OnCapsuleClick;
			
			gc.UpdateValues();

			// load the capsule background from the cdn
			try {			
				// retrive the cdnUrl tag
				string cdnUrl		= MinigameDataList[i].BaseTexture.name;			
				// Anything from the tags detection character onward is removed from the texture
				// name before it is used as the CDN name.
				int indexOfTag		= cdnUrl.IndexOf(BundleConfig.Instance.TagsDetectionCharacter);

				// remove the tag extension if one is found
				if( indexOfTag != -1) {
					cdnUrl			= cdnUrl.Substring(0, indexOfTag);
				}
				
				// instantiate the cdn texture setter and start loading the texture
				CDNUITextureSetter cdnTextureSetter	= new CDNUITextureSetter(cdnUrl, gc.Background.name, gc.Background, null);
				// Errors here are swallowed, so the capsule keeps its bundled BaseTexture.
				StartCoroutine(cdnTextureSetter.LoadTextureAsync());
			}catch {}
			
			if( DEBUG_UnlockAll ) {
				gc.IsLocked	= false;
			}

			// Add minigame transform
			_minigameTransforms.Add(capsuleTransform);

			// Create selection dots
			GameObject selectDotGO 			= (GameObject) GameObject.Instantiate( SelectDotPrefab );
			Transform selectDotTransform 	= selectDotGO.transform;
			selectDotTransform.transform.parent				= SelectDotObject.transform;
			// Dots are laid out around the middle of the row. Example: 4 dots with 35 spacing sit
			// at -52.5, -17.5, 17.5 and 52.5.
			selectDotTransform.transform.localPosition 		= new Vector3(((MinigameDataList.Count - 1) / 2f - i) * -DistanceBetweenSelectedDots,0,0);
			selectDotTransform.transform.localScale 		= Vector3.one;

			_selectDots.Add(selectDotGO.GetComponentInChildren<GameSelectionSelectDot>());
		}
	}

	/// <summary>
	/// Raises the capsule click event.
	/// </summary>
	/// <param name="gameCapsule">Game capsule.</param>
	private void OnCapsuleClick(GameCapsule gameCapsule) {
		if( IsBusy)
			return;
		
		gameCapsule.UpdateDownloadedStatus();
		// Downloaded status is refreshed before checking, so a download finished elsewhere is
		// seen.
		if(gameCapsule.IsDownloaded) {
			GameManager.CurrentMinigame		= gameCapsule.MiniGame;
			
			// A difficulty unlock level of 0 means the tutorial is not yet done, so tutorial games
			// go to the tutorial at difficulty 0 instead of level selection.
			if( gameCapsule.HasTutorial && GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)gameCapsule.MiniGame] == 0) {
				GameManager.SelectedDifficulty		= 0;
				PreTutorialMovieMenu.ReturnToStageSelectAfterMovie	= false;
				
				if( PreTutorialMovieMenu.TutorialMovieExists(GameManager.CurrentMinigame)) {
					GameFlowManager.LoadScene("PreTutorialMovie","LoadingScreen_Black");
				}else {
					// Start the game right away
					GameManager.StartGame();
				}
			}else {
				// Tutorial not needed. Load the stage selection screen.
				GameFlowManager.LoadScene("LevelSelection","LoadingScreen_Black");
			}
		}else {
			// The screen is disabled and marked busy while the popup is open, so swipes and other
			// clicks are ignored until the player answers.
			enabled = false;

			_busy	= true;
			PopupMenu.ShowPopup( SellariaLocalization.Instance.GetValue("ItemNotDownloadedTitle") , SellariaLocalization.Instance.GetValue("GameNotDownloadedDescription"), delegate ( bool isYes ) {
				_busy	= false;
				enabled	= true;

				if( isYes ) {
					DownloadingScreen.sNextSceneName	= "GameSelection";
					DownloadingScreen.sNextLoadingSceneName = "LoadingScreen_Black";
					// These download names are the same whichever capsule was clicked.
					DownloadingScreen.sFileToDownload.Add("Toxicity");
					DownloadingScreen.sFileToDownload.Add("Video_Tutorial_TC");
					GameFlowManager.LoadScene( "DownloadScene", "LoadingScreen_Black" );
				}
			});
		}
	}

	/// <summary>
	/// Raises the back clicked event.
	/// </summary>
	private void OnBackClicked() {
		if( IsBusy)
			return;
		
		GameFlowManager.LoadScene("MainMenu","LoadingScreen_Black");
	}

	/// <summary>
	/// Raises the info button clicked event.
	/// </summary>
	private void OnInfoButtonClicked() {
	}

	/// <summary>
	/// Raises the little card clicked event.
	/// </summary>
	private void OnLittleCardClicked(LittleCard littleCard) {
		if( IsBusy)
			return;
		
		CharacterSelection.LastSceneName = "GameSelection";
		GameFlowManager.LoadScene("CharacterSelect", "LoadingScreen_Black");
	}
}
