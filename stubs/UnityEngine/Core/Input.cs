// Stand-in for the Unity engine: UnityEngine.Input (touches, keys). There is no device: the Engine
// sets the input for exactly one frame (Engine.Touch, Engine.Escape, Engine.SetTouches), and it is cleared after it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// The keys that the engine stand-in knows (Unity's numbering).
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Input
	{
		// What the next frame sees (set by the Engine) and what the current frame sees.
		static Touch[] s_NextTouches = new Touch[0];
		static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();
		static Touch[] s_Touches = new Touch[0];
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return s_Touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		internal static void SetNextTouches(Touch[] touches)
		{
			s_NextTouches = touches ?? new Touch[0];
		}

		internal static void SetNextKey(KeyCode key)
		{
			s_NextKeys.Add(key);
		}

		// Moves the input set for the next frame into the current frame.
		internal static void BeginFrame()
		{
			s_Touches = s_NextTouches;
			s_NextTouches = new Touch[0];
			s_KeysDown.Clear();
			s_KeysDown.UnionWith(s_NextKeys);
			s_NextKeys.Clear();
		}

		internal static void EndFrame()
		{
			s_Touches = new Touch[0];
			s_KeysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_NextTouches = new Touch[0];
			s_NextKeys.Clear();
		}
	}
}
