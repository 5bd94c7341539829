// Engine stand-in: touches, keys and tilt, fed by the host each frame, and the screen's size.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// Only these keys exist in this stub, numbered from 0 in this order, unlike Unity, where a
	/// letter key has its lowercase character code (H is 104) and Escape is 27, so casts between
	/// KeyCode and int give other values.
	/// </summary>
	public enum KeyCode
	{
		H,
		I,
		X,
		Z,
		Escape,
		LeftArrow,
		RightArrow
	}

	public struct Touch
	{
		private int m_FingerId;
		private Vector2 m_Position;
		private TouchPhase m_Phase;
		private float m_DeltaTime;

		public Touch( int fingerId, Vector2 position, TouchPhase phase, float deltaTime )
		{
			m_FingerId = fingerId;
			m_Position = position;
			m_Phase = phase;
			m_DeltaTime = deltaTime;
		}

		public int fingerId
		{
			get { return m_FingerId; }
		}

		public Vector2 position
		{
			get { return m_Position; }
		}

		public TouchPhase phase
		{
			get { return m_Phase; }
		}

		public float deltaTime
		{
			get { return m_DeltaTime; }
		}
	}

	public static class Input
	{
		internal static Vector3 s_Acceleration = new Vector3( 0.0f, 0.0f, -1.0f );
		private static Touch[] s_Touches = new Touch[0];
		private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static Vector3 acceleration
		{
			get { return s_Acceleration; }
		}

		public static bool GetKey( KeyCode key )
		{
			return s_Held.Contains( key );
		}

		public static bool GetKeyDown( KeyCode key )
		{
			return s_Down.Contains( key );
		}

		public static bool GetKeyUp( KeyCode key )
		{
			return s_Up.Contains( key );
		}

		public static void ResetInputAxes()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Up.Clear();
		}

		internal static void BeginFrame( Touch[] touches, KeyCode[] down, KeyCode[] up )
		{
			s_Touches = touches;
			s_Down.Clear();
			s_Up.Clear();
			foreach ( KeyCode le_Key in down )
			{
				s_Down.Add( le_Key );
				s_Held.Add( le_Key );
			}
			foreach ( KeyCode le_Key in up )
			{
				s_Up.Add( le_Key );
				s_Held.Remove( le_Key );
			}
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_Acceleration = new Vector3( 0.0f, 0.0f, -1.0f );
			ResetInputAxes();
		}
	}

	public static class Screen
	{
		internal static int s_Width = 1136;
		internal static int s_Height = 640;

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}
	}
}
