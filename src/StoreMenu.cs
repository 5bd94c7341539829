/*
 * Shows a swipeable row of store capsules for whichever tab is selected, and keeps the coin and
 * second-chance labels up to date. Assigning SelectedTab updates the tab visuals and rebuilds the
 * row through UpdateTabs and UpdateCapsules. The Boost and Item tabs build their capsules at once
 * from Store_Data. The IAP tab only asks InAppPurchasesManager for item info, and its capsules are
 * built later in OnGetItemsSucceeded. Each frame, Update springs the capsule parent toward
 * _wantedX plus a damped drag offset, then picks CurrentSelection as the capsule nearest the
 * center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreMenu : UIWindow 
{	
	/// <summary>
	/// Read only by the Boost branch of UpdateCapsules, and reset at the end of every
	/// UpdateCapsules call, so a preselection applies to one build only.
	/// </summary>
	public static PowerupType StartBoostToShow = PowerupType.None;
	/// <summary>
	/// Compared against the level-group index (0 or 1) in the Boost build; -1 matches no group.
	/// </summary>
	public static int StartBoostToShowLevel = -1;

	/// <summary>
	/// These values are cast to int to index CapsulePrefabs, so that list must hold the prefabs in
	/// this order.
	/// </summary>
	public enum TabType
	{
		Boost = 0,
		Item = 1,
		IAP = 2
	}

	/// <summary>
	/// A tab button set up in the inspector. Init must run before Update or UpdateValues, because
	/// both use the transform, sprite and label it caches. StoreMenu.Awake copies the shared sprite
	/// names, colors and Y offset into every tab.
	/// </summary>
	[Serializable]
	public class Tab
	{
	// Inspector fields
		public GameObject TabObject;
		public TabType Type;
		
	// Private fields
		private UISprite _button = null;
		private UILabel _label = null;
		private bool _isActive = false;
		private string _buttonSelectedSpriteName;
		private string _buttonUnselectedSpriteName;
		private Color _selectedLabelColor;
		private Color _unselectedLabelColor;
		private float _selectedYOffset = 0f;
		private Vector3 _lastSpeed;
		private Transform _tabCachedTransform;
		
	// Public properties
		public UISprite Button
		{
			get { return this._button; }
			set { this._button = value; }
		}
		
		public UILabel Label
		{
			get { return this._label; }
			set { this._label = value; }
		}
		
		public bool IsActive
		{
			get { return this._isActive; }
			// The setter refreshes the sprite and label color at once, so Init must already have
			// cached _button and _label.
			set { this._isActive = value; this.UpdateValues(); }
		}
		
		public string ButtonSelectedSpriteName
		{
			get { return this._buttonSelectedSpriteName; }
			set { this._buttonSelectedSpriteName = value; }
		}
		
		public string ButtonUnselectedSpriteName
		{
			get { return this._buttonUnselectedSpriteName; }
			set { this._buttonUnselectedSpriteName = value; }
		}
		
		public Color SelectedLabelColor
		{
			get { return this._selectedLabelColor; }
			set { this._selectedLabelColor = value; }
		}
		
		public Color UnselectedLabelColor
		{
			get { return this._unselectedLabelColor; }
			set { this._unselectedLabelColor = value; }
		}
		
		public float SelectedYOffset
		{
			get { return this._selectedYOffset; }
			set { this._selectedYOffset = value; }
		}
		
	// Public methods
		public void Init()
		{
			this._tabCachedTransform = this.TabObject.transform;
			this._button = this.TabObject.GetComponentInChildren<UISprite>();
			this._label = this.TabObject.GetComponentInChildren<UILabel>();
			this._lastSpeed = Vector3.zero;
		}
		
		/// <summary>
		/// Slides the tab vertically toward SelectedYOffset while active and toward 0 otherwise.
		/// Only the Y component of the speed that MoveToPosition3D leaves in _lastSpeed is
		/// integrated, so local X and Z never change.
		/// </summary>
		public void Update()
		{
			// Flow tabs
			Vector3 wantedPosition = new Vector3( 0f, this.IsActive? this._selectedYOffset : 0f, 0f );
			Vector3 currentPosition = new Vector3( 0f, this._tabCachedTransform.localPosition.y, 0f );
			
			VectorTools.MoveToPosition3D( currentPosition, 
			                              wantedPosition, 
			                              ref this._lastSpeed, 
			                              1000f, 
			                              1000f, 
			                              Time.deltaTime );
			
			this._tabCachedTransform.localPosition += new Vector3( 0f, this._lastSpeed.y, 0f ) * Time.deltaTime;
		}
		
		public void UpdateValues()
		{
			this._button.spriteName = this.IsActive? this._buttonSelectedSpriteName : this._buttonUnselectedSpriteName;
			this._label.color = this.IsActive? this._selectedLabelColor : this._unselectedLabelColor;
		}
	}
	
	/// <summary>
	/// Parent of every capsule; its local X is what Update animates to scroll the row.
	/// </summary>
	public GameObject CapsuleObject;
	public GameObject SelectDotObject;
	public GameObject SelectDotPrefab;
	
	public InputControl SwipeInputControl;
	
	/// <summary>
	/// Indexed by (int)TabType in CreateCapsule.
	/// </summary>
	public List<GameObject> CapsulePrefabs = new List<GameObject>();
	
	public UILabel LabelLevel;
	public UILabel LabelCoinCount;
	public UILabel LabelSecondChanceCount;
	
	public StoreLoading StoreLoading;
	
	public List<Tab> Tabs = new List<Tab>();
	
	public GameObject DebugMenu;
	public string TabButtonSelectedSpriteName;
	public string TabButtonUnselectedSpriteName;
	public Color TabSelectedLabelColor;
	public Color TabUnselectedLabelColor;
	public float SelectedYOffset = 0f;
	/// <summary>
	/// Horizontal spacing between neighbouring select dots in SetupSelectDotsForCurrentCapsuleList.
	/// </summary>
	public float DistanceBetweenSelectedDots = 35f;
	
	/// <summary>
	/// Acceleration and speed limits passed to MoveToPosition3D for the capsule scroll in Update.
	/// </summary>
	public float MaxAcceleration = 8000f;
	public float MaxSpeed = 30000f;
	
	private int _selectedTab = -1;
	
	/// <summary>
	/// -1 means no tab. On a real change, the IAP event subscription moves from the old tab to the
	/// new one, so only a selected IAP tab listens; then the row is rebuilt. Assigning the current
	/// value does nothing.
	/// </summary>
	protected int SelectedTab
	{
		get { return this._selectedTab; }
		set
		{
			if ( value != this._selectedTab )
			{
				if ( this._selectedTab != -1 && this.Tabs[ this._selectedTab ].Type == TabType.IAP )
				{
					ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsSucceeded -= new InAppPurchasesManager.OnGetItemsSucceededHandler(OnGetItemsSucceeded);
					ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsFailed -= new InAppPurchasesManager.OnGetItemsFailedHandler(OnGetItemsFailed);
				}
				
				if ( value != -1 && this.Tabs[ value ].Type == TabType.IAP )
				{
					ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsSucceeded += new InAppPurchasesManager.OnGetItemsSucceededHandler(OnGetItemsSucceeded);
					ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsFailed += new InAppPurchasesManager.OnGetItemsFailedHandler(OnGetItemsFailed);
				}
				
				this._selectedTab = value;
				this.UpdateTabs();
			}
		}
	}
	
	private int _currentSelection = -1;

	/// <summary>
	/// Clamped to the capsule range, or forced to 0 when there are no capsules. With 5 capsules,
	/// assigning 7 stores 4.
	/// </summary>
	protected int CurrentSelection 
	{
		get { return this._currentSelection; }
		set
		{
			if ( value != this._currentSelection )
			{
				if ( this._capsuleObjects.Count > 0 )
				{
					this._currentSelection = Mathf.Clamp( value, 0, this._capsuleObjects.Count - 1 );
				}
				else
				{
					this._currentSelection = 0;
				}	
			}
		}
	}
	
	private int _wantedSelection = -1;
	
	/// <summary>
	/// Clamped like CurrentSelection. It then marks only the matching dot as selected and sets
	/// _wantedX to the negative of that capsule's local X, so shifting the parent by it centers the
	/// capsule. A capsule at x=440 gives _wantedX=-440.
	/// </summary>
	protected int WantedSelection
	{
		get { return this._wantedSelection; }
		set
		{
			if ( value != this._wantedSelection )
			{
				if ( this._capsuleObjects.Count > 0 )
				{
					this._wantedSelection = Mathf.Clamp( value, 0, this._capsuleObjects.Count - 1 );
				}
				else
				{
					this._wantedSelection = 0;
				}
				
				for ( int i = 0; i < this._selectDots.Count; i++ )
				{
					// Each dot is set on every change, so the previously selected dot is cleared.
					this._selectDots[ i ].Selected = i == this._wantedSelection;
				}

				if ( this._cachedCapsulesTransform.Count > 0 )
				{
					this._wantedX = -this._cachedCapsulesTransform[ this._wantedSelection ].localPosition.x;
				}
				else
				{
					this._wantedX = 0f;
				}
			}
		}
	}
	
	private float _wantedX = 0f;
	
	private Transform _capsulesParentCachedTransform;
	
	/// <summary>
	/// Extra gap added after each capsule's measured width when laying out the row.
	/// </summary>
	[SerializeField]
	private float _capsuleXSpacingOffset;
	
	/// <summary>
	/// These three lists stay index-aligned, one entry per capsule. CreateCapsule fills them
	/// together and ClearCapsuleUI empties them together.
	/// </summary>
	private List<GameObject> _capsuleObjects = new List<GameObject>();
	private List<StoreCapsule> _capsules = new List<StoreCapsule>();
	private List<Transform> _cachedCapsulesTransform = new List<Transform>();
	
	private List<GameSelectionSelectDot> _selectDots = new List<GameSelectionSelectDot>();
	
	/// <summary>
	/// Velocity of the capsule parent, carried across frames by Update.
	/// </summary>
	private Vector3 _capsulesSpeed = Vector3.zero;
	
	/// <summary>
	/// Values last written to the labels; Update rewrites a label only when its value differs.
	/// </summary>
	private int _lastCoinCount = -1;
	private int _lastSecondChanceCount = -1;
	
	/// <summary>
	/// Tabs are initialized before SelectedTab is assigned, because that assignment sets IsActive
	/// and builds capsules. The parent transform is cached first for the same reason.
	/// </summary>
	private void Awake ()
	{
		this._capsulesParentCachedTransform = this.CapsuleObject.transform;
		
		foreach ( Tab tab in this.Tabs )
		{
			tab.Init();
			tab.ButtonSelectedSpriteName = this.TabButtonSelectedSpriteName;
			tab.ButtonUnselectedSpriteName = this.TabButtonUnselectedSpriteName;
			tab.SelectedLabelColor = this.TabSelectedLabelColor;
			tab.UnselectedLabelColor = this.TabUnselectedLabelColor;
			tab.SelectedYOffset = this.SelectedYOffset;
		}
		
		// The stored level is zero-based; a stored 0 shows as "1".
		this.LabelLevel.text = ( GameData.Instance.GetCurrentCharacterLevelProgression().Level + 1 ).ToString();
		
		this.CurrentSelection = 0;
		this.WantedSelection = 0;

		// Changing from -1 to 0 activates the first tab and performs the first capsule build.
		this.SelectedTab = 0;
		
		this._lastCoinCount = GameData.Instance.CurrentPlayerData.Coins;
		this.LabelCoinCount.text = SellariaLocalization.Instance.GetFormattedInt( GameData.Instance.CurrentPlayerData.Coins );
		
		this._lastSecondChanceCount = GameData.Instance.CurrentPlayerData.SecondChanceCount;
		this.LabelSecondChanceCount.text = SellariaLocalization.Instance.GetFormattedInt( GameData.Instance.CurrentPlayerData.SecondChanceCount );
		
		this.DebugMenu.SetActive( BuildConfig_Data.Instance.StoreDebugMenu );

		//Reset new powerup notification
		GameData.Instance.CurrentPlayerData.HasNewPowerUpUnlocked = false;
		// Persists the cleared new-powerup flag right away.
		GameData.Save();
	}
	
	private void OnDestroy()
	{
		// Drops the IAP subscription if the window closes while that tab is selected.
		if ( this.Tabs[ this._selectedTab ].Type == TabType.IAP )
		{
			ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsSucceeded -= new InAppPurchasesManager.OnGetItemsSucceededHandler(OnGetItemsSucceeded);
			ManagerSingleton<InAppPurchasesManager>.Instance.OnGetItemsFailed -= new InAppPurchasesManager.OnGetItemsFailedHandler(OnGetItemsFailed);	
		}
		
		GameData.Save();
	}

	private void OnApplicationPause( bool pause ) 
	{
		// Saves only when the app is paused, not when it resumes.
		if ( pause == true ) 
		{
			GameData.Save();
		}
	}

	private void UpdateCapsules()
	{
		// UpdateCapsules empties the row and resets both selections, then fills the row for the
		// selected tab type and snaps the parent back to X=0.
		Debug.Log( "StoreMenu.UpdateCapsules(), currentType=" + this.Tabs[ this.SelectedTab ].Type + "");
		
		this.ClearCapsuleUI();
		
		// Both selections are reset while the list is empty, so each becomes 0.
		this.CurrentSelection = 0;
		this.WantedSelection = 0;
		
		switch ( this.Tabs[ this.SelectedTab ].Type )
		{					
			case TabType.Boost:
			{
				float capsuleXOffset = 0f;
				
//Loop over the levels first, then the powerups, so that they're grouped that way on the menu
				for (int i = 0; i < 2; i++)  //iterate over number of level groups
				{
					// Level groups form the outer loop, so capsules are ordered by level first.
					// With item A having 2 levels and item B having 1, the order is A0, B0, A1.
					foreach (Store_Data.JSONTabBoost.JSONItem levelPowerups in AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items)
					{
						if (levelPowerups.Levels.Count <= i)  //this powerup does not have a level group for this
						{
							continue;
						}

							// The cast throws InvalidCastException unless the Boost prefab's
							// StoreCapsule is a StoreBoostCapsule.
							StoreBoostCapsule created = (StoreBoostCapsule)this.CreateCapsule(levelPowerups, i, ref capsuleXOffset);
							if (StartBoostToShowLevel == i && created.BoostType == StartBoostToShow)
							{
								// The dots don't exist yet, so this only records the index and
								// sets _wantedX. SetupSelectDotsForCurrentCapsuleList later reads
								// _wantedSelection to highlight the matching dot.
								this.WantedSelection = _capsuleObjects.Count - 1;
							}
					}
				}
				
				this.SetupSelectDotsForCurrentCapsuleList();
				break;
			}
			
			case TabType.Item:
			{
				float capsuleXOffset = 0f;
				
				foreach ( Store_Data.JSONTabItems.JSONItem itemData in AssetBundleJSONDataLoader<Store_Data>.Instance.TabItems.Items )
				{
					// Item capsules have no level, so -1 is passed.
					this.CreateCapsule( itemData, -1, ref capsuleXOffset );
				}
				
				this.SetupSelectDotsForCurrentCapsuleList();
				break;
			}
			
			case TabType.IAP:
			{
				// Without internet no request is made, and the IAP row stays empty.
				if ( GUIHelper.CheckInternetAvailability() == true )
				{
					List<string> itemsIds = new List<string>();

					foreach ( Store_Data.JSONTabIAP.JSONItem iapItem in AssetBundleJSONDataLoader<Store_Data>.Instance.TabIAP.Items)
					{
						itemsIds.Add( iapItem.StoreId );
					}
					
					// Capsules for this tab come later, from OnGetItemsSucceeded or
					// OnGetItemsFailed.
					ManagerSingleton<InAppPurchasesManager>.Instance.UpdateItemsInfo( itemsIds );
				}

				break;
			}
		}
		
		// The parent snaps to 0, but _wantedX may point at a preselected capsule, so Update then
		// scrolls to it.
		this._capsulesParentCachedTransform.localPosition = Vector3.zero;
	
		//clear out these values, since we've used them to open the Menu
		StartBoostToShow = PowerupType.None;
		StartBoostToShowLevel = -1;
	}
	
	/// <summary>
	/// Destroys every capsule and dot object and empties all four lists, ready for a rebuild.
	/// </summary>
	private void ClearCapsuleUI()
	{
		foreach ( GameObject capsule in this._capsuleObjects )
		{
			Destroy( capsule );
		}
		this._capsuleObjects.Clear();
		this._capsules.Clear();
		
		this._cachedCapsulesTransform.Clear();
		
		foreach( GameSelectionSelectDot selectDot in this._selectDots )
		{
			Destroy( selectDot.gameObject );
		}
		
		this._selectDots.Clear();
	}
	
	/// <summary>
	/// Instantiates the prefab for the current tab under CapsuleObject at xOffset, then advances
	/// xOffset by the capsule's measured width plus spacing. With widths of 200 and a spacing of
	/// 20, capsules land at 0, 220 and 440. capsuleData is whatever JSON item type the current tab
	/// uses.
	/// </summary>
	private StoreCapsule CreateCapsule ( object capsuleData, int level ,ref float xOffset )
	{
		GameObject capsuleObject = (GameObject)GameObject.Instantiate ( this.CapsulePrefabs[ (int)this.Tabs[ this.SelectedTab ].Type ] );
		Transform capsuleTransform = capsuleObject.transform;
		
		capsuleTransform.parent = this.CapsuleObject.transform;
		capsuleTransform.localPosition = new Vector3( xOffset, 0f, 0f );
		capsuleTransform.localScale = Vector3.one;
		
		this._capsuleObjects.Add( capsuleObject );
		this._cachedCapsulesTransform.Add( capsuleTransform );
		
		xOffset += NGUIMath.CalculateRelativeWidgetBounds( this.CapsuleObject.transform, capsuleTransform ).size.x + this._capsuleXSpacingOffset;
		
		StoreCapsule capsule = capsuleObject.GetComponent<StoreCapsule>();
		
		capsule.TabType = this.Tabs[ this.SelectedTab ].Type;
		capsule.SetValues( capsuleData, level );
		// Each capsule's buy event refreshes the whole row through OnCapsuleBuy.
		capsule.OnBuy += OnCapsuleBuy;
		capsule.OnClick += OnCapsuleClick;
		
		this._capsules.Add( capsule );
		
		return capsule;
	}
	
	/// <summary>
	/// Creates one dot per capsule, spaced DistanceBetweenSelectedDots apart, then shifts the
	/// container left by half the span so the row is centered. Four dots at 35 apart span 0 to 105,
	/// giving a container X of -52.5.
	/// </summary>
	private void SetupSelectDotsForCurrentCapsuleList()
	{
		// Returns early when there are no capsules, so the dot lookups below never index an empty
		// list.
		if ( this._capsules.Count == 0 )
		{
			return;
		}	
		
		int capsulePosition = 0;
		
		foreach( StoreCapsule storeCapsule in this._capsules )
		{
			GameObject selectDotObject = (GameObject)GameObject.Instantiate( this.SelectDotPrefab );
			Transform selectDotTransform = selectDotObject.transform;
			selectDotTransform.parent = this.SelectDotObject.transform;
			selectDotTransform.localPosition = new Vector3( capsulePosition++ * this.DistanceBetweenSelectedDots, 0f, 0f);
			selectDotTransform.localScale = Vector3.one;
			
			this._selectDots.Add ( selectDotObject.GetComponentInChildren<GameSelectionSelectDot>() );		
		}
		
		
		Vector3 selectDotFirstObjLocalPosition = this._selectDots[ 0 ].transform.localPosition;
		Vector3 selectDotLastObjLocalPosition = this._selectDots[ this._selectDots.Count - 1 ].transform.localPosition;
		
		Vector3 selectDotsNewLocalPos = this.SelectDotObject.transform.localPosition;
		selectDotsNewLocalPos.x = -0.5f * ( selectDotLastObjLocalPosition.x - selectDotFirstObjLocalPosition.x );
		this.SelectDotObject.transform.localPosition = selectDotsNewLocalPos;

		// Uses the preselected capsule when it is in range, and otherwise falls back to the first
		// dot.
		int iInitialCapsulePosition = this._wantedSelection>=0 && this._wantedSelection<this._selectDots.Count ? this._wantedSelection : 0;
		this._selectDots[ iInitialCapsulePosition ].Selected = true;
	}
	
	/// <summary>
	/// Builds one IAP capsule per Store_Data IAP entry, in data order, and gives each one the
	/// shared StoreLoading.
	/// </summary>
	private void OnGetItemsSucceeded( Dictionary<string, StoreItem> items )
	{
		float capsuleXOffset = 0f;

		foreach ( Store_Data.JSONTabIAP.JSONItem IAPData in AssetBundleJSONDataLoader<Store_Data>.Instance.TabIAP.Items)
		{
			StoreIAPCapsule capsule = (StoreIAPCapsule)this.CreateCapsule( IAPData, -1, ref capsuleXOffset );
			
			capsule.StoreLoading = this.StoreLoading;
		}
		
		this.SetupSelectDotsForCurrentCapsuleList();
	}
	
	/// <summary>
	/// Shows a localized popup, and the IAP row stays empty.
	/// </summary>
	private void OnGetItemsFailed()
	{
		// Show popup of unable to download this right now..
		string title = SellariaLocalization.Instance.GetValue( "CoinPacksUnavailableTitle" );
		string content = SellariaLocalization.Instance.GetValue( "CoinPacksUnavailableMessage" );
		
		PopupMenu.ShowPopup( title, content );
	}
	
	private void OnCapsuleClick( StoreCapsule storeCapsule )
	{
	}
	
	/// <summary>
	/// Refreshes every capsule, not just the one bought.
	/// </summary>
	private void OnCapsuleBuy( StoreCapsule storeCapsule )
	{
		foreach ( StoreCapsule capsule in this._capsules )
		{
			capsule.UpdateInterface();
		}
	}
	
	/// <summary>
	/// Activates only the tab at SelectedTab, then rebuilds the row for it.
	/// </summary>
	private void UpdateTabs()
	{
		for ( int i = 0; i < this.Tabs.Count; i++ )
		{
			this.Tabs[ i ].IsActive = this.SelectedTab == i;
		}

		this.UpdateCapsules();
	}
	
	/// <summary>
	/// Each frame this animates the tabs, turns swipes into selection steps, scrolls the row, picks
	/// the centered capsule, refreshes changed counters and handles Escape.
	/// </summary>
	protected override void Update()
	{
		foreach ( Tab tab in this.Tabs )
		{
			tab.Update();
		}

		float swipeOffset = 0f;
		
		if ( this.SwipeInputControl.AssignedTouches != null && this.SwipeInputControl.AssignedTouches.Count > 0 )
		{
			TouchInfo currentTouchInfo = this.SwipeInputControl.AssignedTouches[ 0 ].GetTouchInfo();
			
			// A swipe whose X direction is below -0.5 moves to the next capsule, and one above 0.5
			// moves to the previous one.
			if ( currentTouchInfo.IsSwiped() && currentTouchInfo.GetSwipeDirection().x < -0.5f )
			{
				this.WantedSelection++;
			}

			if ( currentTouchInfo.IsSwiped() && currentTouchInfo.GetSwipeDirection().x > 0.5f )
			{
				this.WantedSelection--;
			}

			// The drag distance d is damped to 300·d/(d+300) with its sign kept. A drag of 300
			// becomes 150 and a drag of 900 becomes 225, approaching but never reaching 300.
			swipeOffset = currentTouchInfo.GetDeltaPosFromStart().x;
			float swipeSign = Mathf.Sign( swipeOffset );
			swipeOffset = Mathf.Abs( swipeOffset );
			
			swipeOffset = ( -1f / ( ( swipeOffset / 300f ) + 1f ) + 1f ) * 300f;

			swipeOffset *= swipeSign;
		}
		
		Vector3 wantedCapsulePosition = new Vector3( this._wantedX + swipeOffset, 
		                                             this._capsulesParentCachedTransform.localPosition.y, 
		                                             this._capsulesParentCachedTransform.localPosition.z );
		
		Vector3 capsuleAcceleration;
		
		// The acceleration comes back through the out parameter and is added to the stored speed,
		// which is then integrated over deltaTime.
		VectorTools.MoveToPosition3D( this._capsulesParentCachedTransform.localPosition, 
		                              wantedCapsulePosition, 
		                              this._capsulesSpeed, 
		                              this.MaxAcceleration, 
		                              this.MaxSpeed, 
		                              Time.deltaTime,
		                              out capsuleAcceleration );
		
		this._capsulesSpeed += capsuleAcceleration;

		this._capsulesParentCachedTransform.localPosition += this._capsulesSpeed * Time.deltaTime;

		// Picks the capsule whose local X is closest to the negated parent X, which is the visual
		// center. With the parent at -430 and capsules at 0, 220 and 440, the distances are 430,
		// 210 and 10, so 2 is chosen; an empty row leaves 0.
		float lastSmallestDistance = float.MaxValue;
		int currentSelection = 0;
		
		for ( int i = 0; i < this._cachedCapsulesTransform.Count; i++ )
		{
			float actualDistance = Mathf.Abs( -this._capsulesParentCachedTransform.localPosition.x - this._cachedCapsulesTransform[ i ].localPosition.x );
			
			if ( actualDistance < lastSmallestDistance )
			{
				lastSmallestDistance = actualDistance;
				currentSelection = i;
			}
		}
		
		this.CurrentSelection = currentSelection;
		
		if ( this._lastCoinCount != GameData.Instance.CurrentPlayerData.Coins )
		{
			this._lastCoinCount = GameData.Instance.CurrentPlayerData.Coins;
			this.LabelCoinCount.text = SellariaLocalization.Instance.GetFormattedInt( GameData.Instance.CurrentPlayerData.Coins );
		}
		
		if ( this._lastSecondChanceCount != GameData.Instance.CurrentPlayerData.SecondChanceCount )
		{
			this._lastSecondChanceCount = GameData.Instance.CurrentPlayerData.SecondChanceCount;
			this.LabelSecondChanceCount.text = SellariaLocalization.Instance.GetFormattedInt( GameData.Instance.CurrentPlayerData.SecondChanceCount );
		}
		
		// Escape is ignored while a popup is shown.
		if ( Input.GetKeyUp( KeyCode.Escape ) == true && PopupMenu.PopupActive == false )
		{
			this.OnBackClicked();
		}
	}
	
	private void OnBackClicked()
	{	
		// Back is ignored while GUIHelper reports it is active.
		if ( GUIHelper.IsActive )
		{
			return;
		}
		
		GameFlowManager.LoadScene( "MainMenu", "LoadingScreen_Black" );
	}
	
	private void OnTabBoostsClicked()
	{
		// These tab handlers use fixed indices 0, 1 and 2, which must match the order of the Tabs
		// list.
		this.SelectedTab = 0;
	}
	
	private void OnTabSecondChancesClicked()
	{
		this.SelectedTab = 1;
	}
	
	private void OnTabBankClicked()
	{
		this.SelectedTab = 2;
	}
	
	private void OnDebugGiveMoneyClicked()
	{
		// Grants 1000 coins and saves; the coin label catches the change in Update.
		GameData.Instance.AddCoins( 1000, true );
		GameData.Save();
	}
}
