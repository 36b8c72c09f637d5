using UnityEngine;

namespace ElneRex
{
	/// <summary>
	/// One sample of a touch: its phase and screen position.
	/// </summary>
	public struct ConciseTouch
	{
		public TouchPhase phase;
		public Vector2 position;

		public ConciseTouch(TouchPhase phase, Vector2 position)
		{
			this.phase = phase;
			this.position = position;
		}
	}
}
