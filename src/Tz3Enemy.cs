/*
 * Runs an enemy on a board nine cells wide. A cell number maps to x = num % 9 and y = num / 9, and
 * w, h, damagePoint and weakPoint describe the enemy's footprint from that corner. Damage applies
 * flag effects, armor and sound, then passes the shown number to Tz3MainSystem. TurnCheck moves
 * the pre- counters queued by hits into the active ones, counts down stun and runs the subclass
 * reaction and turn coroutines. Charge builds from frame time, slowed by the slow counters, and
 * DispChargeCor mirrors it onto the material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tz3Enemy : MonoBehaviour
{
	/// <summary>
	/// This flag is shared by every enemy. When true, a shield break stuns for 2 turns instead of
	/// 1, and Turn-style enemies skip the move in MoveWork.
	/// </summary>
	public static bool enemyTime;

	[SerializeField]
	protected Renderer myRenderer;
	Tz3EnemyLifebar myBar;
	[SerializeField]
	protected MoveStyle moveStyle = MoveStyle.Action;
	[SerializeField]
	public int moveMax = 4;
	[HideInInspector]
	public bool birth = true;

	public int haveItem;

	[SerializeField]
	public int firstArmor;
	[SerializeField]
	int growArmor;
	/// <summary>
	/// Armor is kept at twice the armor count, and the shield's _Ratio is armor divided by
	/// firstArmor * 2.
	/// </summary>
	int armor;

	/// <summary>
	/// This counts the TurnCheck calls left before SetShield2 regrows the armor.
	/// </summary>
	int stun;

	[SerializeField]
	int maxHP;
	[SerializeField]
	int attack;

	int HP;
	[SerializeField]
	protected float chargeMax;
	protected float charge;
	[SerializeField]
	public int w, h;
	/// <summary>
	/// Each offset k names cell (k % w, k / w) counted from x, y. A weakPoint cell reports a
	/// critical hit.
	/// </summary>
	[SerializeField]
	int[] damagePoint;
	[SerializeField]
	int[] weakPoint;
	[SerializeField]
	public bool outer;

	
	Vector3 toPos;
	[HideInInspector]
	public int parentOffset;
	[HideInInspector]
	public List<Tz3Enemy> children = new List<Tz3Enemy>();
	[HideInInspector]
	public int x, y;
	[HideInInspector]
	public bool greed;
	[HideInInspector]
	public int defeatPoint;

	/// <summary>
	/// A hit raises preSlowTime, and TurnCheck moves it into slowTime and clears it. Charge reads
	/// the sum of both, so a slow effect lasts through two TurnCheck calls. preWhater and whater
	/// work the same way for Attack and Damage.
	/// </summary>
	int slowTime, preSlowTime;

	int preWhater, whater;
	

	int seed;

    public virtual bool IsEnemy => true;


    Renderer shield;

	public bool isDead {
		get { return HP <= 0; }
	}

	public bool isFill {
		get { return chargeMax != 0 && charge >= chargeMax; }
	}

	public bool TurnMove {
		get { return moveStyle == MoveStyle.Turn; }
	}

	public int Attack {
		// Each count multiplies attack by sqrt(0.7). With preWhater + whater = 2, attack 100
		// becomes 70 before Tz3Utility.Shake scales it and the int cast truncates.
		get { return (int)(attack * Mathf.Pow(0.7f, 0.5f * (preWhater + whater)) * Tz3Utility.Shake); }
	}

	public float ratio {
		get { return (float)HP / maxHP; }
	}

	/// <summary>
	/// Toggles _Inv between 1 and 2 four times at 0.05 s, then waits 0.15 s, for 0.35 s in all.
	/// Reset puts _Inv back to 0.
	/// </summary>
	public IEnumerator BlinkWork ()
	{
		myRenderer.material.SetInt("_Inv", 1);
		yield return new WaitForSeconds(0.05f);
		myRenderer.material.SetInt("_Inv", 2);
		yield return new WaitForSeconds(0.05f);
		myRenderer.material.SetInt("_Inv", 1);
		yield return new WaitForSeconds(0.05f);
		myRenderer.material.SetInt("_Inv", 2);
		yield return new WaitForSeconds(0.05f);
		yield return new WaitForSeconds(0.15f);
	}

	public virtual IEnumerator ProgressWork ()
	{
		yield return StartCoroutine(BlinkWork());
		Tz3PlayerManager.CallPlayerDamage(this, Attack);
	}

	public IEnumerator MoveWork ()
	{
		yield return new WaitForSeconds(0.15f);
		// Action enemies always move, Turn enemies move only while enemyTime is false, and None
		// never moves. Reset clears the charge in every case.
		if (moveStyle == MoveStyle.Action || (!enemyTime && moveStyle == MoveStyle.Turn)) {
			Tz3EnemyManager.CallEnemyMove(this, false);
		}
		Reset();
	}

	/// <summary>
	/// Parents the shield renderer to the enemy, sizes it to the w by h footprint and leaves it
	/// hidden. ShieldCor shows it later if armor is above 0.
	/// </summary>
	public void SetShield (GameObject kore)
	{
		kore.transform.SetParent(transform);
		kore.transform.localPosition = Vector3.zero;
		kore.transform.localScale = new Vector3(w, h, 1f);
		shield = kore.GetComponent<Renderer>();
		shield.material.SetInt("_SizeW", w);
		shield.material.SetInt("_SizeH", h);
		shield.enabled = false;
		kore.SetActive(true);
		if (armor == 0) {
			shield.enabled = false;
		}
	}

	void Awake ()
	{
		if (myRenderer == null) {
			myRenderer = GetComponentInChildren<Renderer>();
		}
		// Ultra mode raises HP by half using integer math, so 7 becomes 10. It doubles attack and
		// cuts chargeMax to two thirds, so the bar fills sooner.
		if (Tz3Utility.ultra) {
			maxHP = maxHP * 3 / 2;
			attack *= 2;
			chargeMax /= 1.5f;
		}
		HP = maxHP;
		armor = firstArmor * 2;
		StartCoroutine("DispChargeCor");
		StartCoroutine("FirstCor");
		// ShieldCor reads shield only after 0.4 s, so a shield given through SetShield within that
		// time still gets the reveal.
		StartCoroutine("ShieldCor");

		myRenderer.material.SetTexture("_NoizTex", Tz3Factory.NoizTex);
	}

	IEnumerator ShieldCor ()
	{
		yield return new WaitForSeconds(0.4f);
		if (shield != null) {
			if (armor > 0) {
				shield.enabled = true;
				// Reveals the shield in h + 1 steps of 0.05 s, with _Phase going from 0 to 1.
				for (int i = 0; i <= h; i++) {
					shield.material.SetFloat("_Phase", i * 1f / h);
					yield return new WaitForSeconds(0.05f);
				}
			} else {
				shield.material.SetFloat("_Phase", 1f);
			}
		}
	}

	IEnumerator FirstCor ()
	{
		// The fade-in takes 17 steps of 0.05 s, about 0.85 s.
		for (int i = 0; i <= 16; i++) {
			myRenderer.material.SetFloat("_Phase", i / 16f);
			yield return new WaitForSeconds(0.05f);
		}
	}

	IEnumerator DispChargeCor ()
	{
		while (true) {
			// Runs every 0.1 s for the object's life. A chargeMax of 0 shows the fixed 0.95, as
			// Reset does.
			myRenderer.material.SetFloat("_Charge", chargeMax == 0f ? 0.95f : Mathf.Clamp01(charge / chargeMax));

			yield return new WaitForSeconds(0.1f);
		}
	}

	void Update ()
	{
		// Each frame the position covers 5 * deltaTime of the remaining distance to toPos, which
		// SetXY sets.
		transform.localPosition = Vector3.Lerp(transform.localPosition, toPos, 5f * Time.deltaTime);
	}

	protected void Suicide ()
	{
		HP = 0;
		haveItem = 0;
	}

	public void Reset ()
	{
		charge = 0f;
		if (myRenderer != null) {
			if (chargeMax == 0f) {
				myRenderer.material.SetFloat("_Charge", 0.95f);
				myRenderer.material.SetInt("_Inv", 0);
			} else {
				myRenderer.material.SetFloat("_Charge", Mathf.Clamp01(charge / chargeMax));
				myRenderer.material.SetInt("_Inv", 0);
			}
		}
	}

	public void Charge ()
	{
		// Every 2 slow counts halve the speed: a sum of 2 adds deltaTime / 2, and a sum of 1 adds
		// deltaTime / 1.41. The clamp also lifts negatives left by Damage back to 0, and with
		// chargeMax 0 it holds charge at 0.
		charge += Time.deltaTime / Mathf.Pow(2, (slowTime + preSlowTime) / 2f);
		charge = Mathf.Clamp(charge, 0, chargeMax);
	}

	public IEnumerator DamageDelay (int damage, int num, int flag, int dshield, float delay)
	{
		if (birth) {
			yield break;
		}
		yield return new WaitForSeconds(delay);
		// This is Unity's destroyed-object comparison, so an enemy destroyed during the delay
		// skips the hit.
		if (this == null) {
			yield break;
		}
		Damage(damage, num, flag, dshield, true, true);
	}

	public void Heal (float ryo)
	{
		if (HP == maxHP)
			return;
		// ryo is a fraction of maxHP. With maxHP 20, HP 5 and ryo 0.5, HP becomes 15, and it is
		// capped at maxHP.
		HP = (int)Mathf.Min(maxHP, HP + maxHP * ryo);
		myBar.DemandValue((float)HP / maxHP);

	}

	public virtual bool Damage (int damage, int num, int flag, int dshield, bool silent = false, bool direct = false)
	{
		if (birth)
			return false;
		defeatPoint = num;
		react = true;
		if (num == -1)
			defeatPoint = y * 9 + x;

		// flag is a bit set: 1 drains 2 charge, 2 queues a slow, 4 sets greed, 8 queues preWhater
		// and 16 increments seed.
		if ((flag & 1) != 0) {
			charge -= 2f;
		}
		if ((flag & 2) != 0) {
			preSlowTime++;
		}
		if ((flag & 4) != 0) {
			greed = true;
		}
		if ((flag & 8) != 0) {
			preWhater++;
		}
		if ((flag & 16) != 0) {
			seed++;
		}
		// Each water count adds 20%, so damage 10 with a total of 2 becomes 14.
		damage = (int)(damage * (1 + 0.2f * (preWhater + whater)));
		bool stunned = false;
		// When armor outlasts dshield, armor drops by dshield and the damage is cut to a third
		// using integer math, so 10 becomes 3.
		if (armor > dshield) {
			armor -= dshield;
			shield.material.SetFloat("_Ratio", (float)armor / (firstArmor * 2));
			damage /= 3;
			if (!silent) {
				Sound2.PlaySE("fire5", true);
				Sound2.PlaySE("metals2", true);
			}




		} else if (armor > 0 && armor <= dshield) {
			armor = 0;
			stun = enemyTime ? 2 : 1;
			if (!silent) {
				Sound2.PlaySE("fire5", true);
				Sound2.PlaySE("attack", true);
			}
			// This sound plays even when silent is set.
			Sound2.PlaySE("shieldBreak", true);
			charge -= 6f;
			shield.enabled = false;
			stunned = true;
			// A non-direct hit that breaks the shield ends here with no HP loss and returns true.
			if (!direct) {
				return true;
			}
		} else {
			if (!silent) {
				Sound2.PlaySE("fire5", true);
				Sound2.PlaySE("attack", true);
			}
			// Unarmored hits drain less charge on larger targets. With 4 hit cells, the drain is 6
			// / 2 = 3.
			charge -= 6f / Mathf.Max(1f,Mathf.Sqrt(damagePoint.Length + weakPoint.Length));
		}
		HP -= damage;
		StartCoroutine("DamageWork");

		if (num == -1)
			Tz3MainSystem.DemandDamage(damage, transform);
		else
			Tz3MainSystem.DemandDamage(damage, num);
		// Returns true only when this hit broke the shield.
		return stunned;
	}

	/// <summary>
	/// アーマー操作
	/// </summary>
	protected void SetShield2 (int num)
	{
		// Sets the armor count to num, keeps armor at twice that, and redraws the shield full. A
		// count of 0 hides the shield.
		firstArmor = num;
		armor = firstArmor * 2;
		if (armor > 0) {
			shield.enabled = true;
			shield.material.SetFloat("_Ratio", (float)armor / (firstArmor * 2));
		} else {
			shield.enabled = false;
		}
	}

	public IEnumerator TurnCheck ()
	{
		birth = false;
		slowTime = preSlowTime;
		whater = preWhater;
		preWhater = 0;
		preSlowTime = 0;

		if (stun > 0) { // 必ず前
			stun--;
			if (stun == 0) {
				// firstArmor itself is replaced here, so each break makes the next shield
				// growArmor stronger.
				SetShield2(firstArmor + growArmor);
			}
		}

		// Damage sets react, so ReactionWork runs only after a turn in which the enemy was hit.
		if (react) {
			yield return StartCoroutine(ReactionWork());
			react = false;
		}

		yield return StartCoroutine(TurnWork());
	}

	protected virtual IEnumerator TurnWork ()
	{
		yield break;
	}

	protected virtual IEnumerator ReactionWork ()
	{
		yield break;
	}

	/// <summary>
	/// Updates the life bar, then shakes the renderer for 0.15 s with a radius shrinking from 0.2.
	/// </summary>
	IEnumerator DamageWork ()
	{
		myBar.DemandValue((float)HP / maxHP);
		myRenderer.material.SetInt("_Damage", 1);
		float ratio = 0f;
		while (ratio < 1f) {
			myRenderer.transform.localPosition = Random.insideUnitCircle * (1f - ratio) * 0.2f;
			yield return null;
			ratio += Time.deltaTime / 0.15f;
		}
		myRenderer.material.SetInt("_Damage", 0);
	}

	public bool CheckHit (int num, out bool critical)
	{
		// weakPoint is checked first, so a cell in both lists counts as critical. With w 2, x 3, y
		// 1 and k 3, the hit cell is (4, 2), which is num 22.
		int x2 = num % 9;
		int y2 = num / 9;
		critical = false;
		foreach (int k in weakPoint) {
			if (x2 == x + k % w && y2 == y + k / w) {
				critical = true;
				return true;
			}
		}
		foreach (int k in damagePoint) {
			if (x2 == x + k % w && y2 == y + k / w) {
				return true;
			}
		}
		return false;
	}

	public bool CheckRect (int num)
	{
		int x2 = num % 9;
		int y2 = num / 9;
		// This test covers the whole w by h rectangle, ignoring damagePoint and weakPoint.
		return x2 >= x && x2 < x + w && y2 >= y && y2 < y + h;
	}



	public void SetXY (int num, bool once)
	{
		x = num % 9;
		y = num / 9;
		// toPos is the centre of the footprint. For num 10 with w 2 and h 1, the cell is (1, 1)
		// and toPos is (2, 1.5).
		toPos = new Vector3(x + w / 2f, y + h / 2f, 0f);
		if (once) {
			transform.localPosition = toPos;
		}
		foreach (Tz3Enemy t in children) {
			// Each child sits at its own parentOffset cells from this enemy's cell number.
			t.SetXY(num + t.parentOffset, once);
		}
	}

	public void SetLifebar (Tz3EnemyLifebar kore)
	{
		myBar = kore;
		kore.transform.SetParent(transform);
		kore.transform.localScale = new Vector3(w - 0.2f, 1f, 1f);
		// The bar sits half a unit below the footprint and is 0.2 narrower than it.
		kore.transform.localPosition = Vector3.down * (h + 0.5f) / 2;
		kore.gameObject.SetActive(true);
	}

	bool react;

	protected enum MoveStyle
	{
		None,
		Turn, Action
	}
}
