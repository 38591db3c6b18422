using System;

/// <summary>
/// The old game mode selection frame.
/// </summary>
public class ModeSelect : UIElement
{
    public Languager lan;

    public event Action<string> onBtnClicked;
}
