using System.Collections.Generic;

namespace UnityEngine
{
	// Draws and animates nothing: it keeps the parameters it is given.
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		public void SetBool( string name, bool value )
		{
			m_Bools[name] = value;
		}

		public bool GetBool( string name )
		{
			bool lb_Value;
			return m_Bools.TryGetValue( name, out lb_Value ) && lb_Value;
		}
	}
}
