/*
 * Two choices; DoNothing is zero, so an unset field defaults to it.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
