// Engine stand-in: coroutines and what they can wait for. The host's player loop steps them.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
		// True while a coroutine that yielded this must wait.
		internal virtual bool KeepWaiting
		{
			get { return false; }
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds( float seconds )
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			Frame,
			Seconds,
			FixedUpdate,
			EndOfFrame,
			Child,
			Instruction
		}

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal Wait m_Wait;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal Coroutine m_Parent;
		internal YieldInstruction m_Instruction;
		internal bool m_Done;

		internal Coroutine( MonoBehaviour owner, IEnumerator routine )
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		internal override bool KeepWaiting
		{
			get { return !m_Done; }
		}
	}
}
