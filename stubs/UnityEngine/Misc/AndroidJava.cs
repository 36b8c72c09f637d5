// Stands in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy, AndroidJavaRunnable, AndroidJavaException). There is no Java VM here: every
// constructor, call and field read gives an inert answer, so the game's device paths run and do
// nothing. Object-typed answers are new inert objects (never null), strings are empty, arrays are
// empty, everything else is its default value. A call that gives nothing back (one that would act
// on the device: show a dialog, start an activity, tell a Java class something) is logged with
// Debug.Log as "Java: <object>.<method>(<arguments>)", an object named by its class or by the call
// that gave it (and, as an argument, with its constructor arguments). A runnable passed to runOnUiThread is run at
// once (this thread stands for the UI thread); the proxies handed to Java are never called.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public sealed class AndroidJavaException : Exception
	{
		internal AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		private readonly string m_ClassName;
		// The class with its constructor arguments, as the object is shown when passed to a call.
		private readonly string m_Description;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			m_Description = args != null && args.Length > 0 ? className + Arguments(args) : className;
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Java: " + m_ClassName + "." + methodName + Arguments(args));
			if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable runnable)
			{
				runnable();
			}
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return InertValue<ReturnType>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("Java: " + m_ClassName + "." + methodName + Arguments(args));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			// Class.forName gives the class that it names.
			if (methodName == "forName" && typeof(ReturnType) == typeof(AndroidJavaClass) && args.Length > 0)
			{
				return (ReturnType)(object)new AndroidJavaClass(args[0] as string);
			}
			return InertValue<ReturnType>(methodName);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			return InertValue<FieldType>(fieldName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return InertValue<FieldType>(fieldName);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return m_Description;
		}

		private static string Arguments(object[] args)
		{
			List<string> texts = new List<string>();
			foreach (object arg in args ?? new object[0])
			{
				texts.Add(arg == null ? "null" : arg is AndroidJavaProxy proxy ? proxy.javaInterfaceName : arg is Delegate ? "runnable" : arg is IFormattable number ? number.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : arg.ToString());
			}
			return "(" + string.Join(", ", texts) + ")";
		}

		private T InertValue<T>(string memberName)
		{
			Type type = typeof(T);
			if (type == typeof(string))
			{
				return (T)(object)string.Empty;
			}
			if (type.IsArray)
			{
				return (T)(object)Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type == typeof(AndroidJavaClass))
			{
				return (T)(object)new AndroidJavaClass(m_ClassName + "." + memberName);
			}
			if (type == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(m_ClassName + "." + memberName);
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	// A C# object that Java would call through a Java interface; here nothing ever calls it.
	public class AndroidJavaProxy
	{
		public readonly string javaInterfaceName;

		public AndroidJavaProxy(string javaInterface)
		{
			javaInterfaceName = javaInterface;
		}
	}
}
