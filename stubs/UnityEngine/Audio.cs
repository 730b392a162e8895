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
		[System.NonSerialized] public AudioClip lastPlayed;
		public void Play() { Played(clip); }
		public void PlayOneShot(AudioClip c) { Played(c); }
		void Played(AudioClip c)
		{
			if (c == null) return;
			lastPlayed = c;
			Engine.Print("sound " + c.name);
		}
	}
}
