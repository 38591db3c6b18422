using System;

/// <summary>
/// The old room list frame.
/// </summary>
public class RoomList : UIElement
{
    public event Action<string> onBtnClicked;
}
