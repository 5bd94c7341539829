// Engine stand-in: the log, written to Host.Log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			// Always true here; in Unity only in the editor and development builds.
			get { return true; }
		}

		public static void Log( object message )
		{
			Write( "", message );
		}

		public static void LogWarning( object message )
		{
			Write( "Warning: ", message );
		}

		public static void LogError( object message )
		{
			Write( "Error: ", message );
		}

		public static void LogException( Exception exception )
		{
			Write( "Exception: ", exception );
		}

		// Nothing is drawn.
		public static void DrawLine( Vector3 start, Vector3 end )
		{
		}

		private static void Write( string prefix, object message )
		{
			if ( Host.Log != null )
			{
				Host.Log.WriteLine( prefix + ( message == null ? "Null" : message.ToString() ) );
			}
		}
	}
}
