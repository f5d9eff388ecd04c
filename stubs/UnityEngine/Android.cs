// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject) and for the
// Android activity behind it: each call is printed with its arguments. It is also the ad and
// billing side, and it never reports a purchase.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("[Android] " + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}

		/// <summary>Only the activity ("currentActivity") is asked for.</summary>
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
		{
			return new T();
		}
	}
}
