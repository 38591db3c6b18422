/// <summary>
/// Skin template ids; 2000 is the default skin a player starts with.
/// </summary>
public enum TankSkinTmpl
{
	TST_Yellow = 2000,
}
