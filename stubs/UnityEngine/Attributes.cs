// Engine stand-in: the attributes scripts put on their classes and fields.
using System;

namespace UnityEngine
{
	// Makes a non-public field serialised: it is copied by Instantiate.
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Class, AllowMultiple = true, Inherited = true )]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] m_Types;

		public RequireComponent( Type requiredComponent )
		{
			m_Types = new Type[] { requiredComponent };
		}
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu( string menuName )
		{
		}
	}

	// The base of the attributes that choose how the editor draws a field; nothing at run time.
	public abstract class PropertyAttribute : Attribute
	{
	}
}
