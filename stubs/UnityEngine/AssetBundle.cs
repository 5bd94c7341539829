// Engine stand-in: WWW, asset bundles and the blank art they hold (Texture, Texture2D, Material, Mesh,
// Renderer). WWW reads only the disk (file:// URLs or plain paths), never the network; it and
// AssetBundle.CreateFromMemory finish one frame after they start.
// A bundle here is a UTF-8 text file, one asset a line: "<Type> <name> [<Component> ...]", e.g.
// "GameObject Atlas_MainMenu UIAtlas" or "Texture2D Image_Background_Loading". The first asset is
// the main asset; each asset is a blank placeholder (a GameObject gets the listed components), but for
// a GameObject named after a prefab of the host's (e.g. "GameObject ToxicityChallenge/Coin"), which is
// that prefab, as the editor would have built it into the bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D( int width, int height )
		{
			m_Width = width;
			m_Height = height;
		}

		// A bundle's blank texture.
		internal Texture2D() : this( 1, 1 )
		{
		}
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		public Texture mainTexture { get; set; }
	}

	public class Mesh : Object
	{
	}

	public class Renderer : Component
	{
		private bool m_Enabled = true;

		public Material material { get; set; }

		// Whether it would be drawn; it draws nothing either way.
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class WWW : YieldInstruction, IDisposable
	{
		private readonly int m_Frame = Time.s_FrameCount;
		private readonly byte[] m_Bytes;
		private readonly string m_Error;
		private AssetBundle m_AssetBundle;

		public WWW( string url )
		{
			string lz_Path = url;
			if ( url.StartsWith( "file:", StringComparison.OrdinalIgnoreCase ) )
			{
				lz_Path = Uri.UnescapeDataString( url.Substring( "file:".Length ) ).TrimStart( '/' );
				lz_Path = Path.IsPathRooted( lz_Path ) ? lz_Path : "/" + lz_Path;
			}
			if ( url.Contains( "://" ) && !url.StartsWith( "file:", StringComparison.OrdinalIgnoreCase ) )
			{
				m_Error = "Only local files are served: " + url;
			}
			else if ( !File.Exists( lz_Path ) )
			{
				m_Error = "Couldn't open file " + lz_Path;
			}
			else
			{
				m_Bytes = File.ReadAllBytes( lz_Path );
			}
		}

		public bool isDone
		{
			get { return Time.s_FrameCount > m_Frame; }
		}

		public float progress
		{
			get { return isDone ? 1.0f : 0.0f; }
		}

		public string error
		{
			get { return isDone ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; }
		}

		// Null, as in the engine, when the data is no bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if ( m_AssetBundle == null && isDone && m_Bytes != null )
				{
					m_AssetBundle = AssetBundle.Read( m_Bytes );
				}
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
		}

		internal override bool KeepWaiting
		{
			get { return !isDone; }
		}
	}

	public sealed class AssetBundleCreateRequest : YieldInstruction
	{
		private readonly int m_Frame = Time.s_FrameCount;
		private readonly AssetBundle m_AssetBundle;

		internal AssetBundleCreateRequest( byte[] binary )
		{
			m_AssetBundle = AssetBundle.Read( binary );
		}

		public bool isDone
		{
			get { return Time.s_FrameCount > m_Frame; }
		}

		public AssetBundle assetBundle
		{
			get { return isDone ? m_AssetBundle : null; }
		}

		internal override bool KeepWaiting
		{
			get { return !isDone; }
		}
	}

	public sealed class AssetBundle : Object
	{
		private readonly List<Object> m_Assets = new List<Object>();

		public static AssetBundleCreateRequest CreateFromMemory( byte[] binary )
		{
			return new AssetBundleCreateRequest( binary );
		}

		public Object mainAsset
		{
			get { return m_Assets.Count > 0 ? m_Assets[0] : null; }
		}

		public Object[] LoadAll()
		{
			return m_Assets.ToArray();
		}

		// With true, the assets taken from the bundle are destroyed too.
		public void Unload( bool unloadAllLoadedObjects )
		{
			if ( unloadAllLoadedObjects )
			{
				foreach ( Object lo_Asset in m_Assets )
				{
					DestroyNow( lo_Asset );
				}
			}
			m_Assets.Clear();
		}

		// The bundle the text describes, or null when a line names no known type.
		internal static AssetBundle Read( byte[] binary )
		{
			AssetBundle lo_Bundle = new AssetBundle();
			Host.s_AssetDepth++;
			try
			{
				foreach ( string lz_Line in Encoding.UTF8.GetString( binary ).Split( '\n' ) )
				{
					string[] lk_Words = lz_Line.Split( new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries );
					if ( lk_Words.Length == 0 )
					{
						continue;
					}
					Type lo_Type = FindType( lk_Words[0] );
					if ( lo_Type == null || !typeof( Object ).IsAssignableFrom( lo_Type ) || lk_Words.Length < 2 )
					{
						return null;
					}
					Func<Object> lo_Prefab;
					Object lo_Asset;
					if ( lo_Type == typeof( GameObject ) && Host.Prefabs.TryGetValue( lk_Words[1], out lo_Prefab ) )
					{
						lo_Asset = lo_Prefab();
					}
					else
					{
						lo_Asset = lo_Type == typeof( GameObject ) ? new GameObject( lk_Words[1] ) : (Object)Activator.CreateInstance( lo_Type, true );
						lo_Asset.name = lk_Words[1];
					}
					for ( int i = 2; i < lk_Words.Length; i++ )
					{
						( (GameObject)lo_Asset ).AddComponent( FindType( lk_Words[i] ) );
					}
					lo_Bundle.m_Assets.Add( lo_Asset );
				}
			}
			finally
			{
				Host.s_AssetDepth--;
			}
			return lo_Bundle;
		}

		private static Type FindType( string name )
		{
			Type lo_Type = typeof( Object ).Assembly.GetType( "UnityEngine." + name );
			foreach ( Assembly lo_Assembly in AppDomain.CurrentDomain.GetAssemblies() )
			{
				lo_Type = lo_Type ?? lo_Assembly.GetType( name );
			}
			return lo_Type;
		}
	}
}
