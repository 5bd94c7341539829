// Engine stand-in: Camera, a perspective view along its transform's forward axis over the whole screen. It draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float m_Depth;
		private float m_FieldOfView = 60.0f;
		private int m_CullingMask = -1;

		// The enabled cameras on active objects, from the lowest depth to the highest; cameras of
		// the same depth keep the order they were made in.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> lk_Cameras = new List<Camera>();
				foreach ( Camera lo_Camera in FindObjectsOfType( typeof( Camera ) ) )
				{
					if ( lo_Camera.enabled )
					{
						lk_Cameras.Add( lo_Camera );
					}
				}
				return lk_Cameras.OrderBy( lo_Camera => lo_Camera.m_Depth ).ToArray();
			}
		}

		// There are no tags in this stand-in: the main camera is the first of allCameras.
		public static Camera main
		{
			get
			{
				Camera[] lk_Cameras = allCameras;
				return lk_Cameras.Length > 0 ? lk_Cameras[0] : null;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

		// The vertical field of view, in degrees.
		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		// The ray from the camera's position through the screen point (pixels, 0,0 at the bottom left).
		public Ray ScreenPointToRay( Vector3 position )
		{
			return new Ray( transform.position, transform.rotation * ViewDirection( position ) );
		}

		// position.z is the distance in front of the camera, along its forward axis.
		public Vector3 ScreenToWorldPoint( Vector3 position )
		{
			return transform.position + transform.rotation * ( ViewDirection( position ) * position.z );
		}

		// x and y in pixels, z the distance in front of the camera along its forward axis.
		public Vector3 WorldToScreenPoint( Vector3 position )
		{
			Vector3 lv3_View = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
			float lf_TanHalf = TanHalfFieldOfView();
			float lf_X = lv3_View.x / ( lv3_View.z * lf_TanHalf * Aspect() );
			float lf_Y = lv3_View.y / ( lv3_View.z * lf_TanHalf );
			return new Vector3( ( lf_X + 1.0f ) * 0.5f * Screen.width, ( lf_Y + 1.0f ) * 0.5f * Screen.height, lv3_View.z );
		}

		// The direction, in the camera's own space, through a screen point: z is 1, so scaling it by
		// a distance along the forward axis gives the point at that depth.
		private Vector3 ViewDirection( Vector3 screenPosition )
		{
			float lf_TanHalf = TanHalfFieldOfView();
			float lf_X = screenPosition.x / Screen.width * 2.0f - 1.0f;
			float lf_Y = screenPosition.y / Screen.height * 2.0f - 1.0f;
			return new Vector3( lf_X * lf_TanHalf * Aspect(), lf_Y * lf_TanHalf, 1.0f );
		}

		private float TanHalfFieldOfView()
		{
			return (float)System.Math.Tan( m_FieldOfView * 0.5f * Mathf.Deg2Rad );
		}

		private static float Aspect()
		{
			return Screen.height > 0 ? (float)Screen.width / Screen.height : 1.0f;
		}
	}
}
