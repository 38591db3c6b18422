using System;

/// <summary>
/// The old profile frame: the user name and the register or find-password form that MenuUI
/// checks, and an error message.
/// </summary>
public class ProfileFrame : UIElement
{
    public int mode;
    public string msg = string.Empty;
    public string userName = string.Empty;
    public string regName = string.Empty;
    public string regPass = string.Empty;
    public string regPass2 = string.Empty;
    public string regMail = string.Empty;

    public event Action<string> onBtnClicked;
}
