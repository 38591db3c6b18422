/// <summary>
/// Effect kinds: SPLASH_SHOOTED is 0 and DEFAULT follows implicitly as 1.
/// </summary>
public enum Effect
{
    SPLASH_SHOOTED = 0,

    DEFAULT,
}
