// Stand-in for the Unity engine: Time (a simulated clock advanced by EngineLoop).
namespace UnityEngine
{
	public static class Time
	{
		static float _time;
		static float _deltaTime;
		static float _unscaledDeltaTime;
		static int _frameCount;
		static float _timeScale = 1f;
		static float _fixedDeltaTime = 0.02f;
		internal static bool _inFixedStep;

		/// <summary>
		/// Gives the frame clock even during a fixed step, where Unity gives fixedTime.
		/// </summary>
		public static float time
		{
			get { return _time; }
		}

		public static float deltaTime
		{
			get { return _inFixedStep ? _fixedDeltaTime : _deltaTime; }
		}

		/// <summary>
		/// Not smoothed here, unlike Unity's.
		/// </summary>
		public static float smoothDeltaTime
		{
			get { return _deltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return _unscaledDeltaTime; }
		}

		public static int frameCount
		{
			get { return _frameCount; }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return _fixedDeltaTime; }
			set { _fixedDeltaTime = value; }
		}

		internal static void BeginFrame(float frameTime)
		{
			_frameCount++;
			_unscaledDeltaTime = frameTime;
			_deltaTime = frameTime * _timeScale;
			_time += _deltaTime;
		}

		internal static void ResetClock()
		{
			_time = 0f;
			_deltaTime = 0f;
			_unscaledDeltaTime = 0f;
			_frameCount = 0;
			_timeScale = 1f;
			_fixedDeltaTime = 0.02f;
			_inFixedStep = false;
		}
	}
}
