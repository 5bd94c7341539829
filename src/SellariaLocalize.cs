using UnityEngine;

/// <summary>
/// Shows the localised text of key on the widget beside it, formatted with RuntimeParams when they
/// are set; done when it starts.
/// </summary>
public class SellariaLocalize : MonoBehaviour
{
	public string key;
	public object[] RuntimeParams;

	protected UIWidget _widget;

	void Start()
	{
		_widget = GetComponent<UIWidget>();
		Localize();
	}

	public virtual void Localize()
	{
		UILabel lo_Label = _widget as UILabel;
		if ( lo_Label != null )
		{
			string lz_Text = SellariaLocalization.Instance.GetValue( key );
			lo_Label.text = RuntimeParams != null ? string.Format( lz_Text, RuntimeParams ) : lz_Text;
		}
	}
}
