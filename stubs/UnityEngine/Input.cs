// Stand-in for the Unity engine: Input (keys, mouse and touches as state that a test sets).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		H = 104,
		P = 112,
		Q = 113,
		X = 120,
		Z = 122,
		RightArrow = 275,
		LeftArrow = 276,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Input is state: tests call SetKey, mousePosition and SetTouches.
	/// GetKeyDown (and the mouse's Down) is true until the end of the frame that follows the change.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static readonly bool[] _mouseHeld = new bool[3];
		static readonly bool[] _mouseDown = new bool[3];
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }

		/// <summary>Test driver: presses (true) or releases (false) a key.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && _held.Add(key))
			{
				_down.Add(key);
			}
			else if (!down)
			{
				_held.Remove(key);
			}
		}

		/// <summary>Test driver: the touches of the coming frames (none when called without arguments).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			_touches = touches ?? new Touch[0];
		}

		public static bool GetKey(KeyCode key)
		{
			return _held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return _mouseHeld[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return _mouseDown[button];
		}

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])_touches.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		internal static void EndFrame()
		{
			_down.Clear();
			for (int i = 0; i < 3; i++)
			{
				_mouseDown[i] = false;
			}
		}

		internal static void ResetState()
		{
			_held.Clear();
			EndFrame();
			for (int i = 0; i < 3; i++)
			{
				_mouseHeld[i] = false;
			}
			_touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
