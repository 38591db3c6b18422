/// <summary>
/// Nine anchor positions with Center first at zero, so unset fields default to Center.
/// </summary>
public enum GUIAlign
{
    Center,
    Left,
    Right,
    Top,
    Bottom,
    LeftTop,
    LeftBottom,
    RightTop,
    RightBottom
}
