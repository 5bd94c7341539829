/*
 * Shows a paged help window for the current minigame, with one content page per tab and a row of
 * tab icons. Awake loads that minigame's tab set, pairs its pages with the icons by sorted name
 * and opens on the first page. Swipes, PreviousPage and NextPage move between pages. Show
 * registers a back handler and places the window under a transform the caller chooses, and Back or
 * Escape runs Dispose, which calls that handler and closes. The _isBusy flag blocks repeat clicks
 * while a back, tutorial or intro action is under way.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupInfo : UIWindow
{
	private const string kPopupResourcePath = "UIWindow/PopupInfo";
	
	public GameObject			TabIconsParent;
	public GameObject			PopupsParent;
	private GameObject		TabContainersParent;
	
	public Color				TabSelectedColor;
	public Color				TabUnselectedColor;
	
	public InputControl			BackgroundInputControl;
	
	private int 				_currentTab;
	private bool				_isBusy;
	private List<GameObject> 	_tabContainers = new List<GameObject>();
	private List<UISprite>	 	_tabIcons = new List<UISprite>();

    protected static PopupInfo _instance = null;

    /// <summary>
    /// Indexed by (int)GameManager.CurrentMinigame, so the minigame order must match these six
    /// paths.
    /// </summary>
    private static string[] _infoTabs = {
			"UIWindow/PopupInfoTabsCA", "UIWindow/PopupInfoTabsTC", "UIWindow/PopupInfoTabsATP", "UIWindow/PopupInfoTabsHAS", "UIWindow/PopupInfoTabsDSTT", "UIWindow/PopupInfoTabsSS"};

	public delegate void PopupInfoBackDelegate();
	private static event PopupInfoBackDelegate _clickBackEvent;

	public static PopupInfo Instance
    {
		get
        {
			// Created without a parent here; Show attaches it where the caller wants it.
			if (_instance == null)
			{
				_instance = GameObjectTools.InstanciateFromRessource<PopupInfo>(kPopupResourcePath);
				_instance.name = "PopupInfoSingleton";
			}
			return _instance;
		}
	}

	void Awake()
	{
		// Awake runs once per instance, so the tab set is fixed to whichever minigame was current
		// when the instance was created.
		TabContainersParent = (GameObject)Instantiate(Resources.Load(_infoTabs[(int)GameManager.CurrentMinigame]));
		TabContainersParent.name = "Tabs";

		// Local position and scale are saved and restored because assigning a parent alone keeps
		// world placement.
		Vector3 oldPosition = TabContainersParent.transform.localPosition;
		Vector3 oldScale = TabContainersParent.transform.localScale;

		TabContainersParent.transform.parent = PopupsParent.transform;
		TabContainersParent.transform.localPosition = oldPosition;
		TabContainersParent.transform.localScale = oldScale;

		_tabContainers = new List<GameObject>();
		foreach (Transform t in TabContainersParent.transform)
		{
			_tabContainers.Add(t.gameObject);
		}
		// Sorting by name makes page i line up with the icon at i once the icons are sorted the
		// same way.
		_tabContainers.Sort((obj1, obj2) => obj1.name.CompareTo(obj2.name));

		List<GameObject> tabIconsGO = new List<GameObject>();

		foreach (Transform t in TabIconsParent.transform)
		{
			tabIconsGO.Add(t.gameObject);
		}

		tabIconsGO.Sort((obj1, obj2) => obj1.name.CompareTo(obj2.name));

		_tabIcons.Clear();
		// Icons beyond the page count are destroyed. For example, six icons and four pages keep
		// icons 0 to 3 and remove icons 4 and 5.
		for (int i = 0; i < TabIconsParent.transform.GetChildCount(); ++i)
		{
			if (i < TabContainersParent.transform.GetChildCount())
			{
				_tabIcons.Add(tabIconsGO[i].GetComponentInChildren<UISprite>());
			}
			else
			{
				Destroy(tabIconsGO[i]);
			}
		}

		SetPage(0); //default
		_isBusy = false;
	}
	
	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	protected override void Update()
	{
		base.Update();
		if (BackgroundInputControl.AssignedTouches != null && BackgroundInputControl.AssignedTouches.Count>0)
		{
			TouchInfo touchInfo = BackgroundInputControl.AssignedTouches[0].GetTouchInfo();
			// A swipe whose horizontal direction is below -0.5 (leftward) goes forward, and above
			// 0.5 goes back. Mostly vertical swipes do nothing.
			if (touchInfo.IsSwiped() && touchInfo.GetSwipeDirection().x < -0.5f) NextPage();
			else if (touchInfo.IsSwiped() && touchInfo.GetSwipeDirection().x > 0.5f) PreviousPage();			
		}
		
		// Escape is ignored while a PopupMenu is showing, so that dialog handles it first.
		if (!IsInTransition && Input.GetKeyUp(KeyCode.Escape) && !ManagerSingleton<WebManager>.Instance.IsActive() && !PopupMenu.PopupActive)
		{
			// cancel
			Dispose();
		}
	}

	public void PreviousPage()
	{
		if (_currentTab > 0)
		{
			SetPage(_currentTab - 1);
		}
	}
	
	public void NextPage()
	{
		if (_currentTab < _tabContainers.Count - 1)
		{
			SetPage(_currentTab + 1);
		}
	}

	/// <summary>
	/// Colours icon i as selected and activates page i, deactivating the other paired pages.
	/// </summary>
	private void SetPage(int page)
	{
		_currentTab = Mathf.Clamp(page, 0, _tabIcons.Count);
		for (int i = 0; i < _tabIcons.Count; i++)
		{
			bool selected = (i == _currentTab);
			_tabIcons[i].color = selected ? TabSelectedColor : TabUnselectedColor;
			_tabContainers[i].SetActive(selected);
		}
	}

	/// <summary>
	/// The handler is added with +=, so each Show before a close adds one more. Scale is reset to
	/// one after reparenting.
	/// </summary>
	public void Show(PopupInfoBackDelegate delegateEvent, Transform parentTransform)
	{
		if (delegateEvent != null)
		{
			_clickBackEvent += delegateEvent;
		}

		_isBusy = false;
		Open();

		transform.parent = parentTransform;
		transform.localScale = Vector3.one; //fix scaling issue
	}
	
	/// <summary>
	/// _isBusy makes a second tap before the window closes do nothing.
	/// </summary>
	public void OnClickBack()
	{
		if (_isBusy)
		{
			return;
		}

		_isBusy = true;
		Dispose();
	}

	// -----------------
	// SCREEN FUNCTIONS
	// -----------------

	public override void Close ()
	{
		base.Close ();
	}

    /// <summary>
    /// The handler runs before Close and is then cleared, so it fires once per registration.
    /// </summary>
    private void Dispose()
    {	
		// delegate call
		if (_clickBackEvent != null)
		{
			_clickBackEvent();
		}
		_clickBackEvent = null;
		
		Close();
    }

	// -----------------
	// BUTTON CALLBACKS AND DELEGATES
	// -----------------
	
	private void OnReplayTutorialClick()
	{
		if (_isBusy)
		{
			return;
		}
		
		_isBusy = true;
		// _isBusy is not cleared on this path, so later clicks are ignored while the tutorial
		// starts.
		GameManager.SelectedDifficulty = 0;
		GameManager.sIsTutorialFromMenu = true;
		GameManager.StartGame();
	}

	private void OnWatchIntroClick()
	{
		if (_isBusy)
		{
			return;
		}

		_isBusy = true;
		// If the movie is missing, a yes/no prompt offers to download it. No, or Yes without
		// internet, clears _isBusy so the user can try again. Yes with internet queues the movie
		// file, names PreTutorialMovie as the next scene and loads the download scene.
		if (PreTutorialMovieMenu.TutorialMovieExists(GameManager.CurrentMinigame))
		{
			PreTutorialMovieMenu.ReturnToStageSelectAfterMovie = true;
			GameFlowManager.LoadScene("PreTutorialMovie","LoadingScreen_Black");
		}
		else
		{
			PopupMenu.ShowPopup(SellariaLocalization.Instance.GetValue("ItemNotDownloadedTitle"), SellariaLocalization.Instance.GetValue("VideoNotDownloadedDescription"),
			                    delegate(bool isYes) {
				if (isYes)
				{
					if(GUIHelper.CheckInternetAvailability())
					{
						PreTutorialMovieMenu.ReturnToStageSelectAfterMovie = true;

						DownloadingScreen.sNextSceneName = "PreTutorialMovie";
						DownloadingScreen.sNextLoadingSceneName = "LoadingScreen_Black";
						DownloadingScreen.sFileToDownload.Add(PreTutorialMovieMenu.GetTutorialMovieName(GameManager.CurrentMinigame));
						GameFlowManager.LoadScene("DownloadScene","LoadingScreen_Black");
					}
					else
					{
						_isBusy = false; // cannot download 
					}
				}
				else
				{
					_isBusy = false; // ok
				}
			});
		}
	}
	
}
