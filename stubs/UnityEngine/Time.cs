// Stand-in for UnityEngine.Time: the stand-in's own clock, advanced by Player.Step frame by frame.
// realtimeSinceStartup follows the same clock (unscaled), so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		static float s_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static float fixedTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * s_timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			// fixedTime just copies time each frame, where Unity steps it in fixedDeltaTime
			// increments.
			fixedTime = time;
		}

		internal static void Suspend(float seconds)
		{
			realtimeSinceStartup += seconds;
		}

		internal static void LevelLoaded()
		{
			timeSinceLevelLoad = 0f;
		}

		internal static void ResetClock()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			fixedTime = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
