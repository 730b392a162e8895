/*
 * Owns the two active player units and routes all player-side effects: incoming damage with
 * mirror, reflect and reduction handling, tp for boosts and OD, heal splitting, and swaps between
 * the forward and back units. The single instance sets itself as self in Awake, and the static
 * members go through it. Buffs that OD routines set are cleared in Phase or Turn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tz3PlayerManager : MonoBehaviour {
    private int norplus;
    /// <summary>
    /// These super bits are collected during enemy time, and Turn merges them into superFlags.
    /// </summary>
    private int recentSuper;
    private int superFlags;
    private int simForce;
    private static Tz3PlayerManager self;
    public static string _1stUnit;
    public static string _2ndUnit;
    private int whaterBoost;
    private bool mirror;
    private bool stigmirror;
    /// <summary>
    /// This is the damage multiplier: Turn resets it to 1 and item 2 adds one.
    /// </summary>
    private int atkRatio = 1;

    /// <summary>
    /// Set when a mirror absorbs a hit during enemy time, so the mirror survives until the next
    /// Turn clears it.
    /// </summary>
    private bool cmBreak;
    private bool stigmBreak;

    public static void NorPlus() {
        self.norplus++;
    }

    public static int RecentCount {
        get { return Forward.counts [0]; }
    }

    public static void SimForce() {
        self.simForce++;
    }

    public void ResetSim() {
        simForce = 0;
    }

    public static void InSuper(int i) {
        // The & 31 keeps the shift count within an int's 32 bits.
        self.superFlags |= 1 << (i & 31);
        if (Tz3Enemy.enemyTime) {
            self.recentSuper |= 1 << (i & 31);
        }
        self.SetNexts();
    }

    private void Awake() {
        self = this;
    }

    [SerializeField]
    private Tz3EnemyLifebar lifeBarOrg;

    [SerializeField]
    private Tz3EnemyLifebar skillBar;

    [SerializeField]
    private TextMesh[] nexts;

    private Tz3Player[] players;
    private float nextHeal;

    /// <summary>
    /// Tutorial runs, or a missing choice, fall back to the default units, and each name is a
    /// prefab path under Resources/Player.
    /// </summary>
    private void Start() {
        if (Tz3MainSystem.IsTutorial || _1stUnit == null) {
            _1stUnit = "Stigma";
        }
        if (Tz3MainSystem.IsTutorial || _2ndUnit == null) {
            _2ndUnit = "nISq";
        }
        players = new Tz3Player[2];
        players [0] = Instantiate(Resources.Load("Player/" + _1stUnit) as GameObject).GetComponent<Tz3Player>();
        players [1] = Instantiate(Resources.Load("Player/" + _2ndUnit) as GameObject).GetComponent<Tz3Player>();
        players [0].name = _1stUnit;
        players [1].name = _2ndUnit;
        players [0].transform.SetParent(transform);
        players [1].transform.SetParent(transform);
        SetNexts();
    }

    private void Update() {
        // nextHeal starts at 0 and advances 2 seconds each time it fires, so if it lags behind
        // Time.time it catches up by one Rest per frame.
        if (Time.time > nextHeal) {
            nextHeal += 2f;
            Back.Rest();
        }
        // Both units ease toward their slots each frame, the forward one to height 1.5 and the
        // back one to height 5.
        Forward.transform.localPosition = Vector3.Lerp(Forward.transform.localPosition, Vector3.up * 1.5f, Time.deltaTime * 10f);
        Back.transform.localPosition = Vector3.Lerp(Back.transform.localPosition, Vector3.up * 5f, Time.deltaTime * 10f);
    }

    public static Tz3Player Forward {
        get { return self.players [self.nowNum]; }
    }

    public static Tz3Player Back {
        get { return self.players [1 - self.nowNum]; }
    }

    private int nowNum;
    private int tp;
    private int maxtp;
    public bool gameover;

    public static int WhaterBoost {
        get {
            return self.whaterBoost;
        }
        set {
            self.whaterBoost = value;
        }
    }

    public static bool Mirror {
        set {
            self.mirror = value;
        }
    }

    public static bool StigMirror {
        set {
            self.stigmirror = value;
        }
    }

    public static int AtkRatio {
        get { return self.atkRatio; }
    }

    public bool CanOD {
        get { return tp >= 200; }
    }

    /// <summary>
    /// Check also runs by name 0.3 seconds after each DamageFrag. If both units are down the game
    /// ends; if only the forward unit is down it is swapped out.
    /// </summary>
    private bool Check() {
        if (Forward.Dead && Back.Dead) {
            gameover = true;
            return true;
        }
        if (Forward.Dead) {
            Change();
        }
        return false;
    }

    /// <summary>
    /// ryo is split between the two units in favour of the weaker one, and the two shares always
    /// add up to ryo. For example, ryo 0.75 with forward at 0.8 and back at 0.2 gives c = 0.6, so
    /// forward heals 0.075 and back heals 0.675.
    /// </summary>
    public static void PublicHeal(float ryo) {
        float a = Forward.HPRatio;
        float b = Back.HPRatio;
        float c = a - b;
        c = Mathf.Clamp(c, -ryo, ryo);
        Forward.Heal((ryo - c) / 2f);
        Back.Heal((ryo + c) / 2f);
    }

    /// <summary>
    /// Clears the buffs that last one phase and revives any downed unit at a tenth of its hit
    /// points.
    /// </summary>
    public void Phase() {
        whaterBoost = 0;
        norplus = 0;
        superFlags = 0;
        simForce = 0;
        if (Back.Dead) {
            Back.Heal(0.1f);
        }
        if (Forward.Dead) {
            Forward.Heal(0.1f);
        }
    }

    public void PreAtk() {
        mirror = false;
    }

    /// <summary>
    /// Mirrors that absorbed a hit during enemy time are dropped here. Bit 1 of superFlags is
    /// cleared before recentSuper is merged in, and a game over skips the rest of the turn.
    /// </summary>
    public void Turn() {
        atkRatio = 1;
        if (cmBreak) {
            mirror = false;
        }
        if (stigmBreak) {
            stigmirror = false;
        }
        cmBreak = false;
        stigmBreak = false;

        if (Check()) {
            return;
        }
        Forward.TurnCheck();
        Back.TurnCheck();
        superFlags &= ~(1 << 1);
        superFlags |= recentSuper;
        recentSuper = 0;
        SetNexts();
    }

    /// <summary>
    /// Codes 1 to 4 heal the forward unit, raise atkRatio, give 100 tp and raise the mirror, in
    /// that order; any other value does nothing.
    /// </summary>
    public static void ItemBreak(int num) {
        switch (num) {
            case 1:
                Forward.Heal(0.25f);
                break;
            case 2:
                Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 0.5f), 0.3f);
                Sound2.PlaySE("gc3", true);
                self.atkRatio++;
                break;
            case 3:
                Tz3CameraWork.Fader(new Color(0f, 0.5f, 1f, 0.5f), 0.3f);
                Sound2.PlaySE("minishot", true);
                self.AddSkill(100);
                break;
            case 4:
                Tz3CameraWork.Fader(new Color(1f, 1f, 1f, 0.5f), 0.3f);
                Sound2.PlaySE("saint", true);
                Sound2.PlaySE("ose", true);
                Mirror = true;
                break;
        }
    }

    public static void CallPlayerDamage(Tz3Enemy src, int d) {
        self._CallPlayerDamage(src, d);
    }

    /// <summary>
    /// The checks run in order: a mirror blocks the hit outright, otherwise a stigma mirror sends
    /// triple damage back to src, and only after both does the forward unit take the hit.
    /// </summary>
    private void _CallPlayerDamage(Tz3Enemy src, int d) {
        if (mirror) {
            Sound2.PlaySE("metalFix", true);
            Tz3CameraWork.Fader(new Color(1f, 1f, 1f, 0.5f), 0.3f);
            if (Tz3Enemy.enemyTime) {
                cmBreak = true;
            }else {
                mirror = false;
            }
            return;
        }
        if (stigmirror) {
            Sound2.PlaySE("metalFix", true);
            Tz3CameraWork.Fader(new Color(1f, 1f, 1f, 0.5f), 0.3f);
            src.Damage(d * 3, -1, 0, 8, false, true);
            if (Tz3Enemy.enemyTime) {
                stigmBreak = true;
            } else {
                stigmirror = false;
            }
            return;
        }
        AddSkill(20);
        // NorPlus stacks reduce damage: d = 30 with norplus 2 gives 120 / 6 = 20, and norplus 4
        // halves it.
        d = d * 4 / (norplus + 4);
        DamageFrag(d);
        Tz3MainSystem.playerDamaged = true;
    }

    public static void DamageFrag(int value) {
        Sound2.PlaySE("mydamage", true);
        Tz3CameraWork.Quake(0.3f);
        Tz3CameraWork.Fader(new Color(1f, 0f, 0f, 1f), 0.3f);
        Forward.Damage(value);
        // Check runs 0.3 seconds later to swap out a downed unit or end the game.
        self.Invoke("Check", 0.3f);
    }

    /// <summary>
    /// This returns null until the manager's Awake has set self, and a player that gets null has no
    /// life bar.
    /// </summary>
    public static Tz3EnemyLifebar DemandLifeBar() {
        if (self == null) {
            return null;
        }
        return Instantiate(self.lifeBarOrg);
    }

    public void Next() {
        Forward.NextCounts();
        SetNexts();
    }

    /// <summary>
    /// Shows the forward unit's four upcoming counts, so nexts needs at least four entries.
    /// </summary>
    private void SetNexts() {
        int[] cds = Forward.counts;
        for (int i = 0; i < 4; i++) {
            nexts [i].text = cds [i].ToString();
        }
    }

    public void Change() {
        if (Back.Dead) {
            Sound2.PlaySE("out", true);
            return;
        }
        Sound2.PlaySE("jump", true);
        nowNum = 1 - nowNum;
        SetNexts();
    }

    /// <summary>
    /// simForce is passed straight through as limitBreak, so three or more Simurgh ODs fall back to
    /// the normal cap.
    /// </summary>
    public static int CalcDamage(int combo) {
        return Forward.CalcDamages(combo, self.simForce) * AtkRatio;
    }

    public void AddSkill(int i) {
        tp = Mathf.Clamp(tp + i, 0, 400);
        skillBar.DemandValue(tp / 400f);
    }

    /// <summary>
    /// Spends 40 tp, but only while the right mouse button is held and at least 40 tp is available.
    /// </summary>
    public bool Boost() {
        if (!Input.GetMouseButton(1)) {
            return false;
        }
        if (tp < 40) {
            return false;
        }
        tp -= 40;
        skillBar.DemandValue(tp / 400f);
        return true;
    }

    /// <summary>
    /// This expects CanOD to hold beforehand, which keeps tp at or above 0.
    /// </summary>
    public void PrepareOD() {
        tp -= 200;
        skillBar.DemandValue(tp / 400f);
    }

    /// <summary>
    /// Shows the forward unit's OD name through Tz3Factory, then waits for that unit's OD routine
    /// to finish.
    /// </summary>
    public IEnumerator OD() {
        Sound2.PlaySE("Skill", true);
        Tz3CameraWork.Fader(new Color(1f, 1f, 1f, 0.5f), 0.3f);
        Tz3Factory.Caller(Forward.odName);
        skillBar.DemandValue(tp / 400f);
        yield return StartCoroutine(Forward.OD());
    }
}
