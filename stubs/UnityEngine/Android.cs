// Stands in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable, AndroidJavaProxy). This is not Android: objects can be made and called, and every call answers nothing (default values; an empty string for string results).
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

		internal static T NoAnswer<T>()
		{
			if (typeof(T) == typeof(string)) return (T)(object)"";
			return default(T);
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return NoAnswer<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return NoAnswer<T>(); }
		public T Get<T>(string fieldName) { return NoAnswer<T>(); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return NoAnswer<T>(); }
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterfaceName;

		public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
	}
}
