/// <summary>
/// Player relation numbered from zero, with Enemy as the default value.
/// </summary>
public enum PlayerTeam
{
    Enemy,
    Friend,
    Self,
}
