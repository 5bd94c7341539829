// Engine stand-in: Resources. Text assets are the files under the host's Resources folder (src/Resources);
// prefabs and ScriptableObjects come from the host's prefab table.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		internal TextAsset( byte[] bytes )
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString( m_Bytes ); }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}

	public static class Resources
	{
		// The path is relative to a Resources folder and has no extension, as in the engine.
		public static Object Load( string path )
		{
			Object lo_Asset = Host.LoadAsset( path );
			return lo_Asset != null ? lo_Asset : LoadText( path );
		}

		// For a component type, the component on the prefab.
		public static Object Load( string path, Type systemTypeInstance )
		{
			Object lo_Asset = Host.LoadAsset( path );
			if ( lo_Asset is GameObject && typeof( Component ).IsAssignableFrom( systemTypeInstance ) )
			{
				return ( (GameObject)lo_Asset ).GetComponent( systemTypeInstance );
			}
			if ( lo_Asset == null && systemTypeInstance == typeof( TextAsset ) )
			{
				return LoadText( path );
			}
			return systemTypeInstance.IsInstanceOfType( lo_Asset ) ? lo_Asset : null;
		}

		// Nothing is held apart from the host's tables, so there is nothing to free.
		public static void UnloadAsset( Object assetToUnload )
		{
		}

		public static void UnloadUnusedAssets()
		{
		}

		private static TextAsset LoadText( string path )
		{
			string lz_Folder = Path.Combine( Host.ResourcesFolder, Path.GetDirectoryName( path ) ?? "" );
			string lz_Name = Path.GetFileName( path );
			if ( !Directory.Exists( lz_Folder ) )
			{
				return null;
			}
			foreach ( string lz_File in Directory.GetFiles( lz_Folder ) )
			{
				if ( Path.GetFileNameWithoutExtension( lz_File ) == lz_Name )
				{
					TextAsset lo_Asset = new TextAsset( File.ReadAllBytes( lz_File ) );
					lo_Asset.name = lz_Name;
					return lo_Asset;
				}
			}
			return null;
		}
	}
}
