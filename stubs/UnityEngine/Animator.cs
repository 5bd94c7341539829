// Engine stand-in: the Animator keeps its parameters and controller and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private RuntimeAnimatorController m_Controller;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public void SetBool( string name, bool value )
		{
			m_Bools[name] = value;
		}

		// False for a parameter never set.
		public bool GetBool( string name )
		{
			bool lb_Value;
			return m_Bools.TryGetValue( name, out lb_Value ) && lb_Value;
		}

		public void SetFloat( string name, float value )
		{
			m_Floats[name] = value;
		}

		// 0 for a parameter never set.
		public float GetFloat( string name )
		{
			float lf_Value;
			return m_Floats.TryGetValue( name, out lf_Value ) ? lf_Value : 0.0f;
		}
	}
}
