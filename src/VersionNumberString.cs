using UnityEngine;

/// <summary>
/// Label that shows a localized version string with a leading space.
/// </summary>
public class VersionNumberString : SellariaLocalize
{
	/// <summary>
	/// Change the label text to the number
	/// </summary>
    public override void Localize()
    {
		// Runs the base localization first; the label text is then overwritten below.
		base.Localize();
		
        UILabel widgetLabel = _widget as UILabel;
	
		bool missing = false;
		string localizedString = SellariaLocalization.Instance.GetValue( key, out missing );
		
		// On a missing key the label keeps whatever the base call set.
		if (missing)
		{
			Debug.LogError( "VersionNumberString - versionKey " + key + " not found in " + SellariaLocalization.Instance.CurrentLanguage + " - gameObject (" + gameObject + ")" );
		}
		else
		{
	        // Do a nifty trick to make sure there's whitespace between this text and version number up front
			widgetLabel.text = " " + localizedString;
		}
    }
}
