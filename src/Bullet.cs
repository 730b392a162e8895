/*
 * A Lives that flies at a set velocity with no gravity. It is destroyed on ground contact, after
 * lifeLimit seconds, or, when once is set, after it lands a hit.
 */
using UnityEngine;

public class Bullet : Lives
{
	public float lifeLimit;
	public float myTime;
	
	
	[SerializeField]
	bool once = true;
	
	public Vector2 V
	{
		get
		{
			return v;
		}
		set
		{
			v = value;
		}
	}
	
	public override void FeedBack(float time)
	{
		if (once)
		{
			Destroy(gameObject);
		}
	}
	
	
	public override void EarthWork()
	{
		Destroy (gameObject);
	}
	
	protected override void EachWork()
	{
		// myTime only grows while the movement loop runs, so hit stop also extends the lifetime.
		myTime += Time.deltaTime;
		if (myTime > lifeLimit)
		{
			Destroy(gameObject);
		}
	}
}
