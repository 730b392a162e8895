/*
 * Base for characters and projectiles that move themselves rather than through physics. When
 * playable, a per-frame loop calls EachWork to update velocity, then moves the object in x and y.
 * Hit stop pauses both that loop and the rigidbody reset. Attacker drives CheckLog, HitStop,
 * DamageWork and FeedBack, and ground contact arrives through EarthWork.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Lives : Actor
{
	protected bool dir; //左:true 右:false
	[SerializeField]
	protected bool ground;
	
	protected Vector2 v;
	float stopTime;
	float stopTimeR;
	
	[SerializeField]
	bool playable;
	
	public bool Dir
	{
		get
		{
			return dir;
		}
		set
		{
			dir = value;
		}
	}
	
	void Awake()
	{
		if (playable)
		{
			StartCoroutine(ActionWork());
		}
	}
	
	public void HitStop(float time)
	{
		// stopTimeR keeps the duration for the damage shake; stopTime is the end moment that
		// pauses movement.
		stopTimeR = time;
		stopTime = Time.time + time;
	}

    private class HitEntry
    {
        public Attacker kore;
        public float t;
    }
    LinkedList<HitEntry> hitLog = new LinkedList<HitEntry>();
    /// <summary>
    /// Expired entries are dropped from the front; one left behind a later expiry is skipped.
    /// </summary>
    public bool CheckLog(Attacker kore, float interval)
    {
        while (hitLog.Count > 0 && hitLog.First.Value.t < Time.time)
        {
            hitLog.RemoveFirst();
        }
        foreach (HitEntry at in hitLog)
        {
            // Expired entries stuck behind a live one fail this time test, so they never block a
            // new hit.
            if (kore == at.kore && at.t >= Time.time)
            {
                return false;
            }
        }
        HitEntry entry = new HitEntry();
        entry.t = Time.time + interval;
        entry.kore = kore;
        hitLog.AddLast(entry);
        return true;
    }
	
	Coroutine cDmg;
	
	public void DamageWork(Vector2 blow)
	{
		// Only one damage shake runs at a time, and a new hit restarts it with the new knockback.
		if (cDmg != null)
		{
			StopCoroutine(cDmg);
		}
		cDmg = StartCoroutine(DamageCor(blow));
	}
	
	IEnumerator DamageCor(Vector2 blow)
	{
		v = blow;
		var renderer = GetComponentInChildren<Renderer>();
		if (renderer == null)
		{
			yield break;
		}
		renderer.material.SetInt("_Damage", 1);
		var ratio = 0f;
		while (ratio < 1f)
		{
			renderer.transform.localPosition = Random.insideUnitCircle * 0.05f;
			yield return null;
			// The shake lasts about one hit stop: with stopTimeR 0.1, it ends after roughly 0.1
			// seconds of frames.
			ratio += Time.deltaTime / stopTimeR;
		}
		renderer.transform.localPosition = Vector3.zero;
		renderer.material.SetInt("_Damage", 0);
		// Clearing ground lets the knockback lift the body without the floor clamp.
		ground = false;
	}

	
	void FixedUpdate()
	{
		if (stopTime > Time.time)
		{
			return;
		}
		// Physics velocity is zeroed so that only ActionWork moves the body; during hit stop it is
		// left alone.
		GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
	
	
	IEnumerator ActionWork()
	{
		while (true)
		{
			yield return null;
			if (stopTime > Time.time)
			{
				continue;
			}
			EachWork();
			var z = transform.position.z;
			var p = (Vector2)transform.position;
			// Example: v (1, -2) with a 0.02 second frame moves the body by (0.02, -0.04).
			p += v * Time.deltaTime;
			if (ground)
			{
				if (v.y < 0f && p.y < 0f)
				{
					p.y = 0f;
				}
			}
			transform.position = new Vector3(p.x, p.y, z);
		}
	}
	
	public virtual void FeedBack(float time)
	{
		HitStop (time);
	}
	
	public virtual void EarthWork()
	{
		ground = true;
		v.y = Mathf.Max(0f, v.y);
		var p = (Vector2)transform.position;
		// Height is clamped to zero or above and depth is forced to 0.
		transform.position = new Vector3(p.x, Mathf.Max(0f, p.y), 0f);
	}
	
	protected virtual void EachWork()
	{
		if (ground)
		{
			// On the ground, x speed decays toward zero; at 0.02 seconds per frame it keeps about
			// 94% each frame.
			v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 3f);
		}
		v.y -= Time.deltaTime * 15f;
	}
}
