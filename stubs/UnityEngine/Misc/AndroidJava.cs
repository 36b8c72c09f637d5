// Stands in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy, AndroidJavaRunnable, AndroidJavaException). There is no Java VM here: every
// constructor, call and field read gives an inert answer, so the game's device paths run and do
// nothing. Object-typed answers are new inert objects (never null), strings are empty, arrays are
// empty, everything else is its default value. Runnables passed to Java are never run.
using System;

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

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return InertValue<ReturnType>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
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
			return "AndroidJavaObject(" + m_ClassName + ", inert)";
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
