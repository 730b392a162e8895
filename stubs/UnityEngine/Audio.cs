// Stand-in for Unity: audio that only keeps what it plays (there is no sound).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip() { name = ""; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake;
		[System.NonSerialized] public AudioClip lastPlayed;
		public bool isPlaying { get { return lastPlayed != null; } }
		public void Play() { Played(clip); }
		public void PlayOneShot(AudioClip c) { Played(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { Played(c); }
		public void Stop() { lastPlayed = null; }
		void Played(AudioClip c)
		{
			if (c == null) return;
			lastPlayed = c;
			Engine.Print("sound " + c.name);
		}
	}
}
