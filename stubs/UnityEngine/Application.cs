// Stand-in of Unity's Application: data paths from the host, Android platform, scene loads through Host.SceneBuilder.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Set by the host: the folder holding the game's assets/ and Resources/.</summary>
		public static string dataPath = "";
		/// <summary>Where PlayerPrefs and caches are kept; beside the data unless the host says.</summary>
		public static string persistentDataPath { get { return persistentPath ?? Path.Combine(dataPath, "Persistent"); } set { persistentPath = value; } }
		static string persistentPath;
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }
		/// <summary>
		/// platform and internetReachability are fixed values in this stub; Unity reports the real
		/// device and network.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool runInBackground;

		public static void LoadLevel(string name) { Host.RequestLoad(name, false); }
		public static void LoadLevel(int index) { Host.RequestLoad(Host.SceneNames[index], false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(name, true); }
		public static void Quit() { Host.QuitRequested = true; }
		/// <summary>
		/// OpenURL only logs the address, whereas Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum RuntimePlatform { Android = 11 }
	public enum NetworkReachability { ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Chinese = 6, English = 10 }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "stand-in"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static bool supportsImageEffects { get { return false; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void Log(object message, Object context) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>
		/// DrawLine and DrawRay do nothing here; Unity draws them in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
