using UnityEngine;

/// <summary>
/// The Chase Belnono tutorial's windows, shown one after the other as the tutorial run goes on: the
/// start, tap to ride, the taps that keep the balance, riding, and the end. It is created from its
/// prefab on first use when the scene has none.
/// </summary>
public class CA_TutorialManager : UIManager
{
	public const string kStartWindow = "Tutorial_Start";
	public const string kTapToRideWindow = "Tutorial_TapToRide";
	public const string kTapLeftWindow = "Tutorial_TapLeft";
	public const string kTapRightWindow = "Tutorial_TapRight";
	public const string kRidingWindow = "Tutorial_Riding";
	public const string kCompleteWindow = "Tutorial_Complete";

	private static CA_TutorialManager _ownInstance = null;

	private bool _isTapToRideActivated = false;
	private bool _isRidingTimeActivated = false;

	public bool IsTapToRideActivated
	{
		get { return _isTapToRideActivated; }
		set { _isTapToRideActivated = value; }
	}

	public bool IsRidingTimeActivated
	{
		get { return _isRidingTimeActivated; }
		set { _isRidingTimeActivated = value; }
	}

	protected override void Init()
	{
		_ownInstance = this;
	}

	public static CA_TutorialManager Instance
	{
		get
		{
			if (_ownInstance == null)
			{
				CA_TutorialManager prefabObject = Resources.Load("UIWindow/CA_TutorialManager", typeof(CA_TutorialManager)) as CA_TutorialManager;
				_ownInstance = Instantiate(prefabObject) as CA_TutorialManager;

				_ownInstance.IsTheSingleton = false;
			}
			return _ownInstance;
		}
	}

	public void StartTutorial()
	{
		_isTapToRideActivated = false;
		_isRidingTimeActivated = false;
		ShowOnly(kStartWindow);
	}

	public void StartTapToRide()
	{
		ShowOnly(kTapToRideWindow);
	}

	public void StartTapingLeft()
	{
		ShowOnly(kTapLeftWindow);
	}

	public void StartTapingRight()
	{
		ShowOnly(kTapRightWindow);
	}

	public void StartRiding()
	{
		ShowOnly(kRidingWindow);
	}

	public void StartTutorialComplete()
	{
		ShowOnly(kCompleteWindow);
	}

	public void HideAllWindow()
	{
		foreach (UIWindow window in GetComponentsInChildren<UIWindow>(true))
		{
			window.Close();
		}
	}

	private void ShowOnly(string windowName)
	{
		HideAllWindow();
		ShowWindow(windowName);
	}
}
