// Stand-in of Unity's Android bridge on a device with no Java side: calls do nothing and answer their type's default (an empty handle for Java objects); Handheld does nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// A Java object asked for is an empty handle, so calls on it answer defaults instead of failing on null.
		static T Answer<T>()
		{
			return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject() : default(T);
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
		public void CallStatic(string methodName, params object[] args) { }
		public T Get<T>(string fieldName) { return Answer<T>(); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public enum FullScreenMovieControlMode { Hidden = 3 }

	public static class Handheld
	{
		public static void Vibrate() { }
		// No movie player: nothing is shown.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}
}
