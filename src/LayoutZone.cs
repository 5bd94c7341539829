using UnityEngine;

public class LayoutZone : MonoBehaviour {
	
	/// <summary>
	/// UIRoot
	/// </summary>
	public UIRoot		UIRoot = null;
	
	/// <summary>
	/// Force resolution (for tablets)
	/// </summary>
	public int			ForceResolution = 0;

	/// <summary>
	/// this switch is temporary
	/// </summary>
	public bool isCyteraBannerEnabled = false;
	
	/// <summary>
	/// Cached widget
	/// </summary>
	private UIWidget	_widget = null;
	
	/// <summary>
	/// Cached transform
	/// </summary>
	private Transform	_cachedTransform = null;
	
	/// <summary>
	/// Awake this instance
	/// </summary>
	public void Awake() {
		_widget				= GetComponent<UIWidget>();
		_cachedTransform	= _widget.transform;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update() {
		UpdateSize();
	}
	
	/// <summary>
	/// Updates the size of the zone
	/// </summary>
	private void UpdateSize() {
		float bannerHeight		= GetBannerHeight();
		float height			= Screen.height - bannerHeight;
		float ratio				= (float)Screen.width / (float)Screen.height;
		
		// Compute screen scale
		float scaleY			= (height / Screen.height) * UIRoot.manualHeight;
		float scaleX			= UIRoot.manualHeight * ratio;
		
		_cachedTransform.localScale	= new Vector3(scaleX, scaleY, 1);

		// The zone moves up by half the banner height in UI units, so it stays centred in the
		// space above the banner.
		_cachedTransform.localPosition = new Vector3(0, (bannerHeight / 2) / Screen.height * UIRoot.manualHeight, 1);
	}
	
	/// <summary>
	/// Returns the height of the Cytera banner
	/// </summary>
	public float GetBannerHeight() {
		// if banners are disnabled, no need to add a margin to the layout
		if (!isCyteraBannerEnabled) {
			return 0f;
		}

		// The banner height is chosen by screen width, or by ForceResolution when set; heights are
		// in screen pixels.
		int		resolution		= ForceResolution != 0 ? ForceResolution : Screen.width;
		float	bannerHeight	= 0;
		
		switch(resolution) {
		case 480:
			// Banners 320x50
			bannerHeight		= 50;
			break;
		case 960:
			// Banners 640x100
			bannerHeight		= 100;
			break;
		case 1024:
			// Banners 480x75 & 768x90
			bannerHeight		= Screen.height == 600 ? 95 : 90;
			break;
		case 1136:
			// Banners 640x100 & 960x150
			bannerHeight		= 100;
			break;
		case 2048:
			// Banners 640x100 & 960x150 & 1536x180
			bannerHeight		= 180; // TABLET not managed
			break;
		case 800:
			// Banners 480x75
			bannerHeight		= 75;
			break;
		case 854:
			// Banners 640x75
			bannerHeight		= 75;
			break;
		case 1280:
			// Banners 800x90 & 1280x150
			bannerHeight		= Screen.height == 752 ? 90 : 150;
			break;
		case 1196:
			// Banners 768x150 & 1024x150
			bannerHeight		= 150; // Not managed
			break;
		case 2560:
			// Banners 768x150 & 1024x150
			bannerHeight		= 150; // TABLET not managed
			break;
		default:
			// Fullscreen
			bannerHeight		= 90;
			break;
		}

		return bannerHeight;
	}
}
