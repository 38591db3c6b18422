using System;

/// <summary>
/// The old main menu frame: version text, language and a message.
/// </summary>
public class MainMenu : UIElement
{
    public string ver = string.Empty;
    public Languager lan;
    public string msg = string.Empty;

    public event Action<string> onBtnClicked;
}
