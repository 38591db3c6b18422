using System;

/// <summary>
/// The old shop frame: which list it shows (mode, shoptype), the tank it shops for, the selected
/// row and a message; equipping raises onItemEquiped with the item put on and the one taken off.
/// </summary>
public class Shop : UIElement
{
    public GameServer gs;
    public int mode;
    public int shoptype;
    public int iTmpId;
    public int selected;
    public string msg = string.Empty;

    public event Action<string> onBtnClicked;
    public event Action<int, int> onItemEquiped;
}
