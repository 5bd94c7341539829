// Engine stand-in: PlayerPrefs, kept in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string kFileName = "PlayerPrefs.txt";
		private static Dictionary<string, string> s_Values;

		public static bool HasKey( string key )
		{
			return Values().ContainsKey( key );
		}

		/// <summary>
		/// Each call writes the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quitting.
		/// </summary>
		public static void SetInt( string key, int value )
		{
			Values()[key] = value.ToString();
			List<string> lk_Lines = new List<string>();
			foreach ( KeyValuePair<string, string> lk_Pair in s_Values )
			{
				lk_Lines.Add( lk_Pair.Key + "\t" + lk_Pair.Value );
			}
			Directory.CreateDirectory( Application.persistentDataPath );
			File.WriteAllLines( FilePath(), lk_Lines );
		}

		private static Dictionary<string, string> Values()
		{
			if ( s_Values == null )
			{
				s_Values = new Dictionary<string, string>();
				if ( File.Exists( FilePath() ) )
				{
					foreach ( string lz_Line in File.ReadAllLines( FilePath() ) )
					{
						int li_Tab = lz_Line.IndexOf( '\t' );
						if ( li_Tab > 0 )
						{
							s_Values[lz_Line.Substring( 0, li_Tab )] = lz_Line.Substring( li_Tab + 1 );
						}
					}
				}
			}
			return s_Values;
		}

		private static string FilePath()
		{
			return Path.Combine( Application.persistentDataPath, kFileName );
		}

		// The values are read again from the data folder on the next use.
		internal static void Reset()
		{
			s_Values = null;
		}
	}
}
