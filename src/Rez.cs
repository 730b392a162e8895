using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A song file: tempo in beats a minute (four beats a bar), its phases and its tagged SEs. Clip
/// names are Resources paths.
/// </summary>
public class RezSong
{
	public double tempo;
	public RezPhase[] phases;
	public RezSE[] se;
}

// Scene: one object of the battle scene; nothing to set (it adds its own AudioSources).
/// <summary>
/// The beat clock of a battle. The bar is cut into sixteenths that count from Time; a pulse of n
/// is the frame that crosses a 1/n bar boundary, and queued SEs wait for theirs.
/// </summary>
public class Rez : MonoBehaviour
{
	static Rez self;
	RezSong song;
	Dictionary<string, AudioClip> ses = new Dictionary<string, AudioClip>();
	List<KeyValuePair<string, int>> tasks = new List<KeyValuePair<string, int>>();
	AudioSource bgm;
	AudioSource se;
	bool run;
	double clock;
	long tick, preTick;
	int phase, bar;

	void Awake()
	{
		self = this;
		bgm = gameObject.AddComponent<AudioSource>();
		se = gameObject.AddComponent<AudioSource>();
	}

	public static void LoadJson(string name)
	{
		self.song = JsonMapper.ToObject<RezSong>(Resources.Load<TextAsset>(name).text);
		self.ses.Clear();
		foreach(var item in self.song.se)
		{
			self.ses[item.tag] = Resources.Load<AudioClip>(item.file);
		}
	}

	/// <summary>
	/// Starts the song from its first bar; the first frame after this crosses every boundary.
	/// </summary>
	public static void Run()
	{
		self.run = true;
		self.clock = 0;
		self.tick = self.preTick = -1;
		self.phase = 0;
		self.bar = 0;
		self.tasks.Clear();
	}

	public static bool GetPulse(int n)
	{
		return self.run && System.Math.Floor(self.tick * n / 16.0) != System.Math.Floor(self.preTick * n / 16.0);
	}

	/// <summary>
	/// Plays tag's SE at the next 1/n boundary, one of a tag per boundary; more than max waiting
	/// of that tag are dropped.
	/// </summary>
	public static void SetTask(string tag, int n, int max)
	{
		int count = 0;
		foreach(var item in self.tasks)
		{
			if(item.Key == tag) count++;
		}
		if(count >= max) return;
		self.tasks.Add(new KeyValuePair<string, int>(tag, n));
	}

	public static void PlaySE(string tag)
	{
		self.se.PlayOneShot(self.ses[tag]);
	}

	void Update()
	{
		if(!run) return;
		preTick = tick;
		// tempo beats a minute, four sixteenths a beat.
		clock += Time.deltaTime * song.tempo / 15.0;
		tick = (long)System.Math.Floor(clock);
		if(GetPulse(1)) Bar();
		var played = new List<string>();
		for(var i = 0; i < tasks.Count; i++)
		{
			var item = tasks[i];
			if(played.Contains(item.Key) || !GetPulse(item.Value)) continue;
			played.Add(item.Key);
			PlaySE(item.Key);
			tasks.RemoveAt(i--);
		}
	}

	/// <summary>
	/// A phase plays firstStr for firstSeq bars, then secondStr for secondSeq bars, and loops;
	/// with autoPhase it moves on to the next phase instead, sounding changeStr.
	/// </summary>
	void Bar()
	{
		var p = song.phases[phase];
		if(bar >= p.firstSeq + p.secondSeq)
		{
			bar = 0;
			if(p.autoPhase && phase + 1 < song.phases.Length)
			{
				se.PlayOneShot(Resources.Load<AudioClip>(p.changeStr));
				p = song.phases[++phase];
			}
		}
		bgm.clip = Resources.Load<AudioClip>(bar < p.firstSeq ? p.firstStr : p.secondStr);
		bgm.Play();
		bar++;
	}
}
