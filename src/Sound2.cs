using UnityEngine;

// Scene: nothing to set; one is made on the first PlaySE of a scene that has none. Clips are Resources "SE/NAME".
public class Sound2 : MonoBehaviour
{
	static Sound2 self;
	AudioSource source;
	void Awake()
	{
		self = this;
	}
	/// <summary>
	/// over true lays the sound over whatever plays (battle hits); false cuts the last one off
	/// (menu clicks).
	/// </summary>
	public static void PlaySE(string name, bool over = false)
	{
		if(self == null)
		{
			self = new GameObject("Sound2").AddComponent<Sound2>();
		}
		if(self.source == null)
		{
			self.source = self.gameObject.AddComponent<AudioSource>();
		}
		var clip = Resources.Load<AudioClip>("SE/" + name);
		if(over)
		{
			self.source.PlayOneShot(clip);
		}
		else
		{
			self.source.clip = clip;
			self.source.Play();
		}
	}
}
