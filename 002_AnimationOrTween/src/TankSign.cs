/// <summary>
/// Battle overlay switch for the tank signs; ChangeViewPort turns it off during a changed view.
/// </summary>
public static class TankSign
{
	public static bool bVisible = false;
}
