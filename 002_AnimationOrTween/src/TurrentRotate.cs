/// <summary>
/// Turret rotation switches: the login reply turns X on, ChangeViewPort.ResetViewport turns Y off.
/// </summary>
public static class TurrentRotate
{
	public static bool bUseRotateX = false;
	public static bool bUseRotateY = false;
}
