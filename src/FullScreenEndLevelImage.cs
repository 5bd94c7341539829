using UnityEngine;

public class FullScreenEndLevelImage : UIWindow
{
	const string kResourcePath = "UIWindow/FullScreenEndLevelImage";
    
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _contentLabel;
	[SerializeField]
	private ShowWebPageButton _urlButton;
	[SerializeField]
	private UILabel _urlLabel;
	
    protected static FullScreenEndLevelImage _instance = null;
    public static FullScreenEndLevelImage Instance
    {
        get
        {
            if (_instance == null)
			{
               _instance = GameObjectTools.InstanciateFromRessource<FullScreenEndLevelImage>(kResourcePath);
				_instance.name = "FullScreenEndLevelImageSingleton";
			}
			
			return _instance;
        }
    }
    
	public static bool IsValid()
	{
	    return _instance != null;
	}
	
	private void Init(string title, string content, string urlLabel, string url)
	{
		_contentLabel.text = content;
		_titleLabel.text = title;
		
		_contentLabel.gameObject.SetActive(!string.IsNullOrEmpty(_contentLabel.text));
		_titleLabel.gameObject.SetActive(!string.IsNullOrEmpty(_titleLabel.text));
		
#if UNITY_ANDROID || UNITY_IPHONE
        _urlLabel.text = "Click to learn more";
#elif UNITY_STANDALONE_OSX
        _urlLabel.text = urlLabel;
#endif

		_urlButton.gameObject.SetActive(!string.IsNullOrEmpty(url));
		_urlButton._webPage = url;
	}
	
	public static void ShowScreen(string title, string content, string urlLabel, string url)
	{
	    Instance.Init(title, content,  urlLabel,  url);
	    Instance.Open();
	}
	
	private void Dispose()
	{
		Close();
	}

	public delegate void FullScreenEndLevelImageClickDelegate(bool isYes);
}
