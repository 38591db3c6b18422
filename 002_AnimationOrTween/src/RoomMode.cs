/// <summary>
/// Room modes use explicit values 0, 1, 2 and 5; 3 and 4 have no name.
/// </summary>
public enum RoomMode
{
    NONE = 0,
    TDWJS = 1,
    HZ = 2,
    NEWTD = 5,
}
