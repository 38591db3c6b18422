/// <summary>
/// Telescope view switch; ChangeViewPort.ResetViewport turns it off.
/// </summary>
public static class TelescopeViewport
{
	public static bool bUseTelescope = false;
}
