using System.Collections.Generic;

namespace ListExtension
{
	/// <summary>
	/// Extensions to List: filling with a value, random picks and iteration from either end.
	/// </summary>
	public static class ListExtensions
	{
		/// <summary>
		/// Appends count copies of value.
		/// </summary>
		public static void AddRange<T>( this List<T> ak_List, T ao_Value, int ai_Count )
		{
			for ( int i = 0; i < ai_Count; ++i )
			{
				ak_List.Add( ao_Value );
			}
		}

		/// <summary>
		/// A random element, or the default value when the list is empty.
		/// </summary>
		public static T RandomElement<T>( this List<T> ak_List )
		{
			return Tools.GetRandomElementFromList( ak_List );
		}

		/// <summary>
		/// The elements from index start to the end, or, when reverse, from index start counted from
		/// the end back to the first element. Start 1 skips the first element of the chosen direction.
		/// </summary>
		public static IEnumerable<T> GetFast2WayIterator<T>( this List<T> ak_List, int ai_Start, bool ab_Reverse )
		{
			if ( ab_Reverse )
			{
				for ( int i = ak_List.Count - 1 - ai_Start; i >= 0; --i )
				{
					yield return ak_List[i];
				}
			}
			else
			{
				for ( int i = ai_Start; i < ak_List.Count; ++i )
				{
					yield return ak_List[i];
				}
			}
		}
	}
}
