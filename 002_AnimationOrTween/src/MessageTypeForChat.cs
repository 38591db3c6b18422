/// <summary>
/// Chat message categories numbered from zero; Normal is the default value.
/// </summary>
public enum MessageTypeForChat
{
    Normal,
    System,
    Chat,
}
