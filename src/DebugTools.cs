using UnityEngine;

/// <summary>
/// Debug helpers: non-fatal asserts and hierarchy paths for messages.
/// </summary>
public static class DebugTools
{
	/// <summary>
	/// Logs the message as an error when the condition is false. The game keeps running.
	/// </summary>
	public static void Assert( bool ab_Condition, string az_Message )
	{
		if ( !ab_Condition )
		{
			Debug.LogError( az_Message );
		}
	}

	/// <summary>
	/// The object's path from its root, for example "Root/Child/Object".
	/// </summary>
	public static string GetHierarchy( GameObject ao_Object )
	{
		if ( ao_Object == null )
		{
			return "null";
		}
		string lz_Path = ao_Object.name;
		for ( Transform lo_Parent = ao_Object.transform.parent; lo_Parent != null; lo_Parent = lo_Parent.parent )
		{
			lz_Path = lo_Parent.name + "/" + lz_Path;
		}
		return lz_Path;
	}
}
