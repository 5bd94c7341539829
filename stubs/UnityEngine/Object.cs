// Engine stand-in: the base of every engine object (Unity 4.x API), its cloning and its destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private static int s_NextInstanceID = 1;

		private int m_InstanceID = s_NextInstanceID++;
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// A destroyed object here equals any argument that is not an engine object, a string for
		/// one, because the cast gives null and null matches a destroyed object; Unity returns
		/// false for such an argument.
		/// </summary>
		public override bool Equals( object other )
		{
			return this == ( other as Object );
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==( Object x, Object y )
		{
			bool lb_XNull = ReferenceEquals( x, null ) || x.m_Destroyed;
			bool lb_YNull = ReferenceEquals( y, null ) || y.m_Destroyed;
			if ( lb_XNull || lb_YNull )
			{
				return lb_XNull && lb_YNull;
			}
			return ReferenceEquals( x, y );
		}

		public static bool operator !=( Object x, Object y )
		{
			return !( x == y );
		}

		public static implicit operator bool( Object o )
		{
			return o != null;
		}

		public static Object Instantiate( Object original )
		{
			return Clone( original, null, null );
		}

		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			return Clone( original, position, rotation );
		}

		public static void Destroy( Object obj )
		{
			Host.QueueDestroy( obj );
		}

		public static void DestroyImmediate( Object obj )
		{
			DestroyNow( obj );
		}

		public static void DontDestroyOnLoad( Object target )
		{
			GameObject lo_GameObject = GameObjectOf( target );
			if ( lo_GameObject != null )
			{
				lo_GameObject.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static Object FindObjectOfType( Type type )
		{
			Object[] lk_Found = FindObjectsOfType( type );
			return lk_Found.Length > 0 ? lk_Found[0] : null;
		}

		/// <summary>
		/// Only components are searched in this stub, so asking for GameObject or any other
		/// non-component type gives an empty array, while Unity also returns the active
		/// GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType( Type type )
		{
			List<Object> lk_Found = new List<Object>();
			foreach ( GameObject lo_GameObject in Host.SceneObjects() )
			{
				if ( lo_GameObject.activeInHierarchy )
				{
					lk_Found.AddRange( lo_GameObject.m_Components.FindAll( lo_Component => type.IsInstanceOfType( lo_Component ) && !lo_Component.m_Destroyed ) );
				}
			}
			return lk_Found.ToArray();
		}

		// The GameObject itself, or the one a component is on; null for other objects.
		private static GameObject GameObjectOf( Object obj )
		{
			return obj as GameObject ?? ( obj is Component ? ( (Component)obj ).gameObject : null );
		}

		internal static void DestroyNow( Object obj )
		{
			if ( obj == null )
			{
				return;
			}
			if ( obj is GameObject )
			{
				( (GameObject)obj ).DestroyHierarchy();
			}
			else if ( obj is Transform )
			{
				Debug.LogError( "Destroying the transform component is not allowed." );
			}
			else if ( obj is Component )
			{
				( (Component)obj ).gameObject.RemoveComponent( (Component)obj );
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		// ----- Cloning -----

		private static Object Clone( Object original, Vector3? position, Quaternion? rotation )
		{
			if ( original == null )
			{
				throw new ArgumentException( "The Object you want to instantiate is null." );
			}

			GameObject lo_Source = GameObjectOf( original );
			if ( lo_Source == null )
			{
				Object lo_Copy = (Object)Activator.CreateInstance( original.GetType(), true );
				Dictionary<Object, Object> lk_NoMap = new Dictionary<Object, Object>();
				CopyFields( original, lo_Copy, lk_NoMap, 0 );
				lo_Copy.name = original.name + "(Clone)";
				return lo_Copy;
			}

			// Awake and OnEnable wait until the whole copy holds its values.
			Dictionary<Object, Object> lk_Map = new Dictionary<Object, Object>();
			GameObject lo_Clone;
			Host.BeginDeferAwake();
			try
			{
				lo_Clone = CloneHierarchy( lo_Source, null, lk_Map );
				foreach ( KeyValuePair<Object, Object> lk_Pair in lk_Map )
				{
					if ( lk_Pair.Key is Component && !( lk_Pair.Key is Transform ) )
					{
						CopyFields( lk_Pair.Key, lk_Pair.Value, lk_Map, 0 );
					}
				}
				lo_Clone.name = lo_Source.name + "(Clone)";
				lo_Clone.transform.localPosition = position ?? lo_Source.transform.position;
				lo_Clone.transform.localRotation = rotation ?? lo_Source.transform.rotation;
			}
			finally
			{
				Host.EndDeferAwake();
			}

			return original is Component ? lk_Map[original] : lo_Clone;
		}

		private static GameObject CloneHierarchy( GameObject source, Transform parent, Dictionary<Object, Object> map )
		{
			GameObject lo_Clone = new GameObject( source.name );
			lo_Clone.m_ActiveSelf = source.m_ActiveSelf;
			lo_Clone.layer = source.layer;
			map[source] = lo_Clone;
			map[source.transform] = lo_Clone.transform;
			if ( parent != null )
			{
				lo_Clone.transform.SetParentKeepLocal( parent );
			}
			lo_Clone.transform.localPosition = source.transform.localPosition;
			lo_Clone.transform.localRotation = source.transform.localRotation;
			lo_Clone.transform.localScale = source.transform.localScale;

			foreach ( Component lo_Component in source.m_Components )
			{
				if ( !( lo_Component is Transform ) )
				{
					Component lo_Copy = lo_Clone.AddComponentRaw( lo_Component.GetType() );
					if ( lo_Component is Behaviour )
					{
						( (Behaviour)lo_Copy ).m_Enabled = ( (Behaviour)lo_Component ).m_Enabled;
					}
					if ( lo_Copy is MonoBehaviour )
					{
						Host.Activate( (MonoBehaviour)lo_Copy );
					}
					map[lo_Component] = lo_Copy;
				}
			}
			foreach ( Transform lo_Child in source.transform.m_Children )
			{
				CloneHierarchy( lo_Child.gameObject, lo_Clone.transform, map );
			}
			return lo_Clone;
		}

		// Copies what the engine would serialise: every field of the engine's own types, and on the
		// game's types the public and [SerializeField] fields. References into the copied hierarchy
		// are pointed at their copies.
		internal static void CopyFields( object source, object target, Dictionary<Object, Object> map, int depth )
		{
			foreach ( FieldInfo lo_Field in SerializedFields( source.GetType() ) )
			{
				lo_Field.SetValue( target, CopyValue( lo_Field.GetValue( source ), map, depth ) );
			}
		}

		private static object CopyValue( object value, Dictionary<Object, Object> map, int depth )
		{
			if ( value == null || value is string || value.GetType().IsValueType )
			{
				return value;
			}
			if ( value is Object )
			{
				Object lo_Mapped;
				return map.TryGetValue( (Object)value, out lo_Mapped ) ? lo_Mapped : value;
			}
			if ( depth > 7 || value is Delegate )
			{
				return value;
			}
			Type lo_Type = value.GetType();
			if ( lo_Type.IsArray )
			{
				Array lo_Source = (Array)value;
				Array lo_Copy = Array.CreateInstance( lo_Type.GetElementType(), lo_Source.Length );
				for ( int i = 0; i < lo_Source.Length; i++ )
				{
					lo_Copy.SetValue( CopyValue( lo_Source.GetValue( i ), map, depth + 1 ), i );
				}
				return lo_Copy;
			}
			if ( lo_Type.IsGenericType && lo_Type.GetGenericTypeDefinition() == typeof( List<> ) )
			{
				IList lo_Copy = (IList)Activator.CreateInstance( lo_Type );
				foreach ( object lo_Item in (IList)value )
				{
					lo_Copy.Add( CopyValue( lo_Item, map, depth + 1 ) );
				}
				return lo_Copy;
			}
			if ( IsSerializableType( lo_Type ) )
			{
				object lo_Copy = NewInstance( lo_Type );
				CopyFields( value, lo_Copy, map, depth + 1 );
				return lo_Copy;
			}
			return value;
		}

		private static object NewInstance( Type type )
		{
			return type.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null ) != null
				? Activator.CreateInstance( type, true )
				: RuntimeHelpers.GetUninitializedObject( type );
		}

		// The types the engine serialises: primitives, enums, strings, engine objects and values,
		// [Serializable] classes and structs of the game, and arrays and lists of those.
		private static bool IsSerializableType( Type type )
		{
			if ( type.IsPrimitive || type.IsEnum || type == typeof( string ) || typeof( Object ).IsAssignableFrom( type ) )
			{
				return true;
			}
			// Arrays of arrays and lists of lists pass this test through the recursion, so this
			// stub copies nested containers, which Unity does not serialise.
			if ( type.IsArray )
			{
				return type.GetArrayRank() == 1 && IsSerializableType( type.GetElementType() );
			}
			if ( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) )
			{
				return IsSerializableType( type.GetGenericArguments()[0] );
			}
			if ( type.Assembly == typeof( Object ).Assembly )
			{
				return true;
			}
			return type.Assembly != typeof( object ).Assembly && !type.IsAbstract && !typeof( Delegate ).IsAssignableFrom( type )
				&& type.IsDefined( typeof( SerializableAttribute ), false );
		}

		private static readonly Dictionary<Type, List<FieldInfo>> s_SerializedFields = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> SerializedFields( Type type )
		{
			List<FieldInfo> lk_Fields;
			if ( s_SerializedFields.TryGetValue( type, out lk_Fields ) )
			{
				return lk_Fields;
			}
			lk_Fields = new List<FieldInfo>();
			for ( Type lo_Type = type; lo_Type != null && lo_Type != typeof( Object ) && lo_Type != typeof( object ); lo_Type = lo_Type.BaseType )
			{
				bool lb_Engine = lo_Type.Assembly == typeof( Object ).Assembly;
				if ( lb_Engine && ( lo_Type == typeof( Component ) || lo_Type == typeof( Behaviour ) || lo_Type == typeof( MonoBehaviour ) ) )
				{
					continue;
				}
				foreach ( FieldInfo lo_Field in lo_Type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if ( lo_Field.IsInitOnly || lo_Field.IsDefined( typeof( NonSerializedAttribute ), false ) )
					{
						continue;
					}
					if ( lb_Engine || ( ( lo_Field.IsPublic || lo_Field.IsDefined( typeof( SerializeField ), false ) ) && IsSerializableType( lo_Field.FieldType ) ) )
					{
						lk_Fields.Add( lo_Field );
					}
				}
			}
			s_SerializedFields[type] = lk_Fields;
			return lk_Fields;
		}

		// What the engine's deserialisation gives a new component: empty arrays, lists and strings, and
		// an instance of each [Serializable] class, where the script leaves them null.
		internal static void FillSerializedDefaults( object target, int depth )
		{
			if ( target.GetType().Assembly == typeof( Object ).Assembly || depth > 7 )
			{
				return;
			}
			foreach ( FieldInfo lo_Field in SerializedFields( target.GetType() ) )
			{
				Type lo_Type = lo_Field.FieldType;
				if ( lo_Field.GetValue( target ) != null || lo_Type.IsValueType || typeof( Object ).IsAssignableFrom( lo_Type ) )
				{
					continue;
				}
				if ( lo_Type == typeof( string ) )
				{
					lo_Field.SetValue( target, "" );
				}
				else if ( lo_Type.IsArray )
				{
					lo_Field.SetValue( target, Array.CreateInstance( lo_Type.GetElementType(), 0 ) );
				}
				else if ( lo_Type.IsGenericType && lo_Type.GetGenericTypeDefinition() == typeof( List<> ) )
				{
					lo_Field.SetValue( target, Activator.CreateInstance( lo_Type ) );
				}
				else
				{
					object lo_Value = NewInstance( lo_Type );
					FillSerializedDefaults( lo_Value, depth + 1 );
					lo_Field.SetValue( target, lo_Value );
				}
			}
		}
	}
}
