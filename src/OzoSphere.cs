/*
 * A sphere with three phases. While flying, it grows toward unit size, turns to face a point 0.95
 * above its mother, and slows as mysp decays. Crash freezes it and stretches it into a tall beam.
 * If lifeLimit passes first, it sets isEnder and shrinks to nothing. Methia drops its reference on
 * isEnder and calls Crash when X is released.
 */
using UnityEngine;

public class OzoSphere : Bullet {
	public bool isEnder = false;
	private bool isCrash = false;
	public Methia mother;
	public float mx, my;
	float size;
	float mysp = 1f;
	float beamLife = 0.75f;
	/// <summary>
	/// Does nothing once isEnder is set, so a shrinking sphere never becomes a beam.
	/// </summary>
	public void Crash(){
		if(isEnder){
			return;
		}
		GetComponent<BoxCollider>().enabled = true;
		isCrash = true;
		mx = my = 0f;
		mysp = 0f;
		v = Vector3.zero;
	}
	protected override void EachWork(){
		GetComponent<MeshRenderer>().sortingLayerName = "Over";
		GetComponentInChildren<MeshRenderer>().sortingLayerName = "Over";
		if(isEnder){
			size -= Time.deltaTime * 6;
			transform.localScale = Vector3.one * size;
			if(size <= 0f){
				GameObject.Destroy(gameObject);
			}
		}else{
			if(isCrash){
				// beamLife starts at 0.75 and falls at 2 per second, so the beam lasts about 0.375 s.
				beamLife -= Time.deltaTime * 2;
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(Mathf.Min(beamLife * 2, 0.5f) * 0.67f, 24, 1), Time.deltaTime * 20);
				if(beamLife <= 0){
					GameObject.Destroy(gameObject);
				}
			}else{
				transform.eulerAngles = Vector3.forward * Mathf.Atan2((mother.transform.position - transform.position).y + 0.95f, (mother.transform.position - transform.position).x) * Mathf.Rad2Deg;
				size = Mathf.Lerp(size, 1f, Time.deltaTime * 10);
				transform.localScale = Vector3.one * size;
				mysp = Mathf.Lerp(mysp, 0f, Time.deltaTime * 3f);
				v.x = mysp * mx;
				v.y = mysp * my;
				myTime += Time.deltaTime;
				if(myTime > lifeLimit){
					isEnder = true;
				}
			}
		}
	}
}
