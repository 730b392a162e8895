/*
 * Holds one playable unit's state: hit points with death and timed revival, a cycling queue of
 * upcoming count values, and a quadratic damage curve fitted to three attack stats.
 * Tz3PlayerManager creates two of these and calls Rest, Heal, Damage, TurnCheck and NextCounts on
 * them. It also starts OD, which subclasses override.
 */
using UnityEngine;
using System.Collections;

public class Tz3Player : MonoBehaviour {
    [SerializeField]
    private Tz3Enemy[] myObj;

    private bool dead;
    private float deadTime;

    [SerializeField]
    public string odName;
    [Multiline]
    public string odDesc;

    [SerializeField]
    public string boostName;
    [Multiline]
    public string boostDesc;

    [SerializeField]
    public int maxhp;

    [SerializeField]
    public int atk0;

    [SerializeField]
    public int atk16;

    [SerializeField]
    public int atk32;

    [SerializeField]
    public int[] tumo;
    private int tumocount;

    public Tz3Enemy DemandMyObj(int kind = 0) {
        return myObj[kind];
    }

    private int hp;
    [HideInInspector]
    public int[] counts = new int[4];

    private Tz3EnemyLifebar lifeBar;

    public bool Dead {
        get { return dead; }
    }

    public float HPRatio {
        get { return (float)hp / maxhp; }
    }

    /// <summary>
    /// This walks tumo in order and wraps around. With tumo {2, 5, 3}, successive calls return 2,
    /// 5, 3, 2.
    /// </summary>
    public int Next() {
        return tumo [tumocount++ % tumo.Length];
    }

    /// <summary>
    /// The curve is a quadratic through (0, atk0), (1, atk16) and (2, atk32), where d is combo/16.
    /// The cap on d is 2 normally, 4 at limitBreak 1 and 6 at limitBreak 2; any other value uses
    /// the normal cap. For example, combo 16 at level 1 gives d = 24/16 = 1.5.
    /// </summary>
    public int CalcDamages(int combo, int limitBreak = 0) {
        float d;
        if (limitBreak == 2) {
            d = Mathf.Min(96f, combo * 2f) / 16f;
        } else if (limitBreak == 1) {
            d = Mathf.Min(64f, combo * 1.5f) / 16f;
        } else {
            d = Mathf.Min(32, combo) / 16f;
        }
        return (int)((a * d * d + b * d + c) * Tz3Utility.Shake);
    }

    private float a;
    private float b;
    private float c;
    /// <summary>
    /// This sets up the curve coefficients and fills all four counts slots. lifeBar stays null if
    /// no manager instance has set itself yet.
    /// </summary>
    private void Awake() {
        a = (atk32 - atk16 * 2 + atk0) / 2f;
        b = atk16 - a - atk0;
        c = atk0;

        hp = maxhp;
        NextCounts();
        NextCounts();
        NextCounts();
        NextCounts();
        lifeBar = Tz3PlayerManager.DemandLifeBar();
        if (lifeBar == null) {
            return;
        }
        lifeBar.transform.SetParent(transform);
        lifeBar.transform.localPosition = Vector3.down * 0.25f;
        lifeBar.gameObject.SetActive(true);
    }

    public void Rest() {
        if (dead) {
            return;
        }
        hp++;
        hp = Mathf.Clamp(hp, 0, maxhp);
        lifeBar.DemandValue((float)hp / maxhp);
    }

    /// <summary>
    /// dead is cleared whatever r is, so even a small heal revives a downed unit.
    /// </summary>
    public void Heal(float r) {
        Tz3CameraWork.Fader(new Color(0.5f, 1f, 0.5f, 0.5f), 0.3f);
        Sound2.PlaySE("good", true);
        hp += (int)(maxhp * r);
        dead = false;
        hp = Mathf.Clamp(hp, 0, maxhp);
        lifeBar.DemandValue((float)hp / maxhp);
    }

    public void Damage(int i) {
        if (dead) {
            return;
        }
        hp -= i;
        if (hp <= 0) {
            dead = true;
            deadTime = Time.time;
        }
        hp = Mathf.Clamp(hp, 0, maxhp);
        lifeBar.DemandValue((float)hp / maxhp);
        if (hp <= 0f) {
            lifeBar.DemandValue((float)hp / maxhp);
        }
    }

    /// <summary>
    /// A unit that has been dead for 40 seconds revives at a tenth of maxhp, using integer
    /// division, so 95 gives 9.
    /// </summary>
    public void TurnCheck() {
        if (dead && Time.time > deadTime + 40f) {
            hp = maxhp / 10;
            Tz3CameraWork.Fader(new Color(0.5f, 1f, 0.5f, 0.5f), 0.3f);
            Sound2.PlaySE("good", true);
            dead = false;
            lifeBar.DemandValue((float)hp / maxhp);
        }
    }

    public void NextCounts() {
        counts [0] = counts [1];
        counts [1] = counts [2];
        counts [2] = counts [3];
        counts [3] = Next();
    }

    public virtual void Boost() {

    }

    public virtual IEnumerator OD() {
        yield break;
    }
}
