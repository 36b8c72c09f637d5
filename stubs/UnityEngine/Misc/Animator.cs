// Stands in for UnityEngine.Animator (Mecanim). State only: parameters are kept; no state machine
// runs and nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private readonly HashSet<string> m_Triggers = new HashSet<string>();

		public void SetBool(string name, bool value)
		{
			m_Bools[name] = value;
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

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
		}
	}
}
