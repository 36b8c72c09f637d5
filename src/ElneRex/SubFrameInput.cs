using System.Collections.Generic;
using UnityEngine;

namespace ElneRex
{
	/// <summary>
	/// The touch samples of the current frame, per finger (the finger is the index of the touch in
	/// Input). A device plugin can deliver several samples of one finger per frame; Unity's Input
	/// gives one, so each finger here has a single sample. Sample 0 is the newest and
	/// GetBackTouchCount(finger) the index of the oldest. Call Update once a frame before reading.
	/// </summary>
	public static class SubFrameInput
	{
		static List<List<ConciseTouch>>	ms_Samples			= new List<List<ConciseTouch>>();
		static List<bool>				ms_CancelledFingers	= new List<bool>();
		static int						ms_nTouchCount		= 0;
		static int						ms_nLastUpdateFrame	= -1;

		/// <summary>
		/// The number of fingers with samples this frame.
		/// </summary>
		public static int touchCount
		{
			get { return ms_nTouchCount; }
		}

		/// <summary>
		/// Reads this frame's touches from Input. Fingers cancelled by CancelAllTouches stay out until
		/// they are lifted.
		/// </summary>
		public static void Update()
		{
			if (ms_nLastUpdateFrame == Time.frameCount)
			{
				return;
			}
			ms_nLastUpdateFrame = Time.frameCount;

			int nInputTouches = Input.touchCount;
			while (ms_Samples.Count < nInputTouches)
			{
				ms_Samples.Add(new List<ConciseTouch>());
				ms_CancelledFingers.Add(false);
			}

			ms_nTouchCount = 0;
			for (int finger = 0; finger < ms_Samples.Count; ++finger)
			{
				ms_Samples[finger].Clear();
				if (finger >= nInputTouches)
				{
					// The finger has gone.
					ms_CancelledFingers[finger] = false;
					continue;
				}

				Touch touch = Input.GetTouch(finger);
				if (ms_CancelledFingers[finger])
				{
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						ms_CancelledFingers[finger] = false;
					}
					continue;
				}

				ms_Samples[finger].Add(new ConciseTouch(touch.phase, touch.position));
				ms_nTouchCount = finger + 1;
			}
		}

		/// <summary>
		/// The index of the oldest sample of this finger in this frame; -1 when it has none.
		/// </summary>
		public static int GetBackTouchCount(int finger)
		{
			if (finger < 0 || finger >= ms_Samples.Count)
			{
				return -1;
			}
			return ms_Samples[finger].Count - 1;
		}

		/// <summary>
		/// A sample of this finger in this frame: index 0 is the newest.
		/// </summary>
		public static ConciseTouch GetTouch(int finger, int index)
		{
			List<ConciseTouch> samples = ms_Samples[finger];
			return samples[samples.Count - 1 - index];
		}

		/// <summary>
		/// Drops this frame's samples and ignores the fingers that are down until they are lifted.
		/// </summary>
		public static void CancelAllTouches()
		{
			for (int finger = 0; finger < ms_Samples.Count; ++finger)
			{
				if (ms_Samples[finger].Count > 0)
				{
					ConciseTouch last = ms_Samples[finger][ms_Samples[finger].Count - 1];
					ms_CancelledFingers[finger] = (last.phase != TouchPhase.Ended && last.phase != TouchPhase.Canceled);
					ms_Samples[finger].Clear();
				}
			}
			ms_nTouchCount = 0;
		}
	}
}
