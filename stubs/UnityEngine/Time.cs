// Stand-in of Unity's Time: the clock the host advances frame by frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup;
		public static float timeScale = 1f;
		public static int frameCount;
	}
}
