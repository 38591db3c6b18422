// Stand-in of Unity's AnimationCurve: a curve's keys come from the inspector, which nothing here fills, so a curve is empty and evaluates to 0, as Unity's empty curve does.
namespace UnityEngine
{
	public class AnimationCurve
	{
		public float Evaluate(float time) { return 0f; }
	}
}
