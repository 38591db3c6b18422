/// <summary>
/// Battle overlay switch for the blood bars; ChangeViewPort turns it off during a changed view.
/// </summary>
public static class BloodUI
{
	public static bool bVisible = false;
}
