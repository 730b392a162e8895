/*
 * A Bullet that scales in over 1/6 s, moves along (mx, my) at the speed mysp, and destroys itself
 * once myTime passes lifeLimit.
 */
using UnityEngine;

public class Fire1 : Bullet {
	public float mx, my;
	float ml;
	float mysp = 0.25f;
	protected override void EachWork(){
		GetComponent<MeshRenderer>().sortingLayerName = "Over";
		GetComponentInChildren<MeshRenderer>().sortingLayerName = "Over";
		mysp += 30 * Time.deltaTime;
		ml += Time.deltaTime;
		// Clamp01(ml * 6) reaches 1 at ml = 1/6 s. When dir is true, the x scale is negated to
		// mirror the sprite.
		transform.localScale =new Vector3(3 * (dir ? 1 : -1), 2.25f, 3f) * Mathf.Clamp01(ml * 6);
		mysp = Mathf.Lerp(mysp, 0f, Time.deltaTime * 1.5f);
		v.x = mysp * mx;
		v.y = mysp * my;
		myTime += Time.deltaTime;
		if(myTime > lifeLimit){
			GameObject.Destroy(gameObject);
		}
	}
}
