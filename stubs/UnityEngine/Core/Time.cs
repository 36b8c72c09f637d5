// Stand-in for the Unity engine: UnityEngine.Time. Game time only: each Engine.Frame() advances it by
// Engine.FrameTime (scaled by timeScale for the scaled clock); there is no real-time clock.
namespace UnityEngine
{
	public static class Time
	{
		// Kept as doubles so that long runs add up without float drift.
		internal static double s_Time;
		internal static double s_UnscaledTime;
		static float s_DeltaTime;
		static float s_UnscaledDeltaTime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return (float)s_Time; } }
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float step)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_DeltaTime = step * s_TimeScale;
			s_UnscaledTime += step;
			s_Time += (double)step * s_TimeScale;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
