using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Helpers for creating game objects from resources, resetting transforms, gathering components
/// and working with asset paths.
/// </summary>
public static class GameObjectTools
{
	/// <summary>
	/// Loads the prefab at path (relative to a Resources folder, no extension) and returns the T on a
	/// new copy of it. Logs an error and returns null when there is no such prefab with a T.
	/// </summary>
	public static T InstanciateFromRessource<T>( string az_Path ) where T : Component
	{
		T lo_Prefab = Resources.Load( az_Path, typeof( T ) ) as T;
		if ( lo_Prefab == null )
		{
			Debug.LogError( "InstanciateFromRessource: no " + typeof( T ).Name + " prefab at Resources path \"" + az_Path + "\"\n" );
			return null;
		}
		return (T)Object.Instantiate( lo_Prefab );
	}

	/// <summary>
	/// Local position zero, local rotation identity and local scale one.
	/// </summary>
	public static void ChangeTransformToIndentity( Transform ao_Transform )
	{
		ao_Transform.localPosition = Vector3.zero;
		ao_Transform.localRotation = Quaternion.identity;
		ao_Transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Adds a T to every descendant of root (not root itself) that has none yet.
	/// </summary>
	public static void AddComponentOnAllChilds<T>( Transform ao_Root ) where T : Component
	{
		foreach ( Transform lo_Child in ao_Root )
		{
			if ( lo_Child.GetComponent<T>() == null )
			{
				lo_Child.gameObject.AddComponent<T>();
			}
			AddComponentOnAllChilds<T>( lo_Child );
		}
	}

	/// <summary>
	/// The T components on root and below it, depth first. includeInactive also takes objects that
	/// are inactive in the hierarchy; recursive goes down every level, else only to root's direct
	/// children.
	/// </summary>
	public static List<T> GetAllComponentsInChildren<T>( Transform ao_Root, bool ab_IncludeInactive, bool ab_Recursive ) where T : Component
	{
		List<T> lk_Result = new List<T>();
		CollectComponents( ao_Root, ab_IncludeInactive, ab_Recursive ? int.MaxValue : 1, lk_Result );
		return lk_Result;
	}

	private static void CollectComponents<T>( Transform ao_Transform, bool ab_IncludeInactive, int ai_DepthLeft, List<T> ak_Result ) where T : Component
	{
		if ( !ab_IncludeInactive && !ao_Transform.gameObject.activeInHierarchy )
		{
			return;
		}
		ak_Result.AddRange( ao_Transform.GetComponents<T>() );
		if ( ai_DepthLeft <= 0 )
		{
			return;
		}
		foreach ( Transform lo_Child in ao_Transform )
		{
			CollectComponents( lo_Child, ab_IncludeInactive, ai_DepthLeft - 1, ak_Result );
		}
	}

	/// <summary>
	/// The path as Resources.Load takes it: relative to the last Resources folder in it and without
	/// extension. "Assets/Resources/Blocks/Road_03.prefab" gives "Blocks/Road_03".
	/// </summary>
	public static string GetResourcesPath( string az_Path )
	{
		string lz_Path = az_Path.Replace( '\\', '/' );
		const string kz_Folder = "Resources/";
		int li_Index = lz_Path.LastIndexOf( "/" + kz_Folder );
		if ( li_Index >= 0 )
		{
			lz_Path = lz_Path.Substring( li_Index + kz_Folder.Length + 1 );
		}
		else if ( lz_Path.StartsWith( kz_Folder ) )
		{
			lz_Path = lz_Path.Substring( kz_Folder.Length );
		}

		int li_Slash = lz_Path.LastIndexOf( '/' );
		int li_Dot = lz_Path.LastIndexOf( '.' );
		if ( li_Dot > li_Slash )
		{
			lz_Path = lz_Path.Substring( 0, li_Dot );
		}
		return lz_Path;
	}

	/// <summary>
	/// The file name without folders or extension: "Assets/Bundles/Road_03.prefab" gives "Road_03".
	/// </summary>
	public static string GetBundleNameFromPath( string az_Path )
	{
		return Path.GetFileNameWithoutExtension( az_Path.Replace( '\\', '/' ) );
	}
}
