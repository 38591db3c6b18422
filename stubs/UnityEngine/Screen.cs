// Stand-in of Unity's Screen: 960x640 unless the host says otherwise.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960, height = 640;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
}
