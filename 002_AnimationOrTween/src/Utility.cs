/// <summary>
/// Small shared helpers.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Seconds as "hh:mm:ss"; hours do not wrap at a day, so 90061 shows as "25:01:01". Fractions
	/// are dropped and a negative time shows as "00:00:00".
	/// </summary>
	public static string timeToString(float seconds)
	{
		int total = seconds > 0 ? (int)seconds : 0;
		return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
	}
}
