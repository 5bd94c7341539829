// Engine stand-in: colliders and their shapes, layers, the physics queries, which test the colliders' world bounds,
// and the trigger messages for overlapping bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_Enabled = true;
		private bool m_IsTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		// The world-space axis-aligned box around the collider's shape.
		public Bounds bounds
		{
			get { return WorldBounds( transform.localToWorldMatrix ); }
		}

		// A collider without a shape of its own is a point at its transform.
		internal virtual Bounds WorldBounds( Matrix4x4 localToWorld )
		{
			return new Bounds( localToWorld.MultiplyPoint3x4( Vector3.zero ), Vector3.zero );
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		// Each world axis of the box reaches as far as its three rotated and scaled half edges add up to.
		internal override Bounds WorldBounds( Matrix4x4 localToWorld )
		{
			float[] lk_Size = new float[] { m_Size.x, m_Size.y, m_Size.z };
			float[] lk_World = new float[3];
			for ( int li_Row = 0; li_Row < 3; li_Row++ )
			{
				for ( int li_Column = 0; li_Column < 3; li_Column++ )
				{
					lk_World[li_Row] += Mathf.Abs( localToWorld[li_Row, li_Column] * lk_Size[li_Column] );
				}
			}
			return new Bounds( localToWorld.MultiplyPoint3x4( m_Center ), new Vector3( lk_World[0], lk_World[1], lk_World[2] ) );
		}
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 m_Center = Vector3.zero;
		private float m_Radius = 0.5f;
		private float m_Height = 2.0f;
		private int m_Direction = 1;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		// The whole length along its axis, the round ends included.
		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		// The local axis the capsule lies along: 0 x, 1 y, 2 z.
		public int direction
		{
			get { return m_Direction; }
			set { m_Direction = value; }
		}

		// The segment between the centres of the round ends, widened by the radius on every side. The
		// radius scales with the larger of the two other axes' scales, the length with its own axis's.
		internal override Bounds WorldBounds( Matrix4x4 localToWorld )
		{
			int li_Axis = Mathf.Clamp( m_Direction, 0, 2 );
			float lf_Radius = m_Radius * Mathf.Max( AxisScale( localToWorld, ( li_Axis + 1 ) % 3 ), AxisScale( localToWorld, ( li_Axis + 2 ) % 3 ) );
			Vector3 lv3_Axis = new Vector3( localToWorld[0, li_Axis], localToWorld[1, li_Axis], localToWorld[2, li_Axis] );
			float lf_HalfSegment = Mathf.Max( m_Height * 0.5f * lv3_Axis.magnitude - lf_Radius, 0.0f );
			Vector3 lv3_Half = lv3_Axis.normalized * lf_HalfSegment;
			Vector3 lv3_Extents = new Vector3( Mathf.Abs( lv3_Half.x ), Mathf.Abs( lv3_Half.y ), Mathf.Abs( lv3_Half.z ) ) + Vector3.one * lf_Radius;
			return new Bounds( localToWorld.MultiplyPoint3x4( m_Center ), lv3_Extents * 2.0f );
		}

		// The length of a column of the matrix: how much it scales along that local axis.
		private static float AxisScale( Matrix4x4 localToWorld, int axis )
		{
			return new Vector3( localToWorld[0, axis], localToWorld[1, axis], localToWorld[2, axis] ).magnitude;
		}
	}

	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	// A body that each physics step moves by its velocity, and speeds up by gravity when it uses it, unless it is
	// kinematic. Its mass is 1. No collision response.
	public class Rigidbody : Component
	{
		private bool m_IsKinematic;
		private bool m_UseGravity = true;
		private Vector3 m_Velocity;

		public bool useGravity
		{
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}

		// Impulses and velocity changes act at once; forces and accelerations over one physics step.
		public void AddForce( Vector3 force, ForceMode mode )
		{
			m_Velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime;
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void MovePosition( Vector3 position )
		{
			transform.position = position;
		}
	}

	public struct RaycastHit
	{
		private Collider m_Collider;
		private Vector3 m_Point;
		private float m_Distance;

		internal RaycastHit( Collider collider, Vector3 point, float distance )
		{
			m_Collider = collider;
			m_Point = point;
			m_Distance = distance;
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		// Where the ray meets the collider's world bounds.
		public Vector3 point
		{
			get { return m_Point; }
		}

		// From the ray's origin to the point.
		public float distance
		{
			get { return m_Distance; }
		}
	}

	public struct LayerMask
	{
		// The engine's built-in layers, then the project's own from 8 up.
		private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "c_Object", 8 },
			{ "c_Environment", 9 }
		};

		private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int( LayerMask mask )
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask( int mask )
		{
			LayerMask lo_Mask = new LayerMask();
			lo_Mask.m_Mask = mask;
			return lo_Mask;
		}

		// The layer's number, or -1 for a name no layer has.
		public static int NameToLayer( string layerName )
		{
			int li_Layer;
			return layerName != null && s_Layers.TryGetValue( layerName, out li_Layer ) ? li_Layer : -1;
		}
	}

	public static class Physics
	{
		private const int k_IgnoreRaycastLayer = 2;

		// Pairs of layers whose colliders don't collide, smaller layer first.
		private static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

		// Pairs of colliders that don't collide with each other, by instance id, smaller first.
		private static readonly HashSet<(int, int)> s_IgnoredColliders = new HashSet<(int, int)>();

		// The nearest hit within maxDistance.
		public static bool Raycast( Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask )
		{
			hitInfo = new RaycastHit();
			bool lb_Hit = false;
			foreach ( RaycastHit lo_Hit in RaycastAll( ray, maxDistance, layerMask ) )
			{
				if ( !lb_Hit || lo_Hit.distance < hitInfo.distance )
				{
					hitInfo = lo_Hit;
					lb_Hit = true;
				}
			}
			return lb_Hit;
		}

		// Every collider the ray meets within maxDistance, in no particular order. A collider whose
		// bounds hold the ray's origin is not hit, nor one on the Ignore Raycast layer.
		public static RaycastHit[] RaycastAll( Ray ray, float maxDistance, int layerMask )
		{
			List<RaycastHit> lk_Hits = new List<RaycastHit>();
			foreach ( Collider lo_Collider in Colliders( layerMask ) )
			{
				if ( lo_Collider.gameObject.layer == k_IgnoreRaycastLayer )
				{
					continue;
				}
				Bounds lo_Bounds = lo_Collider.bounds;
				float lf_Distance;
				if ( lo_Bounds.IntersectRay( ray, out lf_Distance ) && lf_Distance <= maxDistance && !Inside( lo_Bounds, ray.origin ) )
				{
					lk_Hits.Add( new RaycastHit( lo_Collider, ray.origin + ray.direction * lf_Distance, lf_Distance ) );
				}
			}
			return lk_Hits.ToArray();
		}

		// The colliders whose bounds come within radius of the position.
		public static Collider[] OverlapSphere( Vector3 position, float radius, int layerMask )
		{
			List<Collider> lk_Found = new List<Collider>();
			foreach ( Collider lo_Collider in Colliders( layerMask ) )
			{
				Bounds lo_Bounds = lo_Collider.bounds;
				Vector3 lv3_Min = lo_Bounds.min;
				Vector3 lv3_Max = lo_Bounds.max;
				Vector3 lv3_Closest = new Vector3( Mathf.Clamp( position.x, lv3_Min.x, lv3_Max.x ), Mathf.Clamp( position.y, lv3_Min.y, lv3_Max.y ), Mathf.Clamp( position.z, lv3_Min.z, lv3_Max.z ) );
				if ( ( lv3_Closest - position ).sqrMagnitude <= radius * radius )
				{
					lk_Found.Add( lo_Collider );
				}
			}
			return lk_Found.ToArray();
		}

		public static void IgnoreLayerCollision( int layer1, int layer2, bool ignore = true )
		{
			if ( layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31 )
			{
				Debug.LogError( "Layer numbers must be between 0 and 31." );
				return;
			}
			SetIgnored( s_IgnoredLayers, Pair( layer1, layer2 ), ignore );
		}

		public static bool GetIgnoreLayerCollision( int layer1, int layer2 )
		{
			return s_IgnoredLayers.Contains( Pair( layer1, layer2 ) );
		}

		public static void IgnoreCollision( Collider collider1, Collider collider2, bool ignore = true )
		{
			if ( collider1 == null || collider2 == null )
			{
				Debug.LogError( "Ignore collision failed. Both colliders need to be valid." );
				return;
			}
			SetIgnored( s_IgnoredColliders, Pair( collider1.GetInstanceID(), collider2.GetInstanceID() ), ignore );
		}

		public static Vector3 gravity = new Vector3( 0.0f, -9.81f, 0.0f );

		// The pairs of colliders whose bounds overlapped at the last physics step, by instance id, smaller first.
		private static Dictionary<(int, int), (Collider, Collider)> s_Touching = new Dictionary<(int, int), (Collider, Collider)>();

		// The physics step: each non-kinematic body on an active object speeds up by gravity if it uses it and
		// moves by its velocity; then the trigger messages are sent.
		internal static void Simulate( float deltaTime )
		{
			foreach ( Rigidbody lo_Body in Object.FindObjectsOfType( typeof( Rigidbody ) ) )
			{
				if ( !lo_Body.isKinematic )
				{
					if ( lo_Body.useGravity )
					{
						lo_Body.velocity += gravity * deltaTime;
					}
					lo_Body.position += lo_Body.velocity * deltaTime;
				}
			}
			SendTriggers();
		}

		// Two enabled colliders on active objects touch when their bounds overlap, one is a trigger, one has a
		// rigid body (on its object or a parent's) and they are not on the same body, their layers collide and
		// they don't ignore each other. A pair that begins to touch gets OnTriggerEnter, one that goes on
		// touching OnTriggerStay, one that stops OnTriggerExit (unless a collider is gone or off). Each
		// collider's object gets the other collider, and so does its body's object when that is another one.
		private static void SendTriggers()
		{
			List<Collider> lk_Colliders = Colliders( ~0 );
			Dictionary<(int, int), (Collider, Collider)> lk_Touching = new Dictionary<(int, int), (Collider, Collider)>();
			for ( int i = 0; i < lk_Colliders.Count; i++ )
			{
				for ( int j = i + 1; j < lk_Colliders.Count; j++ )
				{
					Collider lo_A = lk_Colliders[i];
					Collider lo_B = lk_Colliders[j];
					if ( Touch( lo_A, lo_B ) )
					{
						lk_Touching[Pair( lo_A.GetInstanceID(), lo_B.GetInstanceID() )] = ( lo_A, lo_B );
					}
				}
			}
			Dictionary<(int, int), (Collider, Collider)> lk_Before = s_Touching;
			s_Touching = lk_Touching;
			foreach ( KeyValuePair<(int, int), (Collider, Collider)> lk_Pair in lk_Touching )
			{
				SendPair( lk_Pair.Value.Item1, lk_Pair.Value.Item2, lk_Before.ContainsKey( lk_Pair.Key ) ? "OnTriggerStay" : "OnTriggerEnter" );
			}
			foreach ( KeyValuePair<(int, int), (Collider, Collider)> lk_Pair in lk_Before )
			{
				Collider lo_A = lk_Pair.Value.Item1;
				Collider lo_B = lk_Pair.Value.Item2;
				if ( !lk_Touching.ContainsKey( lk_Pair.Key ) && lo_A != null && lo_B != null && lo_A.enabled && lo_B.enabled
					&& lo_A.gameObject.activeInHierarchy && lo_B.gameObject.activeInHierarchy )
				{
					SendPair( lo_A, lo_B, "OnTriggerExit" );
				}
			}
		}

		private static bool Touch( Collider a, Collider b )
		{
			if ( !a.isTrigger && !b.isTrigger )
			{
				return false;
			}
			Rigidbody lo_BodyA = AttachedRigidbody( a );
			Rigidbody lo_BodyB = AttachedRigidbody( b );
			if ( ( lo_BodyA == null && lo_BodyB == null ) || ( lo_BodyA != null && lo_BodyA == lo_BodyB ) )
			{
				return false;
			}
			if ( GetIgnoreLayerCollision( a.gameObject.layer, b.gameObject.layer ) || s_IgnoredColliders.Contains( Pair( a.GetInstanceID(), b.GetInstanceID() ) ) )
			{
				return false;
			}
			Bounds lo_BoundsA = a.bounds;
			Bounds lo_BoundsB = b.bounds;
			return lo_BoundsA.min.x <= lo_BoundsB.max.x && lo_BoundsB.min.x <= lo_BoundsA.max.x
				&& lo_BoundsA.min.y <= lo_BoundsB.max.y && lo_BoundsB.min.y <= lo_BoundsA.max.y
				&& lo_BoundsA.min.z <= lo_BoundsB.max.z && lo_BoundsB.min.z <= lo_BoundsA.max.z;
		}

		// The rigid body on the collider's object or the nearest parent's.
		private static Rigidbody AttachedRigidbody( Collider collider )
		{
			for ( Transform lo_Transform = collider.transform; lo_Transform != null; lo_Transform = lo_Transform.parent )
			{
				Rigidbody lo_Body = lo_Transform.GetComponent<Rigidbody>();
				if ( lo_Body != null )
				{
					return lo_Body;
				}
			}
			return null;
		}

		private static void SendPair( Collider a, Collider b, string message )
		{
			Send( a, b, message );
			if ( a != null && b != null )
			{
				Send( b, a, message );
			}
		}

		private static void Send( Collider self, Collider other, string message )
		{
			if ( self == null || other == null || !self.gameObject.activeInHierarchy )
			{
				return;
			}
			Rigidbody lo_Body = AttachedRigidbody( self );
			SendTo( self.gameObject, other, message );
			if ( lo_Body != null && lo_Body.gameObject != self.gameObject )
			{
				SendTo( lo_Body.gameObject, other, message );
			}
		}

		private static void SendTo( GameObject target, Collider other, string message )
		{
			foreach ( MonoBehaviour lo_Behaviour in target.GetComponents<MonoBehaviour>() )
			{
				if ( lo_Behaviour.m_Awoken && !lo_Behaviour.m_Destroyed && target.activeInHierarchy )
				{
					Host.CallMessage( lo_Behaviour, message, other, true );
				}
			}
		}

		internal static void Reset()
		{
			s_IgnoredLayers.Clear();
			s_IgnoredColliders.Clear();
			s_Touching.Clear();
			gravity = new Vector3( 0.0f, -9.81f, 0.0f );
		}

		// The two numbers, smaller first.
		private static (int, int) Pair( int first, int second )
		{
			return ( Mathf.Min( first, second ), Mathf.Max( first, second ) );
		}

		private static void SetIgnored( HashSet<(int, int)> pairs, (int, int) pair, bool ignore )
		{
			if ( ignore )
			{
				pairs.Add( pair );
			}
			else
			{
				pairs.Remove( pair );
			}
		}

		// The enabled colliders on active objects whose layer is in the mask.
		private static List<Collider> Colliders( int layerMask )
		{
			List<Collider> lk_Colliders = new List<Collider>();
			foreach ( Collider lo_Collider in Object.FindObjectsOfType( typeof( Collider ) ) )
			{
				int li_Layer = lo_Collider.gameObject.layer;
				if ( lo_Collider.enabled && li_Layer >= 0 && li_Layer < 32 && ( layerMask & ( 1 << li_Layer ) ) != 0 )
				{
					lk_Colliders.Add( lo_Collider );
				}
			}
			return lk_Colliders;
		}

		// Strictly inside on every axis.
		private static bool Inside( Bounds bounds, Vector3 point )
		{
			Vector3 lv3_Min = bounds.min;
			Vector3 lv3_Max = bounds.max;
			return point.x > lv3_Min.x && point.x < lv3_Max.x && point.y > lv3_Min.y && point.y < lv3_Max.y && point.z > lv3_Min.z && point.z < lv3_Max.z;
		}
	}
}
