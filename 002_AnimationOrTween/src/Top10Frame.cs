using System;

/// <summary>
/// The old top-ten frame, reading its list from the game server.
/// </summary>
public class Top10Frame : UIElement
{
    public GameServer gs;

    public event Action<string> onBtnClicked;
}
