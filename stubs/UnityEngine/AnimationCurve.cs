// Stand-in of Unity's AnimationCurve: keys evaluated by Hermite interpolation with their tangents, wrapped as the curve's wrap modes say.
namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			Keyframe first = keys[0], last = keys[keys.Length - 1];
			float span = last.time - first.time;
			if (span > 0f && (time < first.time || time > last.time))
			{
				WrapMode mode = time < first.time ? preWrapMode : postWrapMode;
				float t = time - first.time;
				float r = t - (float)System.Math.Floor(t / span) * span;
				if (mode == WrapMode.Loop) time = first.time + r;
				else if (mode == WrapMode.PingPong) time = first.time + ((int)System.Math.Floor(t / span) % 2 == 0 ? r : span - r);
			}
			if (time <= first.time) return first.value;
			if (time >= last.time) return last.value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe k0 = keys[i - 1], k1 = keys[i];
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
		}
	}
}
