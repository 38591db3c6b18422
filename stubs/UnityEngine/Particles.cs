// Stand-in of Unity's particle components: they keep their play and emit state; no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public void Emit() { }
	}

	public class ParticleRenderer : Renderer
	{
	}
}
