/// <summary>
/// Serializable record of one slot's item: name, used flag, template, icon, count.
/// </summary>
[System.Serializable]
public class SlotItem
{
    public string name = string.Empty;
    public bool  used= false;
    public int tmpl;
    public string iconName = string.Empty;
    public int num;
}
