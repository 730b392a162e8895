/*
 * Deals hits during a timed window: Run turns this object's collider on for a given time. While it
 * is on, each Battler with a different tag that stays in the trigger is hit at most once per
 * interval. A hit plays a sound, freezes the target, knocks it back and sends feedback to the
 * owner.
 */
using UnityEngine;
using System.Collections;

public class Attacker : MonoBehaviour
{
	[SerializeField]
	protected int atk;
	[SerializeField]
	protected Lives myLive;
	[SerializeField]
	public float interval = 1f;
	[SerializeField]
	public Vector2 blow = Vector2.zero;
	[SerializeField]
	protected float stop = 0.1f;
	
	void Awake()
	{
		if (myLive == null)
		{
			myLive = GetComponent<Lives>();
		}
	}
	
	
	public void Run(float _time)
	{
		StartCoroutine(RunCor(_time));
	}
	
	IEnumerator RunCor(float time)
	{
		// The collider is what raises OnTriggerStay, so hits can land only between these two
		// lines.
		GetComponent<Collider>().enabled = true;
		yield return new WaitForSeconds(time);
		GetComponent<Collider>().enabled = false;
	}
	
	void OnTriggerStay(Collider kore)
	{
		var target = kore.GetComponent<Battler>();
		if (target == null)
		{
			return;
		}
		if (target.tag == gameObject.tag)
		{
			return;
		}
        
        // CheckLog is the per-attacker rate limit: a second contact within interval seconds is
        // ignored.
        if (!target.myLive.CheckLog(this, interval))
        {
            return;
        }
		Sound2.PlaySE("fire5", true);
		target.myLive.HitStop(stop);
		if(myLive != null)
		{
			// Knockback x is mirrored when the owner faces left: blow (2, 1) with Dir true becomes
			// (-2, 1).
			target.myLive.DamageWork(Vector2.Scale(blow, new Vector2(myLive.Dir?-1:1, 1f)));
			myLive.FeedBack(stop);
		}
		else
		{
			target.myLive.DamageWork(Vector2.Scale(blow, new Vector2(1f, 1f)));
		}
	}
}
