// Engine stand-in: GameObject, its components, its activation and the messages sent to its scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		private readonly Transform m_Transform;

		public GameObject() : this( "New Game Object" )
		{
		}

		public GameObject( string name )
		{
			this.name = name;
			m_IsAsset = Host.IsBuildingAsset;
			m_Transform = (Transform)AddComponentRaw( typeof( Transform ) );
			Host.Register( this );
		}

		public GameObject( string name, params Type[] components ) : this( name )
		{
			foreach ( Type lo_Type in components )
			{
				AddComponent( lo_Type );
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is kept here; Unity allows only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				return m_ActiveSelf && ( m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy );
			}
		}

		public void SetActive( bool value )
		{
			if ( value == m_ActiveSelf )
			{
				return;
			}
			List<KeyValuePair<GameObject, bool>> lk_Before = SnapshotActivity();
			m_ActiveSelf = value;
			ApplyActivityChanges( lk_Before );
		}

		public static GameObject Find( string name )
		{
			foreach ( GameObject lo_GameObject in Host.SceneObjects() )
			{
				if ( !lo_GameObject.activeInHierarchy )
				{
					continue;
				}
				if ( name.Contains( "/" ) )
				{
					string lz_Path = name.TrimStart( '/' );
					int li_Slash = lz_Path.IndexOf( '/' );
					if ( lo_GameObject.transform.parent == null && lo_GameObject.name == lz_Path.Substring( 0, li_Slash ) )
					{
						Transform lo_Found = lo_GameObject.transform.Find( lz_Path.Substring( li_Slash + 1 ) );
						if ( lo_Found != null && lo_Found.gameObject.activeInHierarchy )
						{
							return lo_Found.gameObject;
						}
					}
				}
				else if ( lo_GameObject.name == name )
				{
					return lo_GameObject;
				}
			}
			return null;
		}

		// ----- Components -----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component AddComponent( Type componentType )
		{
			foreach ( object lo_Attribute in componentType.GetCustomAttributes( typeof( RequireComponent ), true ) )
			{
				foreach ( Type lo_Required in ( (RequireComponent)lo_Attribute ).m_Types )
				{
					if ( lo_Required != null && GetComponent( lo_Required ) == null )
					{
						AddComponent( lo_Required );
					}
				}
			}
			Component lo_Component = AddComponentRaw( componentType );
			Object.FillSerializedDefaults( lo_Component, 0 );
			if ( lo_Component is MonoBehaviour && activeInHierarchy )
			{
				Host.Activate( (MonoBehaviour)lo_Component );
			}
			return lo_Component;
		}

		// Adds the component without running any of its messages.
		internal Component AddComponentRaw( Type componentType )
		{
			if ( componentType == typeof( Transform ) && m_Transform != null )
			{
				return m_Transform;
			}
			Component lo_Component = (Component)Activator.CreateInstance( componentType, true );
			lo_Component.m_GameObject = this;
			m_Components.Add( lo_Component );
			if ( lo_Component is MonoBehaviour )
			{
				Host.ComponentCreated( (MonoBehaviour)lo_Component );
			}
			return lo_Component;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponent( typeof( T ) ) as T;
		}

		public Component GetComponent( Type type )
		{
			foreach ( Component lo_Component in m_Components )
			{
				if ( type.IsInstanceOfType( lo_Component ) && !lo_Component.m_Destroyed )
				{
					return lo_Component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> lk_Result = new List<T>();
			foreach ( Component lo_Component in m_Components )
			{
				if ( lo_Component is T && !lo_Component.m_Destroyed )
				{
					lk_Result.Add( (T)lo_Component );
				}
			}
			return lk_Result.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] lk_Found = GetComponentsInChildren<T>( false );
			return lk_Found.Length > 0 ? lk_Found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>( false );
		}

		public T[] GetComponentsInChildren<T>( bool includeInactive ) where T : Component
		{
			List<T> lk_Result = new List<T>();
			CollectInChildren( lk_Result, includeInactive );
			return lk_Result.ToArray();
		}

		private void CollectInChildren<T>( List<T> result, bool includeInactive ) where T : Component
		{
			if ( !includeInactive && !activeInHierarchy )
			{
				return;
			}
			result.AddRange( GetComponents<T>() );
			foreach ( Transform lo_Child in m_Transform.m_Children )
			{
				lo_Child.gameObject.CollectInChildren( result, includeInactive );
			}
		}

		// Calls the named method on every script of this object, public or not, as the engine does.
		public void SendMessage( string methodName, object value = null )
		{
			foreach ( Component lo_Component in m_Components.ToArray() )
			{
				if ( lo_Component is MonoBehaviour && !lo_Component.m_Destroyed )
				{
					Host.CallMessage( (MonoBehaviour)lo_Component, methodName, value, value != null );
				}
			}
		}

		// ----- Activation and destruction -----

		internal List<KeyValuePair<GameObject, bool>> SnapshotActivity()
		{
			List<KeyValuePair<GameObject, bool>> lk_List = new List<KeyValuePair<GameObject, bool>>();
			m_Transform.Walk( t => lk_List.Add( new KeyValuePair<GameObject, bool>( t.gameObject, t.gameObject.activeInHierarchy ) ) );
			return lk_List;
		}

		internal static void ApplyActivityChanges( List<KeyValuePair<GameObject, bool>> before )
		{
			foreach ( KeyValuePair<GameObject, bool> lk_Entry in before )
			{
				GameObject lo_GameObject = lk_Entry.Key;
				bool lb_Now = lo_GameObject.activeInHierarchy;
				if ( lb_Now == lk_Entry.Value || lo_GameObject.m_Destroyed )
				{
					continue;
				}
				foreach ( Component lo_Component in lo_GameObject.m_Components.ToArray() )
				{
					MonoBehaviour lo_Behaviour = lo_Component as MonoBehaviour;
					if ( lo_Behaviour == null )
					{
						continue;
					}
					if ( lb_Now )
					{
						Host.Activate( lo_Behaviour );
					}
					else
					{
						Host.Deactivate( lo_Behaviour );
					}
				}
			}
		}

		internal void RemoveComponent( Component component )
		{
			MonoBehaviour lo_Behaviour = component as MonoBehaviour;
			if ( lo_Behaviour != null && !lo_Behaviour.m_Destroyed )
			{
				Host.Deactivate( lo_Behaviour );
				if ( lo_Behaviour.m_Awoken )
				{
					Host.CallMessage( lo_Behaviour, "OnDestroy", null, false );
				}
			}
			component.m_Destroyed = true;
			m_Components.Remove( component );
		}

		internal void DestroyHierarchy()
		{
			if ( m_Destroyed )
			{
				return;
			}
			List<GameObject> lk_All = new List<GameObject>();
			m_Transform.Walk( t => lk_All.Add( t.gameObject ) );
			foreach ( GameObject lo_GameObject in lk_All )
			{
				foreach ( Component lo_Component in lo_GameObject.m_Components.ToArray() )
				{
					if ( lo_Component is MonoBehaviour )
					{
						Host.Disable( (MonoBehaviour)lo_Component );
					}
				}
			}
			foreach ( GameObject lo_GameObject in lk_All )
			{
				foreach ( Component lo_Component in lo_GameObject.m_Components.ToArray() )
				{
					if ( !( lo_Component is Transform ) )
					{
						lo_GameObject.RemoveComponent( lo_Component );
					}
				}
				lo_GameObject.transform.m_Destroyed = true;
				lo_GameObject.m_Destroyed = true;
			}
			if ( m_Transform.parent != null )
			{
				m_Transform.parent.m_Children.Remove( m_Transform );
			}
			Host.Unregister();
		}
	}
}
