// NGUI stand-in (2.x API): NGUI's own string table, read from the Resources text asset named after the
// language ("key = text" lines). A key the table lacks gives the key back.
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	private static Localization mInst;

	public string currentLanguage = "English";

	private Dictionary<string, string> mDictionary;

	public static Localization instance
	{
		get
		{
			if ( mInst == null )
			{
				mInst = new Localization();
			}
			return mInst;
		}
	}

	public string Get( string key )
	{
		if ( mDictionary == null )
		{
			mDictionary = new Dictionary<string, string>();
			TextAsset asset = Resources.Load( currentLanguage, typeof( TextAsset ) ) as TextAsset;
			foreach ( string line in asset != null ? asset.text.Split( '\n' ) : new string[0] )
			{
				int index = line.IndexOf( '=' );
				if ( index > 0 )
				{
					mDictionary[line.Substring( 0, index ).Trim()] = line.Substring( index + 1 ).Trim().Replace( "\\n", "\n" );
				}
			}
		}
		string val;
		return mDictionary.TryGetValue( key, out val ) ? val : key;
	}
}
