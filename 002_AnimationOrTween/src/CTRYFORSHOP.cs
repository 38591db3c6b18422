/// <summary>
/// Shop country choices numbered from zero; ALL follows the six countries with value 6.
/// </summary>
public enum CTRYFORSHOP
{
    Germany,
    American,
    TheSovietUnion,
    China,
    England,
    JanPan,

    ALL
}
