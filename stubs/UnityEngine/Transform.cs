// Engine stand-in: Transform, the position, rotation and scale of an object in its hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Transform m_Parent;
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint( m_LocalPosition ); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint( value ); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse( m_Parent.rotation ) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler( value ); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 lo_Local = Matrix4x4.TRS( m_LocalPosition, m_LocalRotation, m_LocalScale );
				return m_Parent == null ? lo_Local : m_Parent.localToWorldMatrix * lo_Local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 TransformPoint( Vector3 position )
		{
			return localToWorldMatrix.MultiplyPoint3x4( position );
		}

		public Vector3 InverseTransformPoint( Vector3 position )
		{
			return worldToLocalMatrix.MultiplyPoint3x4( position );
		}

		public Vector3 InverseTransformDirection( Vector3 direction )
		{
			return Quaternion.Inverse( rotation ) * direction;
		}

		public void LookAt( Vector3 worldPosition )
		{
			Vector3 lv3_Forward = worldPosition - position;
			if ( lv3_Forward != Vector3.zero )
			{
				rotation = Quaternion.LookRotation( lv3_Forward, Vector3.up );
			}
		}

		// The old form: turns the transform about an axis through its own position.
		public void RotateAround( Vector3 axis, float angle )
		{
			rotation = Quaternion.AngleAxis( angle, axis ) * rotation;
		}

		// ----- Hierarchy -----

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				// The world position, rotation and scale are kept, as in the engine.
				Vector3 lv3_Position = position;
				Quaternion lq_Rotation = rotation;
				Vector3 lv3_Scale = LossyScale();
				SetParentKeepLocal( value );
				position = lv3_Position;
				rotation = lq_Rotation;
				Vector3 lv3_ParentScale = m_Parent == null ? Vector3.one : m_Parent.LossyScale();
				m_LocalScale = new Vector3( Divide( lv3_Scale.x, lv3_ParentScale.x ), Divide( lv3_Scale.y, lv3_ParentScale.y ), Divide( lv3_Scale.z, lv3_ParentScale.z ) );
			}
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		internal void SetParentKeepLocal( Transform newParent )
		{
			if ( newParent == m_Parent )
			{
				return;
			}
			for ( Transform lo_Up = newParent; lo_Up != null; lo_Up = lo_Up.m_Parent )
			{
				if ( lo_Up == this )
				{
					throw new InvalidOperationException( "A transform can't be its own ancestor." );
				}
			}
			List<KeyValuePair<GameObject, bool>> lk_Before = gameObject.SnapshotActivity();
			if ( m_Parent != null )
			{
				m_Parent.m_Children.Remove( this );
			}
			m_Parent = newParent;
			if ( newParent != null )
			{
				newParent.m_Children.Add( this );
			}
			GameObject.ApplyActivityChanges( lk_Before );
		}

		public Transform Find( string name )
		{
			Transform lo_Current = this;
			foreach ( string lz_Part in name.Split( '/' ) )
			{
				lo_Current = lo_Current.FindChild( lz_Part );
				if ( lo_Current == null )
				{
					return null;
				}
			}
			return lo_Current;
		}

		public Transform FindChild( string name )
		{
			foreach ( Transform lo_Child in m_Children )
			{
				if ( lo_Child.name == name )
				{
					return lo_Child;
				}
			}
			return null;
		}

		public Transform GetChild( int index )
		{
			return m_Children[index];
		}

		public int GetChildCount()
		{
			return m_Children.Count;
		}

		public IEnumerator GetEnumerator()
		{
			// This enumerates a copy of the children taken at the call, so adding or removing
			// children during a loop does not affect it. Unity's enumerator reads the live child
			// list by index.
			return m_Children.ToArray().GetEnumerator();
		}

		// This transform, then each descendant, depth first.
		internal void Walk( Action<Transform> action )
		{
			action( this );
			foreach ( Transform lo_Child in m_Children.ToArray() )
			{
				lo_Child.Walk( action );
			}
		}

		private Vector3 LossyScale()
		{
			Vector3 lv3_Scale = m_LocalScale;
			for ( Transform lo_Up = m_Parent; lo_Up != null; lo_Up = lo_Up.m_Parent )
			{
				lv3_Scale = new Vector3( lv3_Scale.x * lo_Up.m_LocalScale.x, lv3_Scale.y * lo_Up.m_LocalScale.y, lv3_Scale.z * lo_Up.m_LocalScale.z );
			}
			return lv3_Scale;
		}

		private static float Divide( float value, float by )
		{
			return by == 0.0f ? value : value / by;
		}
	}
}
