using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MGBInterface;
using UnityEngine.SceneManagement;

public class Methia : Lives {
	enum MODE{
		NORMAL, DASH, A_DASH,
		FLYDASH, A_FLYDASH, SLIDING, A_SLIDING,
		NEEDLE, OZO, A_OZO
	}
	OzoSphere haveOzo;
	Vector3 ozoSp;
	[SerializeField]GameObject[] bulletPrefabs;
	bool ozoPending = false;
	[SerializeField]ShadowMaker shadow;
	[SerializeField]string folderName;
	[SerializeField]MODE mode;
	void ShotOzo(){
		GameObject go = GameObject.Instantiate(bulletPrefabs[0]);
		go.SetActive(true);
		if(Input.GetKey(KeyCode.DownArrow)){
			go.transform.position = transform.position + Vector3.right * 1.25f * (dir ? -1 : 1) + Vector3.up * 0.65f;
		}else{
			go.transform.position = transform.position + Vector3.right * 1.25f * (dir ? -1 : 1) + Vector3.up * 0.95f;
		}
		go.GetComponent<Lives>().Dir = dir;
		go.GetComponent<OzoSphere>().mother = this;
		go.GetComponent<OzoSphere>().mx = ozoSp.x * 16f;
		go.GetComponent<OzoSphere>().my = ozoSp.y * 16f;
		haveOzo = go.GetComponent<OzoSphere>();
	}
	MODE NewMode{set {
		mode = value;
		ticks = 0;
	}}
	[SerializeField]Transform eee;
	MGBOperator mOperator;
	bool loaded = false;
	IEnumerator LoadMethod(){
		string filePath = "file://" + Application.dataPath + "/../CharaData/" + folderName + "/data.json";
		#if UNITY_ANDROID && ! UNITY_EDITOR
		filePath = Application.persistentDataPath + "/CharaData/" + folderName + "/data.json";
		#endif
		string motionPath = "file://" + Application.dataPath + "/../MotionData/";
		#if UNITY_ANDROID && ! UNITY_EDITOR
		motionPath = Application.persistentDataPath + "/MotionData/";
		#endif
		mOperator = MGBOperator.Create(eee);
		yield return StartCoroutine(mOperator.LoadCharacter(filePath));
		yield return StartCoroutine(mOperator.LoadMotion(motionPath + "_01_dailySet.json"));
		yield return StartCoroutine(mOperator.LoadMotion(motionPath + "_02_actionSet.json"));
		yield return StartCoroutine(mOperator.LoadMotion(motionPath + "_00_standardSet.json"));
		loaded = true;
	}
	public void Run(string kore){
		folderName = kore;
		StartCoroutine(LoadMethod());
	}
	float ticks;
	float beforeLeft;
	float beforeRight;
	float beforeUp;
	float beforeDown;
	float chargeLeft;
	float chargeRight;
	float chargeUp;
	float chargeDown;

	float bTime;

	float fSwitch = 0;
	bool airDash = false;

	float jStartTime = -9999;

	int xds;
	int yds;
	bool kick = false;

	float slideTime = 0;

	bool sKick = false;

	float oTime;

	bool dashing = false;
	void DashMethod(){
		if(airDash){
			if(Input.GetKeyDown(KeyCode.LeftArrow) && beforeLeft > Time.time - 0.2f){
				if(fSwitch == 0){
					fSwitch = 0.05f;
				}
				xds = -1;
			}
			if(Input.GetKeyDown(KeyCode.RightArrow) && beforeRight > Time.time - 0.2f){
				if(fSwitch == 0){
					fSwitch = 0.05f;
				}
				xds = 1;
			}
			if(Input.GetKeyDown(KeyCode.DownArrow) && beforeDown > Time.time - 0.2f){
				if(fSwitch == 0){
					fSwitch = 0.05f;
				}
				yds = -1;
			}
			if(Input.GetKeyDown(KeyCode.UpArrow) && beforeUp > Time.time - 0.2f){
				if(fSwitch == 0){
					fSwitch = 0.05f;
				}
				yds = 1;
			}
			if(fSwitch > 0){
				v.x = v.y = 0f;
				fSwitch -= Time.deltaTime;
				if(fSwitch <= 0){
					airDash = false;
					kick = false;
					v.x = xds * 4;
					v.y = yds * 4;
					NewMode = MODE.FLYDASH;
					fSwitch = 0.5f / Mathf.Sqrt(xds * xds + yds * yds);
					if(xds == 0 && yds == 1){
						fSwitch /= Mathf.Sqrt(2);
						v.y *= Mathf.Sqrt(2);
					}
					if(yds == -1){
						v.y *= Mathf.Sqrt(2);
					}
				}
			}
		}
	}
	protected override void EachWork(){
		if(!loaded){
			return;
		}
		bool forStand = true;
		mOperator.Face = 0;
		if(ground){
			airDash = true;
			fSwitch = 0;
			xds = yds = 0;
		}
		if(haveOzo != null){
			if(haveOzo.isEnder){
				haveOzo = null;
			}else{
				if(!Input.GetKey(KeyCode.X)){
					haveOzo.Crash();
				}
			}
		}
		GetComponent<Collider>().enabled = true;
		bTime += Time.deltaTime;
		ticks += Time.deltaTime;
		if(!ground){
			switch(mode){
				case MODE.FLYDASH:
					dashing = true;
					if(yds >= 0){
						fSwitch -= Time.deltaTime;
						if(Input.GetKeyDown(KeyCode.Z)){
							if((dir ? -1 : 1) * v.x > 1){
								kick = true;
								v.y += Time.deltaTime * 5f * 3f * 5f;
							}
						}
					}else{
						v.y -= Time.deltaTime * 5f * 3f;
					}
					if(fSwitch <= 0 || kick){
						if(!kick){
							v.x *= 0.5f;
							v.y *= 0.5f;
						}
						NewMode = MODE.NORMAL;
					}
					if(kick){
						if(yds < 0){
							mOperator.Motion = "FallAttack";
						}else{
							mOperator.Motion = "JumpAttack";
						}
					}else{
						mOperator.Motion = "fly";
					}
					if(!kick && Input.GetKeyDown(KeyCode.X)){
						NewMode = MODE.OZO;
						ozoSp = Vector3.zero;
						ozoPending = true;
						mOperator.Motion = "ozo";
						oTime = 0f;
					}
					if(yds < 0 || (dir ? -1 : 1) * v.x < 1){
						if(Input.GetKeyDown(KeyCode.Z)){
							mOperator.Motion = "flyShot";
							NewMode = MODE.NEEDLE;
						}
					}
				break;
				case MODE.A_FLYDASH:
					v.y -= Time.deltaTime * 5f * 3f;
					if(kick){
						Vector3 p = transform.position;
						if(p.y > 1.5f || v.y > -3f){
							mOperator.Motion = "JumpAttack";
						}else{
							mOperator.Motion = "fly";
						}
					}else{
						mOperator.Motion = "fly";
					}
				break;
				case MODE.NEEDLE:
					forStand = false;
					v.y -= Time.deltaTime * 5f * 1f;
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 2f);
					v.y = Mathf.Lerp(v.y, 0f, Time.deltaTime * 2f);
					mOperator.Motion = "flyShot";
					if(ticks > 0.25f){
						NewMode = MODE.NORMAL;
					}
					if(Input.GetKeyDown(KeyCode.X)){
						NewMode = MODE.OZO;
						ozoSp = Vector3.zero;
						ozoPending = true;
						mOperator.Motion = "ozo";
						oTime = 0f;
					}
					if(Input.GetKeyDown(KeyCode.Z)){
						mOperator.Motion = "flyShot";
						NewMode = MODE.NEEDLE;
					}
					DashMethod();
				break;
				
				case MODE.OZO:
					if(Input.GetKey(KeyCode.LeftArrow)){ozoSp.x -= Time.deltaTime;}
					if(Input.GetKey(KeyCode.RightArrow)){ozoSp.x += Time.deltaTime;}
					if(Input.GetKey(KeyCode.DownArrow)){ozoSp.y -= Time.deltaTime;}
					if(Input.GetKey(KeyCode.UpArrow)){ozoSp.y += Time.deltaTime;}
					dashing = false;
					forStand = false;
					mOperator.Motion = "ozo";

					if(!Input.GetKey(KeyCode.X)){
						mOperator.Face = 0;
						NewMode = MODE.NORMAL;
					}else{
						oTime += Time.deltaTime;
						v.y -= Time.deltaTime * 5f * 1f;
						v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 2f);
						v.y = Mathf.Lerp(v.y, 0f, Time.deltaTime * 2f);
						if(oTime < 0.4f){
							mOperator.Face = 2;
						}else{
							mOperator.Face = 0;
						}
						if(oTime > 0.5f && ozoPending){
							ozoPending = false;
							ShotOzo();
						}
						if(oTime > 0.6f){
							NewMode = MODE.NORMAL;
						}

						DashMethod();
					}
				break;
				case MODE.SLIDING:
					v.y -= Time.deltaTime * 5f * 3f;
				break;
				default:
					if(sKick){
						v.y -= Time.deltaTime * 5f * 4f;
						v.y = Mathf.Lerp(v.y, 0, Time.deltaTime * 3);
					}else{
						v.y -= Time.deltaTime * 5f * 3f;
					}
					DashMethod();
					if(dashing && !kick && Input.GetKeyDown(KeyCode.Z) && Mathf.Abs(v.x) > 2f){
						v.y += Time.deltaTime * 5f * 3f * 2.5f;
						sKick = false;
						if(Time.time < jStartTime + 0.1f){
							sKick = true;
							v.y = 7f;
							v.x *= 1.5f;
							NewMode = MODE.NORMAL;
						}
						kick = true;
					}else if(!kick && Input.GetKeyDown(KeyCode.X)){
						NewMode = MODE.OZO;
						ozoSp = Vector3.zero;
						ozoPending = true;
						mOperator.Motion = "ozo";
						oTime = 0f;
						kick = false;
					}else if(!kick && Input.GetKeyDown(KeyCode.Z)){
						mOperator.Motion = "flyShot";
						NewMode = MODE.NEEDLE;
						kick = false;
					}

					if(kick){
						Vector3 p = transform.position;
						if(p.y > 1.5f || v.y > -3f){
							mOperator.Motion = "JumpAttack";
						}else{
							if(v.y > 0.5f){
								mOperator.Motion = "JumpUp";
							}else{
								mOperator.Motion = "JumpDown";
							}
						}
					}else{
						if(v.y > 0.5f){
							mOperator.Motion = "JumpUp";
						}else{
							mOperator.Motion = "JumpDown";
						}
					}
				break;
			}
		}else{
			switch(mode){
				case MODE.FLYDASH:
				case MODE.A_FLYDASH:
					NewMode = MODE.A_DASH;
					goto case MODE.NORMAL;
				
				case MODE.A_SLIDING:
					if(slideTime > 0.15f && Input.GetKey(KeyCode.DownArrow)){
						mOperator.Motion = "shagami";
						NewMode = MODE.NORMAL;
						forStand = false;
					}else{
						mOperator.Motion = "riseup";
					}
					v.y -= Time.deltaTime * 5f;
					forStand = false;
					v.x = Mathf.Lerp(v.x, 0, Time.deltaTime * 10);
					slideTime += Time.deltaTime;
					if(Input.GetKeyDown(KeyCode.UpArrow)){
						forStand = false;
						v.y = 4f;
						NewMode = MODE.NORMAL;
						ground = false;
						kick = false;
						sKick = false;
						fSwitch = 0;
						jStartTime = Time.time;
						xds = yds = 0;
						mOperator.Motion = "JumpUp";
					}
					if(slideTime >= 0.3f){
						goto case MODE.NORMAL;
					}
				break;

				case MODE.NEEDLE:
					forStand = false;
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 10f);
					mOperator.Motion = "Shot";
					if(ticks > 0.25f){
						NewMode = MODE.NORMAL;
					}
					if(Input.GetKeyDown(KeyCode.X)){
						NewMode = MODE.OZO;
						ozoSp = Vector3.zero;
						ozoPending = true;
						mOperator.Motion = "ozo";
						oTime = 0f;
					}
					if(Input.GetKeyDown(KeyCode.Z)){
						mOperator.Motion = "Shot";
						NewMode = MODE.NEEDLE;
					}
				break;
				
				case MODE.OZO:
					if(Input.GetKey(KeyCode.LeftArrow)){ozoSp.x -= Time.deltaTime;}
					if(Input.GetKey(KeyCode.RightArrow)){ozoSp.x += Time.deltaTime;}
					if(Input.GetKey(KeyCode.DownArrow)){ozoSp.y -= Time.deltaTime;}
					if(Input.GetKey(KeyCode.UpArrow)){ozoSp.y += Time.deltaTime;}
					forStand = false;
					mOperator.Motion = "ozo";

					if(!Input.GetKey(KeyCode.X)){
						mOperator.Face = 0;
						NewMode = MODE.NORMAL;
					}else{
						oTime += Time.deltaTime;
						v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 2.5f);
						
						if(oTime < 0.4f){
							mOperator.Face = 2;
						}else{
							mOperator.Face = 0;
						}
						if(oTime > 0.5f && ozoPending){
							ozoPending = false;
							ShotOzo();
						}
						if(oTime > 0.6f){
							NewMode = MODE.A_OZO;
						}
					}
				break;
				case MODE.A_OZO:
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 10f);
					if(!Input.GetKey(KeyCode.LeftArrow)){
						if(!Input.GetKey(KeyCode.RightArrow)){
							if(!Input.GetKey(KeyCode.DownArrow)){
								if(!Input.GetKey(KeyCode.UpArrow)){
									NewMode = MODE.NORMAL;
								}
							}
						}
					}
				break;
				
				case MODE.NORMAL:
				case MODE.A_DASH:
					dashing = false;
					v.y -= Time.deltaTime * 5f;
					if(mode == MODE.A_DASH || mode == MODE.A_SLIDING){
						v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 10f);
					}else{
						v.x = 0f;
					}
					if(Input.GetKeyDown(KeyCode.UpArrow)){
						forStand = false;
						if(beforeDown > Time.time - 0.2f){
							v.y = 8f;
						}else{
							v.y = 6f;
						}
						ground = false;
						kick = false;
						sKick = false;
						fSwitch = 0;
						jStartTime = Time.time;
						xds = yds = 0;
						mOperator.Motion = "JumpUp";
					}
					if(Input.GetKey(KeyCode.DownArrow)){
						mOperator.Motion = "shagami";
						forStand = false;
					}else{
						if(Input.GetKey(KeyCode.LeftArrow)){
							if(chargeLeft > 0.05f){
								dir = true;
								if(forStand){
									mOperator.Motion = "walk";
									forStand = false;
								}
							}
							NewMode = MODE.NORMAL;
							v.x = -1.25f;
						}else if(Input.GetKey(KeyCode.RightArrow)){
							if(chargeRight > 0.05f){
								dir = false;
								if(forStand){
									mOperator.Motion = "walk";
									forStand = false;
								}
							}
							NewMode = MODE.NORMAL;
							v.x = 1.25f;
						}
						if(Input.GetKeyDown(KeyCode.LeftArrow)){
							if(beforeLeft > Time.time - 0.3f){
								mOperator.Motion = "run";
								dir = true;
								NewMode = MODE.DASH;
							}
						}else if(Input.GetKeyDown(KeyCode.RightArrow)){
							if(beforeRight > Time.time - 0.3f){
								mOperator.Motion = "run";
								dir = false;
								NewMode = MODE.DASH;
							}
						}
					}
					if(Input.GetKeyDown(KeyCode.X)){
						NewMode = MODE.OZO;
						ozoSp = Vector3.zero;
						ozoPending = true;
						mOperator.Motion = "ozo";
						oTime = 0f;
					}
					if(Input.GetKeyDown(KeyCode.Z)){
						mOperator.Motion = "Shot";
						NewMode = MODE.NEEDLE;
					}
				break;
				case MODE.SLIDING:
					mOperator.Motion = "Sliding";
					forStand = false;
					v.y -= Time.deltaTime * 5f;
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 3f);
					if(Mathf.Abs(v.x) < 3){
						NewMode = MODE.A_SLIDING;
						slideTime = 0;
					}
				break;
				case MODE.DASH:
					dashing = true;
					mOperator.Motion = "run";
					forStand = false;
					v.x = Mathf.Lerp(v.x, 0f, Time.deltaTime * 3f);
					v.y -= Time.deltaTime * 4f;
					if(dir){
						v.x = -3f;
						if(!Input.GetKey(KeyCode.LeftArrow)){
							NewMode = MODE.A_DASH;
						}
					}else{
						v.x = 3f;
						if(!Input.GetKey(KeyCode.RightArrow)){
							NewMode = MODE.A_DASH;
						}
					}

					if(Input.GetKeyDown(KeyCode.Z)){
						mOperator.Motion = "Sliding";
						v.y = 1f;
						v.x *= 3f;
						NewMode = MODE.SLIDING;
					}else if(Input.GetKeyDown(KeyCode.UpArrow)){
						forStand = false;
						v.y = 6f;
						ground = false;
						xds = yds = 0;
						sKick = false;
						fSwitch = 0;
						kick = false;
						jStartTime = Time.time;
						mOperator.Motion = "JumpUp";
					}
					if(Input.GetKeyDown(KeyCode.X)){
						NewMode = MODE.OZO;
						ozoSp = Vector3.zero;
						ozoPending = true;
						mOperator.Motion = "ozo";
						oTime = 0f;
					}
				break;
			}
			if(forStand){
				mOperator.Motion = "stand";
			}
		}
		mOperator.Dir = dir;
		if(Input.GetKey(KeyCode.LeftArrow)){
			chargeLeft += Time.deltaTime;
		}else{
			chargeLeft = 0f;
		}
		if(Input.GetKey(KeyCode.RightArrow)){
			chargeRight += Time.deltaTime;
		}else{
			chargeRight = 0f;
		}
		if(Input.GetKey(KeyCode.DownArrow)){
			chargeDown += Time.deltaTime;
		}else{
			chargeDown = 0f;
		}
		if(Input.GetKey(KeyCode.UpArrow)){
			chargeUp += Time.deltaTime;
		}else{
			chargeUp = 0f;
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			beforeLeft = Time.time;
		}
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			beforeRight = Time.time;
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)){
			beforeDown = Time.time;
		}
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			beforeUp = Time.time;
		}
		LastMethod();
	}
	void LastMethod(){
		float rot = mOperator.Rot;
		GetComponent<CapsuleCollider>().center = new Vector3(0, 0.75f, 0) - mOperator.Offset * 0;
		shadow.offset = -Vector3.Scale(mOperator.Offset, Vector3.right);
		shadow.transform.localScale = new Vector3(1 + 1.5f * Mathf.Abs(Mathf.Sin(rot * Mathf.Deg2Rad)), 1f, 1f) * 0.75f;
		shadow.depth = Mathf.Clamp01(1f - transform.position.y / 4f);
		transform.eulerAngles = Vector3.forward * rot;
		eee.eulerAngles = Vector3.zero;
	}
}
