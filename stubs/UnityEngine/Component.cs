// Engine stand-in: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		// The legacy accessor: the Rigidbody on the same object, or null.
		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public Component GetComponent( Type type )
		{
			return m_GameObject.GetComponent( type );
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>( bool includeInactive ) where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>( includeInactive );
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if ( m_Enabled == value )
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour lo_Behaviour = this as MonoBehaviour;
				if ( lo_Behaviour != null && gameObject.activeInHierarchy )
				{
					if ( value )
					{
						Host.Activate( lo_Behaviour );
					}
					else
					{
						Host.Disable( lo_Behaviour );
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;

		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return Host.StartCoroutine( this, routine );
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// No Awake or OnEnable runs here, unlike Unity's CreateInstance, which calls both.
			T lo_Instance = (T)Activator.CreateInstance( typeof( T ), true );
			FillSerializedDefaults( lo_Instance, 0 );
			return lo_Instance;
		}
	}
}
