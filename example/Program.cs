// The host: starts the engine stand-in (which runs the game's start) and reads one command a line
// from standard input, as Unity would pass a player's taps and button presses to the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Assembly game = typeof(global::Main).Assembly;
		Engine.Start(game);
		Engine.Frame();
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			try
			{
				if (!Execute(game, line.Trim()))
					return 0;
			}
			catch (Exception e)
			{
				// A word that can't be converted, or a path through an instance member: the game's own
				// exceptions are caught where it is called.
				Console.WriteLine("Cannot run " + line.Trim() + ": " + e.Message);
			}
		}
		Engine.Quit();
		return 0;
	}

	// Runs one command; false when the host should stop.
	static bool Execute(Assembly game, string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		List<string> words = Split(line);
		string cmd = words[0];
		switch (cmd)
		{
			case "wait":
				Engine.Run(words.Count > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : Engine.FrameTime);
				return true;
			case "touch": Engine.Touch(); return true;
			case "swipe": Swipe(words.Count > 2 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 0f, words.Count > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0f); return true;
			case "escape": Engine.Escape(); return true;
			case "pause": Engine.SendToAll("OnApplicationPause", true); Engine.Frame(); return true;
			case "resume": Engine.SendToAll("OnApplicationPause", false); Engine.Frame(); return true;
			case "quit": Engine.Quit(); return false;
			case "screen": PrintScreen(); return true;
		}
		int dot = cmd.LastIndexOf('.');
		if (dot <= 0)
		{
			Console.WriteLine("Unknown command: " + line);
			return true;
		}
		Call(game, cmd.Substring(0, dot), cmd.Substring(dot + 1), words.Skip(1).ToList());
		Engine.Frame();
		return true;
	}

	// swipe <dx> <dy>: one finger down at the screen centre, moved by (dx, dy) pixels, then lifted, a frame each
	// (swipe 0 0 is a tap with its release).
	static void Swipe(float dx, float dy)
	{
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 end = start + new Vector2(dx, dy);
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
		{
			Touch t = new Touch();
			t.fingerId = 0;
			t.phase = phase;
			t.position = phase == TouchPhase.Began ? start : end;
			t.rawPosition = start;
			t.tapCount = 1;
			Engine.SetTouches(t);
			Engine.Frame();
		}
	}

	// <Type>.<Method> args: calls that method on the live component of that type, as a button's onClick would.
	static void Call(Assembly game, string typeName, string methodName, List<string> args)
	{
		// <Type>[<object name>].<Method>: the component on the live object of that name, as a
		// button's onClick names its own object.
		string objectName = null;
		int bracket = typeName.IndexOf('[');
		if (bracket > 0 && typeName.EndsWith("]"))
		{
			objectName = typeName.Substring(bracket + 1, typeName.Length - bracket - 2);
			typeName = typeName.Substring(0, bracket);
		}
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		Type type = FindType(game, typeName);
		// <Type>.<member>[.<member>...].<Method>: the object that a static field or property leads
		// to, e.g. Main.SaveDataPlayer.GetPlayerSetting.
		object reached = null;
		string[] path = typeName.Split('.');
		if (type == null && path.Length > 1 && (type = FindType(game, path[0])) != null)
		{
			foreach (string member in path.Skip(1))
			{
				FieldInfo field = type.GetField(member, all);
				PropertyInfo property = field == null ? type.GetProperty(member, all) : null;
				reached = field != null ? field.GetValue(reached) : property != null ? property.GetValue(reached) : null;
				if (reached == null)
				{
					Console.WriteLine("null: " + typeName);
					return;
				}
				type = reached.GetType();
			}
		}
		if (type == null)
		{
			Console.WriteLine("No such type: " + typeName);
			return;
		}
		MethodInfo method = type.GetMethods(all).Where(m => m.Name == methodName)
			.OrderBy(m => m.GetParameters().Take(args.Count).Any(p => !Typed(p.ParameterType)))
			.FirstOrDefault(m => args.Count <= m.GetParameters().Length && m.GetParameters().Skip(args.Count).All(p => p.IsOptional) && args.Count >= m.GetParameters().Count(p => !p.IsOptional));
		if (method == null)
		{
			Console.WriteLine("No such method: " + typeName + "." + methodName + " with " + args.Count + " argument(s)");
			return;
		}
		object target = reached;
		if (!method.IsStatic && target == null)
		{
			target = FindLive(type, objectName);
			if (target == null)
			{
				Console.WriteLine("No live " + typeName + (objectName != null ? " on " + objectName : ""));
				return;
			}
		}
		ParameterInfo[] pars = method.GetParameters();
		object[] values = new object[pars.Length];
		for (int i = 0; i < pars.Length; i++)
			values[i] = i < args.Count ? Convert(args[i], pars[i].ParameterType) : pars[i].DefaultValue;
		try
		{
			object result = method.Invoke(target, values);
			if (result is IEnumerator routine && target is MonoBehaviour behaviour)
				behaviour.StartCoroutine(routine);
			else if (method.ReturnType != typeof(void))
				Console.WriteLine("= " + Format(result));
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
	}

	static Type FindType(Assembly game, string typeName)
	{
		return game.GetTypes().FirstOrDefault(t => t.Name == typeName || t.FullName == typeName)
			?? typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName || t.FullName == typeName);
	}

	static object FindLive(Type type, string objectName)
	{
		List<Component> found = new List<Component>();
		foreach (GameObject go in Engine.AllLiveGameObjects())
			if (objectName == null || go.name == objectName)
				found.AddRange(go.GetComponents(type));
		return found.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
	}

	// A parameter type that a typed word converts to (so an overload taking one comes first).
	static bool Typed(Type type)
	{
		return type == typeof(string) || type.IsEnum || type.IsPrimitive;
	}

	static object Convert(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (type.IsEnum) return Enum.Parse(type, text, true);
		if (type == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static string Format(object value)
	{
		if (value == null) return "null";
		if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
		return value.ToString();
	}

	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false, any = false, escaped = false;
		foreach (char c in line)
		{
			// A backslash takes the next character as it is (\" is a quote inside a word, e.g. JSON).
			if (escaped) { word.Append(c); any = true; escaped = false; }
			else if (c == '\\') escaped = true;
			else if (c == '"') { quoted = !quoted; any = true; }
			else if (char.IsWhiteSpace(c) && !quoted)
			{
				if (any) words.Add(word.ToString());
				word.Clear();
				any = false;
			}
			else { word.Append(c); any = true; }
		}
		if (any) words.Add(word.ToString());
		return words;
	}

	// screen: the active pages under "UI", and the text of each active label on them.
	static void PrintScreen()
	{
		GameObject ui = GameObject.Find("UI");
		if (ui == null)
		{
			Console.WriteLine("screen: no UI");
			return;
		}
		foreach (Transform page in ui.transform)
		{
			if (!page.gameObject.activeInHierarchy || page.GetComponent<cPage>() == null)
				continue;
			if (page.childCount > 0 && !page.GetChild(0).gameObject.activeSelf)
				continue;
			Console.WriteLine("page " + page.name);
			foreach (Component label in page.GetComponentsInChildren<Component>(false))
			{
				string text = label is TMPro.TMP_Text tmp ? tmp.text : label is UnityEngine.UI.Text plain ? plain.text : null;
				if (!string.IsNullOrEmpty(text))
					Console.WriteLine("  " + label.name + ": " + text.Replace("\n", " "));
			}
		}
	}
}
