/// <summary>
/// TYPE_SWITCH_MONEY is -1; the rest count up from TYPE_WARSHIP at 0 to TYPE_CJ at 5.
/// </summary>
public enum SHOPTYPE
{
	TYPE_SWITCH_MONEY = -1,
	TYPE_WARSHIP = 0,
	TYPE_AURA,
	TYPE_DRIVER,
	TYPE_VIP,
	TYPE_AURA_PER,
	TYPE_CJ,
}
