/// <summary>
/// The old option menu frame; MenuUI declares one but never creates it.
/// </summary>
public class OptionMenu : UIElement
{
}
