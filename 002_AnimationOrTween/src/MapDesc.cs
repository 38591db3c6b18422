/// <summary>
/// One battle map set in the Inspector; name is the scene name.
/// </summary>
[System.Serializable]
public class MapDesc
{
	public string name;
}
