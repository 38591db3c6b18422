using UnityEngine;

/// <summary>
/// Whom a chat message goes to; id 0 means everyone. A struct, so GameMaster.nextChatTarget takes
/// it by ref to change it.
/// </summary>
public struct ChatTarget
{
	public int id;
	public string name;
	public Font font;
}
