// Stands in for UnityEngine.Animator (Mecanim). State only: parameters and the last state asked
// for are kept; no state machine runs and nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private readonly HashSet<string> m_Triggers = new HashSet<string>();
		private string m_StateName;

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		// A set trigger stays set, as no transition consumes it here.
		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			m_Triggers.Remove(name);
		}

		// The state last asked for by Play (not Unity API; for inspection).
		internal string currentStateName
		{
			get { return m_StateName; }
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_StateName = stateName;
		}
	}
}
