/// <summary>
/// Notice kinds numbered from zero, so an unset field reads as NONE.
/// </summary>
public enum NOTICE
{
	NONE,
	U_INDEX_ACTIVITY,
	U_INDEX_NEWS
}
