// Stand-in of Unity's audio: sources keep clip, volume and play state against Time.time; no sound device.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds; set by whoever makes the clip (no audio file is decoded here).
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		AudioClip currentClip;
		bool playing;
		float startedAt;   // Time.time at which the clip's position 0 was (or would have been) played
		float position;    // position while not playing

		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		// As Unity, changing the clip stops the sound.
		public AudioClip clip
		{
			get { return currentClip; }
			set { if (currentClip != value) { Stop(); currentClip = value; } }
		}

		// A clip without loop ends once its length has passed since Play.
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && currentClip != null && Time.time - startedAt >= currentClip.length) { playing = false; position = 0f; }
				return playing;
			}
		}

		public float time
		{
			get
			{
				if (!isPlaying) return position;
				float t = Time.time - startedAt;
				return loop && currentClip != null && currentClip.length > 0f ? t % currentClip.length : t;
			}
			set { position = value; startedAt = Time.time - value; }
		}

		// Starts from the set time; a source already playing restarts from the beginning. As Unity, a disabled source plays nothing.
		public void Play()
		{
			if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (isPlaying) position = 0f;
			playing = true; startedAt = Time.time - position;
		}
		public void Stop() { playing = false; position = 0f; }
	}
}
