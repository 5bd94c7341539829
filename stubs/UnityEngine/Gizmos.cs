// Engine stand-in: Gizmos, the editor's scene-view drawing. There is no scene view: the settings are
// kept and nothing is drawn.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static Matrix4x4 matrix { get; set; }

		public static void DrawLine( Vector3 from, Vector3 to )
		{
		}

		public static void DrawCube( Vector3 center, Vector3 size )
		{
		}

		public static void DrawSphere( Vector3 center, float radius )
		{
		}
	}
}
