using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's texts in the current language, read from the Resources table
/// Localization/&lt;language&gt; (a JSON object of key to text), and the number formats of that
/// language.
/// </summary>
public class SellariaLocalization
{
	private const string kTablePath = "Localization/";

	private static SellariaLocalization _instance;

	private string _currentLanguage = "English";
	private Dictionary<string, string> _values = new Dictionary<string, string>();

	public static SellariaLocalization Instance
	{
		get
		{
			if ( _instance == null )
			{
				_instance = new SellariaLocalization();
			}
			return _instance;
		}
	}

	private SellariaLocalization()
	{
		TextAsset lo_Table = Resources.Load( kTablePath + _currentLanguage ) as TextAsset;
		if ( lo_Table != null )
		{
			_values = JsonMapper.ToObject<Dictionary<string, string>>( lo_Table.text );
		}
	}

	public string CurrentLanguage
	{
		get { return _currentLanguage; }
	}

	public string GetValue( string az_Key )
	{
		bool lb_Missing;
		return GetValue( az_Key, out lb_Missing );
	}

	/// <summary>
	/// A key the table lacks gives the key itself back, so that text passed where a key is expected
	/// shows as it is.
	/// </summary>
	public string GetValue( string az_Key, out bool ab_Missing )
	{
		string lz_Value;
		ab_Missing = !_values.TryGetValue( az_Key, out lz_Value );
		return ab_Missing ? az_Key : lz_Value;
	}

	/// <summary>
	/// The whole number with the language's thousands separators: 12345.6 gives "12,345".
	/// </summary>
	public string GetFormattedInt( float af_Value )
	{
		return ( (long)af_Value ).ToString( "N0", CultureInfo.InvariantCulture );
	}

	public string GetCurrencyCode()
	{
		return "USD";
	}

	public string GetCurrentLanguageCode()
	{
		return "en";
	}

	public string GetLocaleCountry()
	{
		return "US";
	}

	/// <summary>
	/// 4 gives "IV", 14 gives "XIV"; 0 and below give "".
	/// </summary>
	public static string IntToRomanString( int ai_Value )
	{
		int[] lk_Values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		string[] lk_Numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		string lz_Result = "";
		for ( int i = 0; i < lk_Values.Length; i++ )
		{
			for ( ; ai_Value >= lk_Values[i]; ai_Value -= lk_Values[i] )
			{
				lz_Result += lk_Numerals[i];
			}
		}
		return lz_Result;
	}
}
