using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level picker window: pages of capsules that swipe horizontally, dots that mark the current page,
/// and a card that leads to character selection.
/// </summary>
public class LevelSelect: UIWindow
{ 	
	public GameObject CapsulesGameObject; //Only because it is enabled/disabled by the level select script. This will contain all the stuffs the player can interact with (Swipe, touch, etc.)
	public UIRect CapsulesZone; //Define line in Level Select. Limit in the top and the bottom of the screen.
	public GameObject CapsulesZoneTopLeft;  //Used to fetch the world positions of the corners of this zone.
	public GameObject CapsulesZoneBottomRight;
	public GameObject CapsulePrefab; //Prefab of a level capsule.
	public InputControl SwippingZoneInputControl; //Everything touch here will swipe the capsules.
	public GameObject SelectDotObject; //The container of the dots bellow.
	public GameObject SelectDotPrefab; //Prefab of dots showing what level set we are in. Ex: Level 1-10, then Level 11-20.
	public LittleCard  LittleCard; //Scare card character.
	public int ColumnCount = 5; //Number of capsules per row.
	public int RowCountPerPage = 2; //Number of row per view. 
	public float MaxAcceleration = 40.0f;	//used for TransitionFromCurrentFrame
	public float MaxSpeed = 150.0f;		//used for TransitionFromCurrentFrame
	public float CapsuleZoneCellPixelWidth = 70.0f;	//To be close to design, you should know the real pixel size of the capsule.
	public float CapsuleZoneCellPixelHeight = 70.0f;//To be close to design, you should know the real pixel size of the capsule.
	public float DistanceBetweenPages = 4.0f; //Distance from a set of level and the next set.
	public float DistanceBetweenSelectedDots = 50.0f; //Distance from each selection dot
	public GameObject	DebugMenuObject; //DEBUG 
	public GameObject	DebugMenuButtonOn; //DEBUG 
	public GameObject	DebugMenuButtonOff; //DEBUG 
	public GameObject	DebugMenuButtonLabel; //DEBUG 
	public UILabel		LabelLevel; //The difficulty over the diamond.
	public UILabel		LabelTitle;
	private bool		DEBUG_UnlockAll = false; //Unlocks all the difficulties. //DEBUG
	private bool _ShowDebugMenu;  //DEBUG
	/// <summary>
	/// Starts at -1 so that the first assignment through Level always differs and always writes the
	/// label.
	/// </summary>
	private int 		_levelShownValue = -1; //Variable holding the value for the Level public property.
	public int 			Level
	{																//Setter for the diamond text. (Level over the diamond)
		set
		{															
			if(_levelShownValue != value) 
			{ 
				_levelShownValue = value; 
				LabelLevel.text = _levelShownValue.ToString(); 		//Update the diamond.
			} 
		}
	}
	private List<LevelCapsule>			 _capsules = new List<LevelCapsule>(); //The level capsules.
	private List<GameSelectionSelectDot>  _selectDots = new List<GameSelectionSelectDot>(); //Those dots that shows the current page.
	
	//////Change level section////////////////////////////////////
	int _currentSelection 		= -1; 
	int  _wantedSelection		= -1;
	private float _wantedX; //Horizontal position of the wanted page.
	private static bool _autoOpenInfoScreen = false; //Used to see if the help menu should shows up when entering this window.
	public static bool AutoOpenInfoScreen { set { _autoOpenInfoScreen = value; } }
	/// <summary>
	/// Clamped to 0.._totalPageCount-1, so this must not be written before CreateCapsules has set
	/// _totalPageCount. With a page count of 0 the clamp gives Mathf.Clamp(v,0,-1), which is 0.
	/// </summary>
	protected int CurrentSelection{ get{return _currentSelection; } set {if (value !=_currentSelection) {_currentSelection = Mathf.Clamp (value,0, _totalPageCount-1); UpdateSelectionInterface();}}} //Current page we are seeing. Redefines _currentSelection based on value.
	/// <summary>
	/// Clamped like CurrentSelection. The target X moves DistanceBetweenPages per page: with a
	/// spacing of 4, page 2 gives _wantedX = -8.
	/// </summary>
	protected int WantedSelection{ get{return _wantedSelection; } set {if (value !=_wantedSelection) {_wantedSelection = Mathf.Clamp (value,0,_totalPageCount-1);  _wantedX = -_wantedSelection*DistanceBetweenPages;}}}	 //Page we want to be. Redefines _wantedSelection based on value.
	private Vector3 _capsulesSpeed = Vector3.zero; //Speed when the capsule moves from wanted position to new wanted position.
	/// <summary>
	/// While true, the next Update snaps the capsules to the wanted position instead of sliding
	/// them. CreateCapsules sets it again after a rebuild.
	/// </summary>
	private bool _firstUpdate = true;
	//////////////////////////////////////////////////////////////
	
	//////Getting position and size of the container/////////////
	private Transform _capsulesCachedTransform;
	//////////////////////////////////////////////////////////////
	
	private int _totalPageCount; //Number of pages of levels.
	
	private Transform 				   _popupInfoParent; //The parent of the popup info. Used in open Function to be sure that the popup in right position.
	private PopupInfo.PopupInfoBackDelegate _closeInfoPopupDelegate;
	private PopupMenu.PopupMenuOkDelegate   _closePopupMenuOkDelegate; //Dedicated popup menu delegate because it is not the one used in the other scenes.
	private bool 					  	_isBusy 				= false; //Prevents input and transitions when busy.
	/// <summary>
	/// Set when a popup closes and cleared in the next Update, so the Escape that closed the popup
	/// does not also leave the scene.
	/// </summary>
	private bool						_justReturned			= false; //Prevents going back to mainscreen when returning from popupmenu or popupinfo through pressing Escape.
	protected void Awake () 
	{ 
		// Read here because it must be the parent at Awake time. The info popup is later shown
		// under this transform.
		_popupInfoParent = transform.parent; //Store the parent of this item (while it is still the parent).
		_capsulesCachedTransform = CapsulesGameObject.transform;
		_closeInfoPopupDelegate  = ClosePopupDelegate;
		_closePopupMenuOkDelegate = ClosePopupDelegate;
		UpdateDebugButton(); 
		UpdateInterfaceValues();
		UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading", false, null, null, null);// Preload maingame bg
		this.LittleCard.OnLittleCardClicked += this.OnLittleCardClicked;
	}
	
	protected override void Start () 
	{ 	
		base.Start();
		CreateCapsules(); 
		ManagerSingleton<AudioManager>.Instance.PlayMusic("Music.Menu.MU_MonsU_MainMenu", true, false); //Starts the music.
		if (AssetBundleJSONDataLoader<AdManager_Data>.Instance.IAdMenuBannerEnabled) 
		{ 
			ManagerSingletonPlugins<SellariaIADManager>.Instance.ShowInterstitial();
		}
	}
	

	protected override void Update ()
	{		
		if(Input.GetKeyDown(KeyCode.I))  //DEBUG - Info button can be used thru keyboard
		{																
			OnInfoButtonClicked();										
		} 
		// The check on _justReturned comes before the flag is cleared below. Reversing the order
		// would let the same key release close a popup and leave the scene.
		if(Input.GetKeyUp(KeyCode.Escape) && !_justReturned && !ManagerSingleton<WebManager>.Instance.IsActive())	 //Back button can be used thru keyboard
		{																							
			OnBackClicked();																	
		}
		
		if (_justReturned) 							//If a popup just came into a close, prevent trigger back functions.
		{ 
			_justReturned = false; 
		}
		
		//////Swipping zone behavior.///////
		if (!_isBusy) 															//We should not be busy in order to be able to swip the level capsules.
		{
			float swipeOffset = 0.0f; 											//offset initially 0 -- Nothing happens.
			if (SwippingZoneInputControl.AssignedTouches != null 
				&& SwippingZoneInputControl.AssignedTouches.Count > 0)			//When we get a touch in the screen...
			{
				TouchInfo touchInfo = SwippingZoneInputControl.AssignedTouches[0].GetTouchInfo();	//Gather information about touch.
				if (touchInfo.IsSwiped()) //Swipping touch behavior
				{
					// A swipe counts as left or right only when its x is beyond 0.5 either way, so a
					// vertical swipe, where x is near 0, moves nothing.
					if(touchInfo.GetSwipeDirection().x < -0.5f) //If swipping left...
					{
						WantedSelection++;	//We want to be one page away from current selection
					}
				}	
				
				if (touchInfo.IsSwiped())//Swipping touch behavior
				{
					if(touchInfo.GetSwipeDirection().x > 0.5f) //If swipping right...
					{
						WantedSelection--;	//We want to be one page away from current selection

					}
				}
				
				// The drag offset is recomputed every frame from the touch start, not added up.
				// Releasing the touch drops it back to 0.
				swipeOffset = touchInfo.GetDeltaPosFromStart().x; //Capsules will move toward new wanted position with an offset equal to how far we drag the touch on the X axis (Horizontal).
				float signSwipeOffset = Mathf.Sign(swipeOffset);
				swipeOffset = Mathf.Abs(swipeOffset);
				// Soft limit: offset = 300*d/(d+300), which stays below 300. A drag of 300 gives
				// 150, and a drag of 900 gives 225.
				swipeOffset = (-1.0f/(swipeOffset/300.0f + 1.0f) + 1.0f)*300; //Gives a nice slide when we drag from left to right or right to left the line of capsules.
				swipeOffset *= signSwipeOffset; 
			}
			
			Vector3 wantedPos = new Vector3 (_wantedX+swipeOffset,_capsulesCachedTransform.localPosition.y,_capsulesCachedTransform.localPosition.z); //We want the row of capusle to move horizontally from wanted position + offset.

			if (_firstUpdate)	//First update of capsule position.
			{ 
				_capsulesCachedTransform.localPosition = wantedPos; 
				_firstUpdate = false; 
			}
			else			//Not the first update: we want it to slide from a position to another using SpeedTransition.
			{
				Vector3 accel;
				// Only the acceleration comes back from this call. The code adds it to the speed,
				// and then moves the position by speed times the frame time.
				VectorTools.MoveToPosition3D(_capsulesCachedTransform.localPosition, wantedPos, _capsulesSpeed, MaxAcceleration, MaxSpeed, Time.deltaTime, out accel);
				_capsulesSpeed += accel; 
				_capsulesCachedTransform.localPosition += _capsulesSpeed * Time.deltaTime;
			}

			//The selected page should be the one in the center of the zone, wich location is in the center of the screen.
                CurrentSelection = Mathf.RoundToInt(-_capsulesCachedTransform.localPosition.x / DistanceBetweenPages);
			
					
		}
		//!Busy
	}
	
	/// <summary>
	/// Rebuilds every capsule and dot, so it can run more than once: at Start and again when the
	/// unlock-all toggle flips.
	/// </summary>
	private void CreateCapsules() //Called by Start and when toggling the unlock. Get the positions of the zone boundaries. Create all capsules with location and it's levelstate.
	{	
		//Getting limit of the zone where we can put capsules.
		Vector3 capsulesZoneTopLeftWorldPos = CapsulesZoneTopLeft.transform.position;
		Vector3 capsulesZoneBottomRightWorldPos = CapsulesZoneBottomRight.transform.position;
		float capsulesZoneWidth = Mathf.Abs(capsulesZoneBottomRightWorldPos.x - capsulesZoneTopLeftWorldPos.x);
		float capsulesZoneHeight = Mathf.Abs(capsulesZoneBottomRightWorldPos.y - capsulesZoneTopLeftWorldPos.y);
		
		for (int i = 0; i < _capsules.Count; i++) //Destroy capsules.
		{ 
			Destroy(_capsules[i].gameObject); 
		} 
		_capsules.Clear();	//Empty capsule list.
		for (int i = 0; i < _selectDots.Count; i++) //Destroy page selection dots.
		{ 
			Destroy(_selectDots[i].gameObject); 
		} 
		_selectDots.Clear(); //Empty page selection dots list.
		

		int levelCount = 30; //Total levels.
		// With 30 levels and 5 columns, (30+1)/5 = 6 rows are possible, so the page keeps
		// RowCountPerPage rows. This value sets only the vertical spacing. Placement below still
		// uses RowCountPerPage.
		int rowCountPerPage = Mathf.Min((levelCount + 1) / ColumnCount, RowCountPerPage); //CALCULATING THE NUMBER OF ROW IN A PAGE: If off screen row are not supposed to exist, hide them.
		// Ceiling division: 30 levels at 5x2 per page give (29/10)+1 = 3 pages.
		_totalPageCount = ((levelCount - 1) / (ColumnCount * RowCountPerPage)) + 1; //Calculating the number of pages we need.
		int levelsPerPage = (ColumnCount * RowCountPerPage);			////FOR EACH PAGE STORE THE NUMBER OF TOTAL LEVELS LOADED. The Nth page is the level Y*(N-1) to Y*N.
		
		int playerLevelProgress = GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.CurrentMinigame]; //To set status as locked or not of capsules from available GameManagerData.
		// Takes the x of a unit vector transformed into world space, less this window's position,
		// as the pixel-to-world factor.
		float capsuleWorldWidth = CapsuleZoneCellPixelWidth * (base.transform.TransformPoint(new Vector3(1,0,0)).x - base.transform.position.x); //Convert Pixels => Unity Units.
		float capsuleWorldHeight = CapsuleZoneCellPixelHeight * (base.transform.TransformPoint(new Vector3(0,1,0)).y - base.transform.position.y); //Convert Pixels => Unity Units.
		
		//Calculating the spacing we have between each capsules and the margins from the limits of the CapsuleZone in X and Y.
		float capsuleZoneSpaceForEachCapsuleX = capsulesZoneWidth - ColumnCount * capsuleWorldWidth; //The space over to have between each cell.
		float capsuleZoneSpaceForEachCapsuleY = capsulesZoneHeight - rowCountPerPage * capsuleWorldHeight;
		// The free space is split into ColumnCount+1 equal gaps, so the outer margins match the
		// gaps between capsules.
		float capsuleMarginX = capsuleZoneSpaceForEachCapsuleX / (ColumnCount + 1);
		float capsuleMarginY = capsuleZoneSpaceForEachCapsuleY / (rowCountPerPage + 1);
		// Offset in world space between neighbouring pages. It is added once per page to each
		// capsule's x.
		float pageWorldOffsetX = _capsulesCachedTransform.TransformPoint(new Vector3(DistanceBetweenPages, 0, 0)).x - _capsulesCachedTransform.position.x;
		
		//Create and Locate all capsules.
		for (int i = 0; i < levelCount; ++i) //1 by 1
		{
			LevelCapsule capsule = ((GameObject)Instantiate(CapsulePrefab)).GetComponent<LevelCapsule>();
			
			Transform capsuleCachedTransform = capsule.transform;
			// This holds the prefab's local position, which is put back after reparenting. Only the
			// scale is reset.
			Vector3 capsuleLocalPosition = capsuleCachedTransform.localPosition;
			
			capsuleCachedTransform.parent = CapsulesGameObject.transform;
			capsuleCachedTransform.localScale = Vector3.one;
			capsuleCachedTransform.localPosition = capsuleLocalPosition;
            
		//Fetching world location.
            int nbCol = (i % ColumnCount); 
            int nbRow = (i / ColumnCount) % RowCountPerPage;
            int nbPage = (i / (ColumnCount * RowCountPerPage));
            
            float x = capsulesZoneTopLeftWorldPos.x + (capsuleMarginX * (nbCol + 1)) + (nbCol * capsuleWorldWidth) + (capsuleWorldWidth / 2) + (nbPage * pageWorldOffsetX);
            float y = capsulesZoneTopLeftWorldPos.y - (capsuleMarginY * (nbRow + 1)) - (nbRow * capsuleWorldHeight) - (capsuleWorldHeight / 2);
            capsuleCachedTransform.position = new Vector3(x, y, capsuleCachedTransform.position.z);
			
			// LevelData is read from index 1, so capsule i shows level i+1. Capsules past Count-1
			// are created and positioned but get no level, state or click handler.
			if(i < GameData.Instance.CurrentPlayerData.RunsBestData[(int)GameManager.CurrentMinigame].LevelData.Count-1) //Locking levels if needed.
			{
                GameData.RunData runData = GameData.Instance.CurrentPlayerData.RunsBestData[(int)GameManager.CurrentMinigame].LevelData[i+1];
                capsule.Level = (i+1);
                capsule.StarCount = runData.StarCount;
                //Set state
                if( i < playerLevelProgress || _unlockAllDifficulties || DEBUG_UnlockAll)
                {
                    if(runData.Played)
                    {
                        capsule.CurrentState = LevelCapsule.StateType.Played;
                    }
                    else
                    {
                        capsule.CurrentState = LevelCapsule.StateType.New;
                    }
                }
                else
                {
                    capsule.CurrentState = LevelCapsule.StateType.Locked;
                }
                capsule.OnCapsuleClick += this.OnCapsuleClick;
            }

			_capsules.Add(capsule); //add capsule created to list.

		}

		// CurrentSelection here is one page past WantedSelection, and the clamp keeps it in range.
		// Update overwrites it from the position on the first frame.
		CurrentSelection = ((playerLevelProgress - 1) / levelsPerPage) + 1;//Calculate page number of tell what page the player can be on.
		// Page of the highest unlocked level: with progress 11 and 10 per page, (10/10) = page 1.
		// With progress 0, (-1/10) truncates to 0.
		WantedSelection = ((playerLevelProgress - 1) / levelsPerPage);
		
		_firstUpdate=true; 
		
		//Making page selection dots
		for(int i=0; i<_totalPageCount; ++i)
		{
			GameObject goSelDot = (GameObject)Instantiate(SelectDotPrefab);
			
			Transform goSelDotTransform = goSelDot.transform;
			goSelDotTransform.transform.parent = SelectDotObject.transform;
			// Centres the dots on the container: for 3 dots 50 apart, x = -50, 0, 50.
			goSelDotTransform.transform.localPosition = new Vector3(((_totalPageCount - 1)/2f - i)*-DistanceBetweenSelectedDots, 0,0);
			goSelDotTransform.transform.localScale = Vector3.one;
			
			_selectDots.Add (goSelDot.GetComponentInChildren<GameSelectionSelectDot>());
		}
		UpdateSelectionInterface(); //The page may already be the one Update computes.
	}

	private void OnCapsuleClick(LevelCapsule capsule)
	{
		// The lock check runs before the busy check; a locked capsule opens its popup only when
		// not busy.
		if (DEBUG_UnlockAll || _unlockAllDifficulties || capsule.Level <= GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.CurrentMinigame])//DEBUG
		{ 
			if (_isBusy) 
			{ 
				return; 
			}
			GameManager.SelectedDifficulty = capsule.Level; //Level chosen
			StartGame(); 									//Launch game.
		}
		else if (!_isBusy)									//User understand that level is not unlocked. Tells how to unlock it.
		{ 
			_isBusy = true; 
			PopupMenu.ShowPopup( SellariaLocalization.Instance.GetValue("PopupLockedLevel_Title"),  SellariaLocalization.Instance.GetValue("PopupLockedLevel_Content"), _closePopupMenuOkDelegate ); //Pops the message.
		}
	}
	
	private void StartGame () 
	{	
		ManagerSingleton<AudioManager>.Instance.FadeMusic(true); //Fade music for it to end properly. Swipe transition may appear while music is on though.
		GameManager.StartGame();
		// Set after StartGame, so it only blocks further input during the load.
		_isBusy = true; //Busy while loading scene...
	}
	
	private void OnBackClicked()
	{ 
		if (_isBusy)   //Wait until we can get out of this window.
		{ 
			return; 
		} 
		
		_isBusy = true; 							//Busy while loading scene...
		GameFlowManager.LoadScene("GameSelection",  "LoadingScreen_Black"); 
	}
	
	private void OnLittleCardClicked(LittleCard littleCard)
	{
		//LastSceneName is used for backbutton on CharacterSelection. We want to go back from here and not main menu.
		CharacterSelection.LastSceneName = "LevelSelection";
		GameFlowManager.LoadScene("CharacterSelect","LoadingScreen_Black");
	}

	//DEBUG
	public void ShowDebugMenu() { _ShowDebugMenu = true; UpdateDebugButton(); } //DEBUG
	public void HideDebugMenu() { _ShowDebugMenu = false; UpdateDebugButton();} //DEBUG
	public void UpdateDebugButton()															//DEBUG
	{																						//DEBUG
		DebugMenuObject.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu && _ShowDebugMenu); 	//DEBUG
		DebugMenuButtonOn.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu && !_ShowDebugMenu); //DEBUG
		DebugMenuButtonOff.SetActive(BuildConfig_Data.Instance.LevelSelectDebugMenu && _ShowDebugMenu); //DEBUG	
		DebugMenuButtonLabel.SetActive( BuildConfig_Data.Instance.LevelSelectDebugMenu ); 	//DEBUG
	}
	private bool _unlockAllDifficulties = false; //Unlock all the difficulties. //DEBUG
	public void ToggleUnlockAllDifficulties() //DEBUG
	{
		_unlockAllDifficulties = !_unlockAllDifficulties;	//DEBUG
		this.CreateCapsules(); //Relocking capsule! 		//DEBUG
	}

	public void OnInfoButtonClicked() //Pop the info popup.
	{
		if (_isBusy) 
		{ 
			return; 
		}
		
		_isBusy = true; 
		PopupInfo.Instance.Show(_closeInfoPopupDelegate, _popupInfoParent.transform); //Show the popup.
	}
	
	private void ClosePopupDelegate() 
	{	
		_isBusy = false;				//No longer busy.
		_justReturned = true;			//We just return from a popup.
	}
	
	public override void Open()
	{
		base.Open();
		_isBusy = false;
		// The flag is static, so a value set before this window opens carries over into the next
		// Open, which clears it after using it.
		if (_autoOpenInfoScreen) 		//Used when we want to pop the popup instantly instead of having to push the Info button.
		{
			_isBusy = true; 
			PopupInfo.Instance.Show(_closeInfoPopupDelegate, _popupInfoParent.transform);  //Pop the popup.
			// Clears the static flag through the setter, so the info screen pops up automatically
			// only once.
			AutoOpenInfoScreen = false; 
		}		
	}
	
	public override void Close()
	{
		base.Close();
	}
	
	//Updates the selected state of the page dots.
	private void UpdateSelectionInterface()
	{
		// Skips the update while no page is valid, for example before any capsules exist.
		if( _currentSelection < 0 || _currentSelection >= _totalPageCount ) 
		{
			return;
		}
					
	    for(int i=0; i<_selectDots.Count; ++i)
	    {
	        _selectDots[i].Selected = (i==_currentSelection);
	    }
	}

    public void UpdateInterfaceValues()
    {
        //Update Current Difficulty
        Level = GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1;
        LabelTitle.text = GameManager.GetMinigameName(GameManager.CurrentMinigame);
    }
}
