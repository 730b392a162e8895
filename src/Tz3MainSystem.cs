/*
 * Runs one battle scene on a 9x9 grid where the player drags paths between cells and the paths
 * then attack. Start either loads stage JSON and runs MasterLoop or runs one of two scripted
 * tutorials. MasterLoop spawns each phase's enemies and runs GameLoop turns until the enemy
 * manager reports elimination. Each turn, CalcCursor turns mouse motion into cell paths, fixed
 * paths go into kisekis, a countdown (bombTimer) runs, and AttackWork walks the paths cell by
 * cell. A left double-click polled by ODCheck can start an overdrive during these loops. Static
 * entry points reach the live instance through self.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turn state lives in instance fields shared by several coroutines. Start launches only one
/// driving coroutine per scene: MasterLoop, TutorialLoop or TutorialLoop2.
/// </summary>
public class Tz3MainSystem : MonoBehaviour
{
    /// <summary>
    /// Passed to Resources.Load in Start, and the loaded prefab must carry a BackWalker. Nothing in
    /// this class assigns skinName, json, isTutorial or tutorialNum, so their values come in from
    /// before the scene starts.
    /// </summary>
    public static string skinName;
    /// <summary>
    /// Stage definition text. Outside tutorial mode a null value sends Start to the UnitSelect
    /// scene instead of starting a battle.
    /// </summary>
    public static TextAsset json;
    public static bool isTutorial;
    /// <summary>
    /// Read only when isTutorial is true: 1 runs TutorialLoop and any other value runs
    /// TutorialLoop2.
    /// </summary>
    public static int tutorialNum;
    /// <summary>
    /// Assigned in Start. The static Ombre and DemandDamage dereference it, so they need Start to
    /// have run first.
    /// </summary>
    static Tz3MainSystem self;

    /// <summary>
    /// Counts turns that reached the attack step in GameLoop. TweetText reports it.
    /// </summary>
    int turncount;
    /// <summary>
    /// Chain length inside one AttackWork. It is reset at the start of each attack and passed to
    /// CalcDamage before each increment.
    /// </summary>
    int combo;
    /// <summary>
    /// Cell most recently visited by AttackWork. Each DeathEnemy loop passes it, including the ones
    /// in GameLoop and ODWork.
    /// </summary>
    int memnum;
    /// <summary>
    /// Counts paths fixed by CalcCursor. TutorialLoop resets it each drill round and compares it
    /// with 3 and 6.
    /// </summary>
    int tcount;

    [SerializeField]
    BackWalker bWalker;
    [SerializeField]
    Tz3InfoManager info;
    [SerializeField]
    Tz3PlayerManager pManager;
    [SerializeField]
    GameObject attackEffect;
    [SerializeField]
    Tz3GridManager gManager;
    [SerializeField]
    Tz3EnemyManager enemyManager;
    [SerializeField]
    Tz3Damage damageOrg;
    [SerializeField]
    GameObject menu;

    Tz3Json stageData;

    public static bool IsTutorial
    {
        get { return isTutorial; }
    }

    /// <summary>
    /// The fade-in is requested in Awake, before any Start runs in the scene.
    /// </summary>
    void Awake()
    {
        FadeInner.Demand(1.5f);
    }

    /// <summary>
    /// StartCoroutine runs the chosen loop up to its first yield before bWalker is instantiated at
    /// the end. Every loop waits at least 1.25 seconds before touching bWalker, so the assignment
    /// lands in time.
    /// </summary>
    void Start()
    {
        // Sets the curtain flag and self before FirstInit and before any loop starts, so both are
        // in place on the loop's first frame.
        Tz3Utility.demandCurtain = true;
        self = this;
        FirstInit();
        if (isTutorial)
        {
            if (tutorialNum == 1) {
                StartCoroutine("TutorialLoop");
            }else{
                StartCoroutine("TutorialLoop2");
            }
        }
        else
        {
            // Returning here skips the stage load and also the bWalker instantiation at the end of
            // Start.
            if (json == null)
            {
                Application.LoadLevel("UnitSelect");
                return;
            }
            // MasterLoop later indexes stageData.phases, so the JSON must map to a Tz3Json with a
            // phases array.
            stageData = JsonMapper.ToObject<Tz3Json>(json.text);
            StartCoroutine("MasterLoop");
        }
        // Replaces whatever BackWalker was assigned in the inspector with the one on the skin
        // prefab.
        bWalker = ((GameObject)Instantiate(Resources.Load(skinName))).GetComponent<BackWalker>();
    }

    /// <summary>
    /// Loads and runs Rez before grid init. Every later Rez.SetTask, Rez.GetPulse and Rez.PlaySE
    /// call comes after this.
    /// </summary>
    private void FirstInit()
    {
        Rez.LoadJson("drug_festival");
        Rez.Run();
        gManager.Init();
    }

    /// <summary>
    /// Phases run strictly in order. Each waits for GameLoop to return, which happens only after
    /// the enemies are eliminated, and Clear follows the last phase.
    /// </summary>
    IEnumerator MasterLoop()
    {
        Tz3Factory.Caller("test area");
        yield return new WaitForSeconds(1.5f);
        enemyManager.Run();
        // This local int named phase hides the Phase-typed field of the same name inside this
        // method, so the assignments here never change the turn phase.
        int phase = 0;
        while (phase < stageData.phases.Length)
        {
            SetEnemies(stageData.phases[phase]);
            Tz3Factory.Caller("phase " + (phase + 1).ToString());
            yield return new WaitForSeconds(1.25f);
            // pManager.Phase is called after the phase banner delay and before the first turn of
            // that phase.
            pManager.Phase();
            yield return StartCoroutine(GameLoop());
            phase++;
        }
        yield return StartCoroutine(Clear());
    }

    /// <summary>
    /// Runs two passes so every enemy with r false is popped before any with r true. For example,
    /// enemies [A(r), B, C(r)] are popped as B, A, C.
    /// </summary>
    private void SetEnemies(Tz3Phase kore)
    {
        foreach (Tz3EnData i in kore.enemies)
        {
            if (!i.r)
            {
                enemyManager.FixPop(i);
            }
        }
        foreach (Tz3EnData i in kore.enemies)
        {
            if (i.r)
            {
                enemyManager.FixPop(i);
            }
        }
    }

    /// <summary>
    /// Wraps pManager.OD so odRunning drops to false when the overdrive coroutine ends. ODWork
    /// polls that flag.
    /// </summary>
    IEnumerator RunOD()
    {
        yield return StartCoroutine(pManager.OD());
        odRunning = false;
    }

    /// <summary>
    /// Runs the overdrive. odRunning stays true until pManager.OD finishes, because RunOD clears
    /// it. Meanwhile a new double-click is still polled, and oding is cleared up front so that
    /// click can queue another overdrive. Dead enemies are cleared afterwards.
    /// </summary>
    IEnumerator ODWork()
    {
        odStarted = true;
        odRunning = true;
        oding = false;
        StartCoroutine(RunOD());
        while (odRunning)
        {
            yield return null;
            ODCheck();
        }
        // Keeps calling DeathEnemy with the last attacked cell until it returns -1. Other return
        // values are discarded.
        while (true)
        {
            int res = enemyManager.DeathEnemy(memnum);
            if (res == -1)
            {
                break;
            }
        }
        // A short pause after the overdrive before the caller resumes.
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Started without being awaited, so GameLoop moves on while this waits for Rez.GetPulse(1). It
    /// shows damages as they stand then, including anything DemandDamage added after the attack
    /// ended.
    /// </summary>
    IEnumerator DamageDisper()
    {
        while (!Rez.GetPulse(1))
        {
            yield return null;
        }
        info.SetDamage(damages);
    }

    /// <summary>
    /// Puts the previous turn's paths from kisekisLog (saved by Eraser) back into kisekis and
    /// re-enters Lock. It uses the same timer extension as a newly fixed path, then redraws all
    /// paths.
    /// </summary>
    public void _Ombre()
    {
        // kisekis is cleared and refilled with the same list objects held in kisekisLog, so both
        // lists then refer to the same inner paths.
        kisekis.Clear();
        foreach (List<int> i in kisekisLog)
        {
            kisekis.Add(i);
            // omblast is called on the last and first cell of each restored path, in that order.
            gManager.omblast(i[i.Count - 1]);
            gManager.omblast(i[0]);
        }
        kiseki = new List<int>();
        Rez.SetTask("First", 16, 999);
        Rez.SetTask("Fix", 16, 999);
        phase = Phase.Lock;
        // The cap is 3 + 0.5 × WhaterBoost and each call adds 1/√bombCombo after incrementing it.
        // With WhaterBoost 0, bombTimer 0.5 and bombCombo 0, the result is min(3, 0.5 + 1) = 1.5.
        bombTimer = Mathf.Min(3f + Tz3PlayerManager.WhaterBoost * 0.5f, bombTimer + 1 / Mathf.Sqrt(++bombCombo));
        gManager.Reset();
        gManager.Set(kiseki, 1);
        foreach (List<int> i in kisekis)
        {
            // Fixed paths are drawn with code 3 once under 1.5 seconds remain, otherwise code 2.
            gManager.Set(i, bombTimer < 1.5f ? 3 : 2);
        }
    }

    public static void Ombre()
    {
        self._Ombre();
    }

    /// <summary>
    /// Each iteration is one turn: Free phase until a path fixes, a Lock countdown, a Run attack,
    /// then the enemy turn. It returns when enemyManager.isEliminated is set, either during Free or
    /// after the enemy turn.
    /// </summary>
    IEnumerator GameLoop()
    {
        // The enemies get TurnEnemy(true) once before the first player turn.
        yield return StartCoroutine(enemyManager.TurnEnemy(true));
        while (true)
        {
            phase = Phase.Free;
            // Seeds 12 + WhaterBoost cores for the turn. With WhaterBoost 2, that is 14.
            gManager.SetCore(12 + Tz3PlayerManager.WhaterBoost);
            bool eliminated = false;
            // Repeats every frame while the phase is Free and no path is fixed. CalcCursor and
            // _Ombre both set Lock and add to kisekis, which ends the loop.
            do
            {
                CalcCursor(true);
                // Right-button swapping is skipped in tutorial mode. TutorialLoop2 calls
                // PartyControl itself.
                if (!isTutorial)
                {
                    PartyControl();
                }
                gManager.SetCoreOnce();
                if (pManager.gameover)
                {
                    // Waits out GameOver's full sequence, which ends by loading MainMenu.
                    yield return StartCoroutine(GameOver());
                }
                // ODCheck goes first so a new double-click this frame can start an overdrive. The
                // oding test catches one flagged earlier in the frame or turn.
                if (ODCheck() || oding)
                {
                    yield return StartCoroutine(ODWork());
                    // Cores are re-seeded after an overdrive, before the enemy check.
                    gManager.SetCore(12 + Tz3PlayerManager.WhaterBoost);
                    if (enemyManager.isEliminated)
                    {
                        yield return new WaitForSeconds(0.4f);
                        yield break;
                    }
                }
                while (true)
                {
                    // Drains enemy deaths each frame of the Free phase, using the last attacked
                    // cell.
                    int res = enemyManager.DeathEnemy(memnum);
                    if (res == -1)
                    {
                        break;
                    }
                }
                // Elimination during Free skips the countdown and attack. pManager.Turn and the
                // enemy turn below still run before the isEliminated check ends the loop.
                if (enemyManager.isEliminated)
                {
                    eliminated = true;
                    break;
                }
                yield return null;
            } while (phase == Phase.Free && kisekis.Count == 0);
            if (!eliminated)
            {
                // Entering Lock resets bombCombo and locks enemies. It sets the full countdown,
                // which overwrites the extension CalcCursor applied when the first path fixed.
                phase = Phase.Lock;
                bombCombo = 0;
                enemyManager._lock = true;
                // The countdown starts at its cap. With WhaterBoost 2 it is 4 seconds.
                bombTimer = 3f + Tz3PlayerManager.WhaterBoost * 0.5f;
                Tz3Enemy.enemyTime = true;
                // CalcCursor(false) keeps drawing live, so further paths can be fixed during the
                // countdown. Each one extends bombTimer up to the cap.
                while (bombTimer > 0)
                {
                    ODCheck();
                    // Rez.PlaySE("InBomb") plays only on frames where Rez.GetPulse(1) is true.
                    if (Rez.GetPulse(1))
                    {
                        Rez.PlaySE("InBomb");
                    }
                    CalcCursor(false);
                    gManager.SetCoreOnce();
                    yield return null;
                    bombTimer -= Time.deltaTime;
                }
                // Run is set before AttackWork. CalcCursor draws code 4 only in Run with the right
                // button held.
                phase = Phase.Run;
                info.Reset();
                yield return StartCoroutine(AttackWork());
                // Eraser moves this turn's paths into kisekisLog for a later _Ombre and clears the
                // grid.
                Eraser();
                pManager.ResetSim();
                float ratio = 0;
                // Normally waits 0.3 seconds. If oding becomes true, it stops once ratio reaches
                // 0.67, about 0.2 seconds, so a queued overdrive starts sooner.
                while (ratio < 1 && (!oding || ratio < 0.67f))
                {
                    ODCheck();
                    yield return null;
                    ratio += Time.deltaTime / 0.3f;
                }
                // ODWork clears oding at its start, but a double-click during the overdrive sets
                // it again. This loop runs such chained overdrives back to back.
                while (oding)
                {
                    yield return StartCoroutine(ODWork());
                }
                bWalker.ComboEnd();
                Rez.SetTask("Finish", 1, 999);
                yield return null;
                // The damage display is started without waiting so the enemies can be unlocked
                // right away.
                StartCoroutine(DamageDisper());
                enemyManager._lock = false;
                yield return new WaitForSeconds(0.1f);
                // After unlocking, death checks run on each Rez.GetPulse(16) until
                // enemyManager.allFree is true.
                while(!enemyManager.allFree)
                {
                    while (!Rez.GetPulse(16))
                    {
                        yield return null;
                    }
                    while (true)
                    {
                        int res = enemyManager.DeathEnemy(memnum);
                        if (res == -1)
                        {
                            break;
                        }
                    }
                    yield return null;
                }
                // Counted only when the turn got past Free, so elimination during Free adds
                // nothing.
                turncount++;
            }
            // enemyTime is set back to false before the player and enemy turn steps.
            Tz3Enemy.enemyTime = false;
            pManager.Turn();
            yield return StartCoroutine(enemyManager.TurnEnemy(false));
            if (enemyManager.isEliminated)
            {
                break;
            }
            // Game over is checked again after the enemies act.
            if (pManager.gameover)
            {
                yield return StartCoroutine(GameOver());
            }
        }
    }

    /// <summary>
    /// Shows the label, waits 1.5 seconds, fades out, waits another 1.5 seconds, then loads
    /// MainMenu.
    /// </summary>
    IEnumerator GameOver()
    {
        Tz3Factory.Caller("Game Over");
        yield return new WaitForSeconds(1.5f);
        FadeOuter.Demand();
        yield return new WaitForSeconds(1.5f);
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Builds the share text from a fixed tag line, the mission name from Tz3Utility, both unit
    /// names and turncount.
    /// </summary>
    string TweetText
    {
        get
        {
            string result = string.Empty;
            result += "#TransZendEnom https://game.example/tz3 \n";
            result += "Mission [ " + Tz3Utility.missionName + " ] Completed!! \n";
            result += string.Empty + Tz3PlayerManager._1stUnit + " & " + Tz3PlayerManager._2ndUnit + " ";
            result += "Turn:" + turncount.ToString();
            return result;
        }
    }
    void Tweet()
    {
        string url = "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(TweetText);
        Application.OpenURL(url);
    }

    /// <summary>
    /// Starts the fade-out and load as a coroutine so the fade has 1.5 seconds to play.
    /// </summary>
    void BackMenu()
    {
        StartCoroutine(BackCor());
    }

    IEnumerator BackCor()
    {
        FadeOuter.Demand();
        yield return new WaitForSeconds(1.5f);
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Shows the completion label and, after 3 seconds, activates the menu object. It does not
    /// change scenes.
    /// </summary>
    IEnumerator Clear()
    {
        Tz3Factory.Caller("Mission Completed");
        yield return new WaitForSeconds(3f);
        menu.SetActive(true);
    }

    /// <summary>
    /// Swaps once the right button has been held 0.2 seconds past the press time Update recorded.
    /// It then pushes rightTime 3000 seconds ahead so holding longer does not swap again until the
    /// next press resets it. Example: press at 10, then at 10.25 the test 10 &lt; 10.05 passes.
    /// </summary>
    void PartyControl()
    {
        if (Input.GetMouseButton(1) && rightTime < Time.time - 0.2f)
        {
            swapped = true;
            pManager.Change();
            rightTime = Time.time + 3000;
        }
    }

    /// <summary>
    /// Previous and current mouse positions, shifted once per frame in Update. CalcCursor samples
    /// between them.
    /// </summary>
    Vector3 pm;
    Vector3 nm;
    int hit;
    int damages;
    /// <summary>
    /// Input read here happens even while paused, because it does not depend on Time.deltaTime.
    /// </summary>
    void Update()
    {
        pm = nm;
        nm = Input.mousePosition;
        if (Input.GetMouseButtonDown(1))
        {
            rightTime = Time.time;
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            pause = !pause;
            // A timeScale of 0 freezes every countdown driven by Time.deltaTime and every
            // WaitForSeconds, which runs on scaled time.
            Time.timeScale = pause ? 0 : 1;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape loads MainMenu at once, with no fade.
            Application.LoadLevel("MainMenu");
        }
    }

    /// <summary>
    /// Public and static, so another class can raise it. TutorialLoop2 clears it before use,
    /// because static values persist across scene loads.
    /// </summary>
    public static bool playerDamaged = false;
    /// <summary>
    /// swapped, boosted and odStarted are only ever set to true in this class. Each tutorial check
    /// sees the first time the action happened.
    /// </summary>
    bool swapped = false;
    bool boosted = false;
    bool odStarted = false;

    /// <summary>
    /// Places an attack effect on grid cell num, with column = num % 9 and row = num / 9, centred
    /// on 4. Cell 40 maps to (0, 0) and cell 0 to (-4, -4).
    /// </summary>
    private void CreateAttack(int num)
    {
        GameObject a = Instantiate(attackEffect);
        a.transform.SetParent(gManager.transform);
        a.transform.localScale = Vector3.one;
        a.transform.localPosition = new Vector3(num % 9 - 4, num / 9 - 4);
        a.SetActive(true);
    }

    /// <summary>
    /// Active runners in AttackWork. Each inner list holds the cells still to visit and is consumed
    /// from its Last end.
    /// </summary>
    LinkedList<LinkedList<int>> runningLine = new LinkedList<LinkedList<int>>();
    /// <summary>
    /// Paths from the previous turn, filled by Eraser and read by _Ombre.
    /// </summary>
    List<List<int>> kisekisLog = new List<List<int>>();
    /// <summary>
    /// Paths fixed this turn. Each is a list of cell indices in drag order.
    /// </summary>
    List<List<int>> kisekis = new List<List<int>>();
    /// <summary>
    /// The path being dragged right now. It moves into kisekis when it fixes.
    /// </summary>
    List<int> kiseki = new List<int>();

    /// <summary>
    /// Starts a runner for every fixed path that ends at num. The runner copies the path minus that
    /// end cell, so AttackWork walks it from end to start. Path [5, 6, 15] gives runner [5, 6],
    /// which visits 6 then 5. Reaching 5 calls this again, so paths that end at another path's
    /// start chain on, and several matches branch.
    /// </summary>
    private void RegistLine(int num)
    {
        // A negative num is ignored, so no sound plays, no runner starts and no cell is deleted.
        if (num < 0) return;
        Rez.PlaySE("Bomb");
        foreach (List<int> i in kisekis)
        {
            if (i[i.Count - 1] == num)
            {
                LinkedList<int> kore = new LinkedList<int>();
                foreach (int j in i) kore.AddLast(j);
                kore.RemoveLast();
                runningLine.AddLast(kore);
            }
        }
        gManager.DeleteNum(num);
    }

    /// <summary>
    /// Adds to the running damages total and spawns a copy of damageOrg beside the original, at one
    /// tenth scale and at the target's world position.
    /// </summary>
    public static void DemandDamage(int damage, Transform k)
    {
        self.damages += damage;
        Tz3Damage t = Instantiate(self.damageOrg);
        t.transform.SetParent(self.damageOrg.transform.parent);
        t.transform.localScale = Vector3.one * 0.1f;
        t.transform.position = k.position;
        t.SetTexts(damage);
        t.gameObject.SetActive(true);
    }
    /// <summary>
    /// Cell-based version. It uses the same mapping as CreateAttack, lifted by 0.25. Cell 10 gives
    /// (-3, -2.75).
    /// </summary>
    public static void DemandDamage(int damage, int num)
    {
        self.damages += damage;
        Tz3Damage t = Instantiate(self.damageOrg);
        t.transform.SetParent(self.damageOrg.transform.parent);
        t.transform.localScale = Vector3.one * 0.1f;
        t.transform.localPosition = new Vector3(num % 9 - 4, num / 9 - 4 + 0.25f);
        t.SetTexts(damage);
        t.gameObject.SetActive(true);
    }

    /// <summary>
    /// GameLoop moves the turn through Free (drawing before any path fixes), Lock (countdown) and
    /// Run (attack).
    /// </summary>
    enum Phase
    {
        Free,
        Lock,
        Run,
        Set
    }

    /// <summary>
    /// Order matters here. The old log is cleared, then it takes this turn's path references before
    /// kisekis is cleared. Clearing kisekis leaves the inner lists intact for the log.
    /// </summary>
    private void Eraser()
    {
        kiseki.Clear();
        kisekisLog.Clear();
        foreach (List<int> i in kisekis) kisekisLog.Add(i);
        kisekis.Clear();
        gManager.Deleter();
        gManager.Reset();
    }

    /// <summary>
    /// Returns false if the segment between num and last already appears between neighbouring
    /// entries of kore, in either direction. For kore [3, 4, 13], num 13 with last 4 is rejected.
    /// Lists with fewer than two entries always pass.
    /// </summary>
    private bool CheckOrg(List<int> kore, int num, int last)
    {
        for (int i = 0; i < kore.Count - 1; i++)
        {
            if (num == kore[i] && last == kore[i + 1])
            {
                return false;
            }
            if (num == kore[i + 1] && last == kore[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Decides whether cell num may extend the dragged path. The first cell must be clicked this
    /// frame on a cell whose Core is nonzero and that is not deleted. Later cells must be
    /// orthogonal neighbours of the last cell, must not reuse a segment of any path, and may add at
    /// most two direction changes.
    /// </summary>
    private bool CheckKiseki(int num)
    {
        if (kiseki.Count == 0)
        {
            if (!Input.GetMouseButtonDown(0)) return false;
            if (gManager.grids[num].Core == 0) return false;
            if (gManager.grids[num].delete) return false;
            return true;
        }
        int last = kiseki[kiseki.Count - 1];
        #region 隣接チェック
        // res is the sum of the two cells when a neighbour test matches. Two different
        // non-negative indices sum to at least 1, so 0 means no neighbour matched.
        int res = 0;
        if (kiseki.Count >= 1)
        {
            if (num - 9 == last)
            {
                res = num + last;
            }
            if (num - 1 == last)
            {
                res = num + last;
            }
            if (num + 1 == last)
            {
                res = num + last;
            }
            if (num + 9 == last)
            {
                res = num + last;
            }
        }
        int rev = 0;
        if (res == 0)
        {
            return false;
        }
        #endregion
        // Rejects a segment already used in the current drag. The loop below also rejects one used
        // by any fixed path.
        if (!CheckOrg(kiseki, num, last))
        {
            return false;
        }
        foreach (List<int> i in kisekis)
        {
            if (!CheckOrg(i, num, last))
            {
                return false;
            }
        }
        #region 方向転換チェック
        // A direction change is counted wherever the absolute step (1 along a row, 9 along a
        // column) differs between consecutive steps. For [0, 1, 2, 11, 20] the steps are 1, 1, 9,
        // 9, which gives one change.
        for (int i = 0; i < kiseki.Count - 2; i++)
        {
            if (Mathf.Abs(kiseki[i] - kiseki[i + 1]) != Mathf.Abs(kiseki[i + 1] - kiseki[i + 2]))
            {
                rev++;
            }
        }
        // Compares the proposed step with the path's last step. Continuing [0, 1, 2, 11, 20, 21]
        // to 30 gives steps 1, 1, 9, 9, 1, 9, so rev reaches 3 and the cell is refused.
        if (kiseki.Count >= 2 && Mathf.Abs(kiseki[kiseki.Count - 1] - kiseki[kiseki.Count - 2]) != Mathf.Abs(num - last))
        {
            rev++;
        }
        if (rev >= 3) return false;
        #endregion
        return true;
    }

    /// <summary>
    /// Time of the last left-button press that did not start an overdrive. ODCheck compares against
    /// it.
    /// </summary>
    float oldRight;
    [SerializeField]
    bool oding = false;
    /// <summary>
    /// Starts an overdrive on a second left press within 0.3 seconds of the previous one, if
    /// pManager.CanOD and none is already flagged. Otherwise it records the press time. It returns
    /// true only on the frame the overdrive is flagged.
    /// </summary>
    private bool ODCheck()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (oldRight > Time.time - 0.3f && pManager.CanOD && !oding)
            {
                Sound2.PlaySE("OD", true);
                pManager.PrepareOD();
                oding = true;
                return true;
            }
            oldRight = Time.time;
        }
        return false;
    }

    /// <summary>
    /// Samples 8 points between the previous and current mouse positions, so a fast drag still
    /// visits every cell it crosses. Sample j uses t = (j + 1) / 8, so the last sample is the
    /// current position. The once flag is passed to CheckCore. Every call ends by redrawing all
    /// paths.
    /// </summary>
    private void CalcCursor(bool once)
    {
        for (int j = 0; j < 8; j++)
        {
            Vector3 c = Vector3.Lerp(pm, nm, (j + 1) / 8f);
            // Maps screen pixels to a column using screen height for both axes, so the board is a
            // square Screen.height wide. The 3.5 shifts it right: with H = 1080, x = 420 gives
            // 420/1080*9 - 3.5 = 0, column 0. Floor rounds down, so x a little left of that is
            // column -1, off the board.
            int ax = (int)Mathf.Floor(c.x / Screen.height * 9 - 3.5f);
            // Rows count up from the screen bottom. With a height of 1080, y = 130 gives 130 /
            // 1080 × 9 ≈ 1.08, which is row 1.
            int ay = (int)Mathf.Floor(c.y / Screen.height * 9);
            #region マウス・タッチ動作
            if (Input.GetMouseButton(0) && ax >= 0 && ax < 9 && ay >= 0 && ay < 9)
            {
                // Row-major cell index, matching the % 9 and / 9 used in CreateAttack. Column 3,
                // row 2 is cell 21.
                int b = ax + ay * 9;
                if (CheckKiseki(b))
                {
                    if (kiseki.Count > 0)
                    {
                        Rez.SetTask("Cursor", 16, 999);
                    }
                    else
                    {
                        Rez.SetTask("First", 16, 999);
                    }
                    kiseki.Add(b);
                    // Read by TutorialLoop to tell that at least one cell was accepted.
                    dragged = true;
                }
                // Moving back onto the second-to-last cell drops the last cell, which undoes one
                // step. CheckKiseki has already refused that cell, because the segment exists in
                // kiseki.
                if (kiseki.Count > 1 && kiseki[kiseki.Count - 2] == b)
                {
                    kiseki.RemoveAt(kiseki.Count - 1);
                }
            }
            #endregion
            #region その他動作
            if (kiseki.Count > 0)
            {
                // A path fixes when its segment count (cells − 1) equals
                // Tz3PlayerManager.RecentCount and gManager.CheckCore accepts it. A RecentCount of
                // 3 needs a 4-cell path.
                if (Tz3PlayerManager.RecentCount == kiseki.Count - 1 && gManager.CheckCore(kiseki, once))
                {
                    bWalker.Accel(kisekis.Count);
                    // The list object itself goes into kisekis and kiseki gets a fresh list, so
                    // later edits to the dragged path leave the fixed one alone.
                    kisekis.Add(kiseki);
                    tcount++;
                    kiseki = new List<int>();
                    pManager.Next();
                    Rez.SetTask("First", 16, 999);
                    Rez.SetTask("Fix", 16, 999);
                    phase = Phase.Lock;
                    // Same extension as in _Ombre. In Lock, with cap 3 and 0.8 seconds left, a
                    // second path (bombCombo 1) gives 1.8, and a third adds 1/√2 ≈ 0.71.
                    bombTimer = Mathf.Min(3f + Tz3PlayerManager.WhaterBoost * 0.5f, bombTimer + 1 / Mathf.Sqrt(++bombCombo));
                    // Read by TutorialLoop, and nothing here sets it back to false.
                    lineFixed = true;
                }
                else if (!Input.GetMouseButton(0))
                {
                    kiseki.Clear();
                }
            }
            #endregion
        }
        // Redraws every call: the dragged path with code 1 and fixed paths with 2, 3, or 4. Code 4
        // needs under 1.5 seconds left, the Run phase and the right button held.
        gManager.Reset();
        gManager.Set(kiseki, 1);
        foreach (List<int> i in kisekis)
        {
            gManager.Set(i, bombTimer < 1.5f ? phase == Phase.Run && Input.GetMouseButton(1) ? 4 : 3 : 2);
        }
    }

    /// <summary>
    /// Paths fixed in the current lock window. It drives the 1/√n timer extension.
    /// </summary>
    int bombCombo;

    /// <summary>
    /// Time of the latest right-button press, set by Update and pushed ahead by PartyControl after
    /// a swap.
    /// </summary>
    float rightTime;
    [SerializeField]
    float bombTimer;
    Phase phase;
    /// <summary>
    /// Indexes kisekis[0], so a fixed path must exist. Runners start from the end of the first
    /// path. Each outer pass is one tick: every runner handles its current cell, then input stays
    /// live until Rez.GetPulse(16). canAtk comes from Rez.GetPulse(8) at that moment.
    /// </summary>
    IEnumerator AttackWork()
    {
        hit = 0;
        combo = 0;
        damages = 0;
        pManager.PreAtk();
        bool canAtk = false;
        // A fresh runner list, so nothing left from an earlier attack carries over.
        runningLine = new LinkedList<LinkedList<int>>();
        RegistLine(kisekis[0][kisekis[0].Count - 1]);
        while (runningLine.Count != 0)
        {
            Rez.SetTask("Cursor", 16, 2);
            LinkedListNode<LinkedList<int>> node = runningLine.First;
            while (node != null)
            {
                int num = node.Value.Last.Value;
                // Damage comes from the combo before this cell increments it, so the first cell
                // uses CalcDamage(0).
                int damage = Tz3PlayerManager.CalcDamage(combo);
                memnum = num;
                if (num != -1)
                {
                    if (canAtk)
                    {
                        // Before an attack tick, deaths from the previous tick are drained.
                        while (true)
                        {
                            int res = enemyManager.DeathEnemy(memnum);
                            
                            if (res == -1)
                            {
                                break;
                            }
                        }
                    }
                    bool stun = false;
                    bool hasEnemy = enemyManager.CheckEnemies(num);
                    // A cell holding an enemy is only hit on a tick where canAtk is true.
                    // Otherwise nothing is removed, so the runner stays on that cell and retries
                    // next tick. Empty cells advance every tick.
                    if (canAtk || !hasEnemy)
                    {
                        CreateAttack(num);
                        combo++;
                        bWalker.Combo = combo;
                        info.SetChain(combo);
                        // Each visited cell adds skill 1, and a cell with an enemy adds another 2.
                        pManager.AddSkill(1);
                        int flag = 0;
                        if (hasEnemy)
                        {
                            pManager.AddSkill(2);
                            // ds is passed to AttackEnemies. It defaults to 2, is 6 for Mold, and
                            // is 0 for Simurgh and Methia.
                            int ds = 2;
                            bool boost = pManager.Boost();
                            if (boost)
                            {
                                boosted = true;
                                // The boost effect is chosen by the front unit's object name, and
                                // each case must match that name exactly. Names with no case log a
                                // warning and add nothing.
                                switch (Tz3PlayerManager.Forward.name)
                                {
                                    case "Stigma":
                                        Sound2.PlaySE("bokken", true);
                                        // The doubled damage is what AttackEnemies receives below.
                                        damage *= 2;
                                        break;
                                    case "nISq":
                                        // A plus shape at distances 1 and 2 in four directions,
                                        // for 8 cells at half damage.
                                        Tz3Factory.DemandObj("nISq", num);
                                        Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                    new Pts(-1,0),new Pts(-2,0),new Pts(1,0),new Pts(2,0),
                                    new Pts(0,-1),new Pts(0,-2),new Pts(0,1),new Pts(0,2)
                                },
                                            damage / 2, 2));
                                        break;
                                    case "Zunu":
                                        // A 5×5 square around the cell without its four corners,
                                        // where |i × j| = 4. That leaves 25 − 4 = 21 offsets,
                                        // which fills the array exactly, including (0, 0).
                                        Pts[] ptts = new Pts[21];
                                        int ptr = 0;
                                        for (int i = -2; i <= 2; i++)
                                        {
                                            for (int j = -2; j <= 2; j++)
                                            {
                                                if (Mathf.Abs(i * j) == 4)
                                                {
                                                    continue;
                                                }
                                                ptts[ptr++] = new Pts(i, j);
                                            }
                                        }
                                        Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(ptts, damage / 2, 0));
                                        break;
                                    case "Coco":
                                        // 32 single-cell attackers along four directions, out to 8
                                        // cells, at half damage. Their third value grows by 0.05
                                        // for each cell of distance.
                                        for (int i = 1; i <= 8; i++)
                                        {
                                            Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(i,0,i * 0.05f)},
                                                damage / 2, 1));
                                            Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(-i,0,i * 0.05f)},
                                                damage / 2, 1));
                                            Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(0,i,i * 0.05f)},
                                                damage / 2, 1));
                                            Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(0,-i,i * 0.05f)},
                                                damage / 2, 1));
                                        }
                                        break;
                                    case "Lycorita":
                                        // Lycorita, Norterm, TRE, Whater and Vase set the bits 2,
                                        // 1, 4, 8 and 16 of flag, which goes to AttackEnemies.
                                        flag |= 2;
                                        break;
                                    case "Norterm":
                                        flag |= 1;
                                        break;
                                    case "TRE":
                                        flag |= 4;
                                        break;
                                    case "Mold":
                                        ds = 6;
                                        break;
                                    case "Ancie":
                                        // Four diagonal quarter-damage attackers. The sum of their
                                        // AttackerCall results, divided by 350, is passed to Heal.
                                        // A sum of 700 calls Heal(2).
                                        int res = 0;
                                        res += Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(1,1)},
                                                damage / 4, 1));
                                        res += Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(-1,1)},
                                                damage / 4, 1));
                                        res += Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(1,-1)},
                                                damage / 4, 1));
                                        res += Tz3EnemyManager.AttackerCall(num, new Tz3Attacker(new Pts[]{
                                            new Pts(-1,-1)},
                                                damage / 4, 1));
                                        Tz3PlayerManager.Forward.Heal(res / 350f);
                                        break;
                                    case "Whater":
                                        flag |= 8;
                                        break;
                                    case "Simurgh":
                                        ds = 0;
                                        // Puts a new instance of the unit's object 0 at this cell
                                        // and sets ds to 0.
                                        Tz3EnemyManager.InsertEnemy(Instantiate(Tz3PlayerManager.Forward.DemandMyObj(0)), num, false);
                                        break;
                                    case "Ovalizer":
                                        Tz3GridManager.SetCoreIrregal(num);
                                        break;
                                    case "Phoveziks":
                                        break;
                                    case "Vase":
                                        flag |= 16;
                                        break;
                                    case "Lene":
                                        break;
                                    case "Methia":
                                        ds = 0;
                                        Tz3EnemyManager.InsertEnemy(Instantiate(Tz3PlayerManager.Forward.DemandMyObj(0)), num, false);
                                        break;
                                    default:
                                        Debug.LogWarning("no chara!");
                                        break;
                                }
                            }
                            // Hit count and camera effects apply only when AttackEnemies returns
                            // true. A boosted hit adds a flash and a stronger shake.
                            if (enemyManager.AttackEnemies(num, damage, ref stun, flag, ds))
                            {
                                hit++;
                                info.SetHit(hit);
                                if (boost)
                                {
                                    Tz3CameraWork.Fader(new Color(1, 1, 1, 0.5f), 0.1f);
                                    Tz3CameraWork.Quake(0.15f);
                                    Sound2.PlaySE("skill", true);
                                }
                                else
                                {
                                    Tz3CameraWork.Quake(0.1f);
                                }
                                if (stun)
                                {
                                    // Two -1 entries are appended, and the RemoveLast below pops
                                    // one. For [a, b, c] on cell c this leaves [a, b, c, -1]: one
                                    // idle tick, then c is attacked again.
                                    node.Value.AddLast(-1);
                                    node.Value.AddLast(-1);
                                }
                                // Read by TutorialLoop. Nothing in this class sets it back to
                                // false.
                                enemyHit = true;
                            }
                        }
                        // Advances the runner only when the cell was handled. A cell that still
                        // holds an enemy stays for a later tick.
                        node.Value.RemoveLast();
                    }
                }
                else
                {
                    node.Value.RemoveLast();
                }
                // A finished runner calls RegistLine on its last cell to start the paths ending
                // there. node.Next is read before Remove. New runners are appended to runningLine,
                // so this same tick's walk reaches them.
                if (node.Value.Count == 0)
                {
                    LinkedListNode<LinkedList<int>> finished = node;
                    RegistLine(num);
                    node = node.Next;
                    runningLine.Remove(finished);
                    continue;
                }
                node = node.Next;
            }
            // Yields at least one frame, with double-click and cursor input still active, until
            // the tick pulse.
            do
            {
                ODCheck();
                CalcCursor(false);
                yield return null;
            } while (!Rez.GetPulse(16));
            canAtk = Rez.GetPulse(8);
        }
        // After the last runner, waits for one more Rez.GetPulse(8) and then drains deaths at the
        // last cell.
        while (!Rez.GetPulse(8))
        {
            ODCheck();
            yield return null;
        }
        while (true)
        {
            int res = enemyManager.DeathEnemy(memnum);
            if (res == -1)
            {
                break;
            }
        }
    }

    bool dragged;
    bool lineFixed;
    bool enemyHit;
    /// <summary>
    /// Set by ODWork and cleared by RunOD when pManager.OD ends.
    /// </summary>
    bool odRunning;

    /// <summary>
    /// Toggled by P in Update, which also sets Time.timeScale.
    /// </summary>
    bool pause;


    /// <summary>
    /// A scripted tutorial that alternates dialogue with drills: one drag, one fixed path, a timed
    /// attack, rounds until three paths fix in one, a practice enemy, then a full GameLoop, then
    /// MainMenu.
    /// </summary>
    IEnumerator TutorialLoop()
    {
        Tz3Factory.Caller("Tutorial");
        yield return new WaitForSeconds(1.25f);
        Actor stigma = Tz3PlayerManager.Forward.GetComponentInChildren<Actor>();
        Actor nISq = Tz3PlayerManager.Back.GetComponentInChildren<Actor>();
        stigma.sideMode = true;
        nISq.sideMode = true;
        stigma.rightMode = true;
        nISq.rightMode = true;
        yield return new WaitForSeconds(1.25f);
        stigma.Talk("はい汎用的人間記号の\nスティグマさんですよ",true);
        // Yields before testing, so the click that advanced the previous line is not read again on
        // the same frame.
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("おそらく汎用的ではない\n目玉物体の\nエンアイスクだが……", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("前置きはどうでもいい\nチュートリアルを始めようか", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ういすういす", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("最近どうもいろいろな個所で\n凹と目が＋なやつに\n出番取られ気味だし", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ここいらで俺らの存在感も\n主張しとかないとな！", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そういう格好良くない吐露は\nさておきだ……", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("はじめに断わっておくが\n相当ざっくらばんな解説になる\nそこは適当に汲んでくれ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("汲むのは俺じゃないけどなー\nまずはゲームのあらましかね", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そうだな\n一言で言ってしまえば", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("『点を線で結んで\u3000\n\u3000敵を殴るゲーム』\nとでも称しておく", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        Theater.TalkManager.Clear();
        yield return new WaitForSeconds(0.5f);
        stigma.Talk("おう！\n字面だとまるでわからん！", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("だろうな\nなので実践したほうが早い", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // A single core for the first drag drill.
        gManager.SetCore(1);
        yield return new WaitForSeconds(1f);
        stigma.Talk("グリッド上のフィールドに\n光が出てきた", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("点にマウスを合わせ\n適当にドラッグしようか", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // Ends once the button is released after CalcCursor accepted at least one cell.
        while (true)
        {
            CalcCursor(true);
            if (!Input.GetMouseButton(0) && dragged)
            {
                break;
            }
            yield return null;
        }
        stigma.Talk("線がのびたぜ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("うむ、では", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        gManager.SetCore(12);
        yield return new WaitForSeconds(1f);
        stigma.Talk("いっぱい出てきたな！", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("ああ、そして\n画面左に数字が並んでいる\n今は６が下に来ているな", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("画面左の歩数で\nいずれか２つの点を\nドラッグで結ぶんだ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // Ends when CalcCursor fixes a path.
        while (true)
        {
            CalcCursor(true);
            if (lineFixed)
            {
                break;
            }
            yield return null;
        }
        stigma.Talk("お、なんかカチッて感じに\nはまりましたよ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("線が成立したということだ\nそして一定時間が経つと……",true);
        // A fixed 4-second countdown that only recolours the paths. CalcCursor is not called, so
        // no paths can be added.
        bombTimer = 4;
        while (bombTimer > 0)
        {
            if (Rez.GetPulse(1))
            {
                Rez.PlaySE("InBomb");
            }
            foreach (List<int> i in kisekis)
            {
                gManager.Set(i, bombTimer < 1.5f ? 3 : 2);
            }
            yield return null;
            bombTimer -= Time.deltaTime;
        }
        yield return StartCoroutine(AttackWork());
        Rez.SetTask("Finish", 1, 999);
        Eraser();
        yield return new WaitForSeconds(1f);
        nISq.Talk("光が走って消える\nこれが基本操作だな", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ふーむ\nそれはわかったが", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("成立したら消えるまでは\n待ち時間なのか？\n退屈だな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そんなわけはないな\n線は消えるまでの間\n次々継ぎ足すことが出来る", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("継ぎ足すって所がポイントだな\n別の独立した線を\n新たに作ることは出来ない", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("また、１回のドラッグで\n方向を変えられるのは\n二カ所までだ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("あまりジグザグな線は\n引けない", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("割と制約があるのだね", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("まあ適当に練習するがいい\nとりあえずは２回程度\n継ぎ足してみようか", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // loop counts rounds that fell short. A round passes with 3 or more fixed paths, and 6 or
        // more also sets skilled.
        bool drillDone = false;
        bool skilled = false;
        int loop = 0;
        while (true)
        {
            tcount = 0;
            gManager.SetCore(12);
            phase = Phase.Free;
            bombCombo = 0;
            // CalcCursor sets Lock when the first path fixes, which ends the Free wait.
            while (phase == Phase.Free)
            {
                CalcCursor(true);
                yield return null;
            }
            bombTimer = 4;
            while (bombTimer > 0)
            {
                if (Rez.GetPulse(1))
                {
                    Rez.PlaySE("InBomb");
                }
                CalcCursor(false);
                yield return null;
                bombTimer -= Time.deltaTime;
            }
            yield return StartCoroutine(AttackWork());
            if (tcount >= 3)
            {
                drillDone = true;
            }
            if (tcount >= 6)
            {
                skilled = true;
            }
            bWalker.ComboEnd();
            Rez.SetTask("Finish", 1, 999);
            Eraser();
            yield return new WaitForSeconds(0.7f);
            if (drillDone)
            {
                break;
            }
            ++loop;
        }
        // Picks one of three closing lines: none failed, one or two failed, or three or more
        // failed.
        if (loop == 0)
        {
            stigma.Talk("楽勝だな",true);
        }else if (loop < 3)
        {
            stigma.Talk("うむ、なんとかできた", true);
        }else
        {
            stigma.Talk("手間取ったな", true);
        }
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        if (skilled)
        {
            nISq.Talk("ああ……というか繋げすぎだ",true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("これプレイヤー\n絶対手馴れてる奴だろ",true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            stigma.Talk("でしょうねー",true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
        }else
        {
            nISq.Talk("慣れれば次々足せるように\nなるだろうよ", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
        }
        nISq.Talk("さて、次にエネミーが登場する",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("そういえば\n敵と戦うゲームって\n言っていた",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("というわけで\nエネミー登場だ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // One practice enemy at column 3, row 3.
        Tz3EnData kore = new Tz3EnData();
        kore.x = 3;
        kore.y = 3;
        kore.code = "PracNorterm";
        enemyManager.FixPop(kore);
        yield return new WaitForSeconds(1.5f);
        stigma.Talk("……ノルテームさん\nなにやっとんすか",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("練習用エネミー役を\n快く引き受けてくれた",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("さいですか……",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("では攻撃の仕方だが\n先程線の引き方は覚えたな？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("あいあい、それで？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("線で敵を轢き殺す",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("なんと物騒な表現を……",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("解りやすい表現に\n越した事は無いだろう\nさっさとやれ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("なげやりっすなあ……",true);
        // The enemy takes its opening turn before the practice rounds, as in GameLoop.
        yield return StartCoroutine(enemyManager.TurnEnemy(true));
        // Repeats rounds until a path hits the enemy. loop keeps counting from the earlier drill.
        while (true)
        {
            gManager.SetCore(12);
            phase = Phase.Free;
            bombCombo = 0;
            while (phase == Phase.Free)
            {
                CalcCursor(true);
                yield return null;
            }
            bombTimer = 4;
            while (bombTimer > 0)
            {
                if (Rez.GetPulse(1))
                {
                    Rez.PlaySE("InBomb");
                }
                CalcCursor(false);
                yield return null;
                bombTimer -= Time.deltaTime;
            }
            yield return StartCoroutine(AttackWork());
            bWalker.ComboEnd();
            Rez.SetTask("Finish", 1, 999);
            Eraser();
            yield return new WaitForSeconds(0.7f);
            if (enemyHit)
            {
                break;
            }
            ++loop;
        }
        // A single round that wiped the enemy ends the tutorial early with a fade to MainMenu.
        if (enemyManager.isEliminated)
        {
            stigma.Talk("THE☆一撃", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("…………", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("……つまるところ\n今操作しているのは\n絶対に初心者ではなく", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("チュートリアルなんぞ\n必要ない奴という事だな？", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            stigma.Talk("だろうねー", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("…………", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("……チュートリアルは終了だ", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            nISq.Talk("熟練者はとっとと\n高難度ステージにでも挑んでろ\n以上", true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            stigma.Talk("チュートリアルが\n中途終わるだとぅ！？",true);
            do { yield return null; } while (!Input.GetMouseButtonDown(0));
            FadeOuter.Demand();
            yield return new WaitForSeconds(1.5f);
            Application.LoadLevel("MainMenu");
            yield break;
        }
        nISq.Talk("OK、攻撃方法は覚えたな\nその調子で次々と\n轢殺すれば良い",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("尚、長い線であれば\nあるほど威力が上がる\n覚えておけ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("引き続き攻撃していこう\nここからは相手も行動する",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("もたもたしてると\nデコピンが飛んでくるぞ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("お、おう\n（「何」でデコピン\u3000\n\u3000されるんだ……？）",true);
        // Starts the enemy manager before GameLoop, the same order MasterLoop uses.
        enemyManager.Run();
        yield return StartCoroutine(GameLoop());
        stigma.Talk("ノルさん撃沈しました！",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("無論微塵も\n本気ではないがな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("実際は複数の敵が出てくるし\nこちらが喰らうダメージとて\n大きいからな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("手加減するノルさん\nマジ紳士",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("操作説明は以上だ\n基本的にはこれで次々と\n敵を倒していくゲームだな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("他にも２ユニットによる\n交代制とか……",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("ドロップアイテムとか……\nODシステムやら……",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("細かい仕様は挙げれば\nキリがないが……", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ちょいまち\nいきなりそんなに\n覚えられんよ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("うむ、実際\n序盤はあまりに意識しなくても\n問題ないだろうよ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("慣れてきた時に\n色々と調べていけば良い", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そんなわけで\nチュートリアルは終わりだ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("もう俺らの出番が\n終わってしまったのか", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("何、本番でも最初に使えるのは\n俺ら２名になる", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("プレイヤーには俺らを\n使いこなしてくれることを\n期待しようか", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("では本番でまた会いましょう\nしーや！", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        FadeOuter.Demand();
        yield return new WaitForSeconds(1.5f);
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// A scripted second tutorial covering swapping, boost and overdrive. It ends with a forced hit
    /// that leads into GameOver and MainMenu.
    /// </summary>
    IEnumerator TutorialLoop2()
    {
        #region stegma1
        // Cleared first because the static value may still be true from an earlier scene.
        playerDamaged = false;
        Tz3Factory.Caller("Tutorial");
        yield return new WaitForSeconds(1.25f);
        Actor stigma = Tz3PlayerManager.Forward.GetComponentInChildren<Actor>();
        Actor nISq = Tz3PlayerManager.Back.GetComponentInChildren<Actor>();
        stigma.sideMode = true;
        nISq.sideMode = true;
        stigma.rightMode = true;
        nISq.rightMode = true;
        yield return new WaitForSeconds(1.25f);
        stigma.Talk("なんと応用編です", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("応用、というか\n前のチュートリアルで\n省いたところだな", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("では早速頼みますぜ\nエンちゃん",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("うむ、頼まれた",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("さて、当初から\n俺らは上下に並んでいるが", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("まさか俺が\nここで解説する為だけに\n存在しているわけではない", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ああ、お前も操作できる\nそういう事だろ？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そうだ\n正確には「交代」できる", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("操作は極めて単純だ\nマウスの右ボタンを\n長押しすればいい", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("早速やってみましょうかね",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0)); 
        #endregion
        #region eno1
        // Waits for a real swap: the right button held 0.2 seconds, as PartyControl checks.
        while (!swapped)
        {
            PartyControl();
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        nISq.Talk("交代、俺が前に出た",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("簡単だね",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ところでこれは\n何時でもできるのかな？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("何時でも、ではないな\n画面上に線を引く前に\n限定される", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("要は攻撃準備に入ったら\nその攻撃を終えるまでは\n交代出来ないという事だ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そしてこれは\n当然相手の攻撃をも\n喰らう可能性を", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("考慮しなければならない\nという事でもある", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("殴られる覚悟が\nあるやつだけが\n殴る権利を持つ！", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("まあ……そういう事だ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("尚、控えに入ったものは\n少しずつ体力が回復する", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("体力減ってきたら\n相方に頑張ってもらって\n自分は休めと",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("概ねその通りだ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("最も、先に進めば\n「控えなら絶対安全」でも\nなくなってくるがな……", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("怖いね",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("それと、これも\n当然といえば当然だが",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("前に出てる奴が\n倒れたら強制交代だ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("一回倒れたら\nもう蘇らないのか？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("一定時間、もしくは\nそのフェイズを突破したら\n復活する", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("最も、体力が\n極僅かな状態でだが……", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ふーむ\nしかし説明が続くね\nチュートリアルだというのに",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("そうだ！ここで\n敵の攻撃喰らい続けて",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("強制交代するの\n試してみようぜ！",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // Two Change calls between dialogue lines swap the units and then swap them back.
        pManager.Change();
        nISq.Talk("なるほど\nそれもそうだな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        pManager.Change();
        stigma.Talk(" こらこら\n勝手に操作するのは\nよくないよ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        Theater.TalkManager.Clear();
        yield return new WaitForSeconds(1f);
        #endregion
        #region stegma2
        nISq.Talk("では、次に\nブーストとODの説明だ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("平然とスルーする\n目玉の図", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0)); 
        #endregion
        #region eno2
        nISq.Talk("ブーストとODはODゲージ……\n俺の下にある黄色いゲージを\n使用した強力な行動だ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("それぞれのユニットが\n独自のものを持つ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("俺らの最大の\n個性ともいえるな", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        Tz3EnData kore = new Tz3EnData();
        kore.x = 3;
        kore.y = 3;
        kore.code = "PracNorterm2";
        enemyManager.FixPop(kore);
        nISq.Talk("早速、再びノルテーム氏に\n出てきてもらってだ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        #endregion
        #region eno3
        stigma.Talk("ちょいまち",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("何だ？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("何でおまえがやるんだ？\n美味しいとこ取りか？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("……ああ、それには\nれっきとした理由がある",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("何だよ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("……お前のそれより\n俺のそれの方が\n視覚的にわかりやすい",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("……反論できないので\nどうぞ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("フォローしておくと\nお前のそれも\n使いやすさは格別だよな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("……どうも",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("では、実践だが……これは本来\nODゲージの消費を伴う行動だ\n連発はできない", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("なので、今回に限っては特別に\nターン毎に全回復する\n仕様になっている", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("今回だけの使いたい放題！\nですか",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("うむ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("さて、ブーストについてだが\nこれは通常攻撃時に\n追加効果を加えるものだ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("一回の発動で\nゲージを10%消費する",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("これも交代同様、操作は単純だ\n攻撃時に右マウスボタンを\n推しっぱなしにすればよい", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("通常黄色だった線が\n赤色になるのが目印だ", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("ではブーストを伴って\nノルテームを攻撃してみるか",true);
        // Each round refills skill by 400 and sets Run before AttackWork, so a held right button
        // can show code 4 and fire a boost.
        yield return StartCoroutine(enemyManager.TurnEnemy(true));
        while (true)
        {
            gManager.SetCore(12);
            pManager.AddSkill(400);
            phase = Phase.Free;
            bombCombo = 0;
            while (phase == Phase.Free)
            {
                CalcCursor(true);
                yield return null;
            }
            bombTimer = 4;
            while (bombTimer > 0)
            {
                if (Rez.GetPulse(1))
                {
                    Rez.PlaySE("InBomb");
                }
                CalcCursor(false);
                yield return null;
                bombTimer -= Time.deltaTime;
            }
            phase = Phase.Run;
            yield return StartCoroutine(AttackWork());
            Rez.SetTask("Finish", 1, 999);
            bWalker.ComboEnd();
            Eraser();
            yield return new WaitForSeconds(0.7f);
            // boosted is set only when a boost actually fired during AttackWork.
            if (boosted)
            {
                break;
            }
        }
        stigma.Talk("ほーう\nなんか物体を出しながら\n攻撃したな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("俺のブースト「物体強襲」だ\n……ゲーム中で名前を\n確認する術はないが",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("十字状に追加攻撃が発生する", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("線の上以外にも\n攻撃できるのが良いね",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("線で捉え損ねた敵に\n対してもこれで攻撃を\n加えることも可能だな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ちなみに俺のブーストは\nダメージを２倍にするもの",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("確かに一見した\n解りやすさはないからね……", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("まあ、先ほど言った通り\nこれはユニット毎に\nユニークなものだ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("詳しくは各ユニットの\n解説でも見ればよいさ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("で、最後にODだがこれは\n簡単に言えば「切り札」だな", true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("ゲージを50%消費するが\n相応の効果はある",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        #endregion
        #region Eno4
        // Eight practice enemies spread around the board by TSummon.
        TSummon(1, 1);
        TSummon(6, 1);
        TSummon(6, 6);
        TSummon(1, 6);
        TSummon(1, 3);
        TSummon(4, 1);
        TSummon(6, 4);
        TSummon(3, 6);
        stigma.Talk("わーお\nいっぱい出てきたな！",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("熟練者なら\nこれでもいなせてしまうが\n駆け出しにはそうもいかんな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("そこで俺のODを使う\n使い方は\n「左でダブルクリック」だ",true);
        // Refills skill every frame, so the double-click always has enough to start an overdrive.
        yield return StartCoroutine(enemyManager.TurnEnemy(true));
        while (true)
        {
            pManager.AddSkill(400);
            if (ODCheck() || oding)
            {
                yield return StartCoroutine(ODWork());
            }
            // Ends once an overdrive has started (odStarted) and the left button is released.
            if (!Input.GetMouseButton(0) && odStarted)
            {
                break;
            }
            yield return null;
        }
        stigma.Talk("見事な殲滅",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("まあ、本当はこいつら\nこんなに体力低くないがな……",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("俺のODは見ての通り\n敵全体を攻撃するものだ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("しかしダメージは\n40と出ていたね\nあまり高くはないね？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("俺のODに関しては\n相手を確実に妨害できる\n効果の方が重要だな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("ちなみに俺のODは……\n意外と説明が難しいんだよな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("一言で言ってしまえば\n「強力なカウンター」\nなんだけど",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("お前のODに関しては\n実際に使えば解るだろうな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("さて、今回のチュートリアルは\nこんな所か？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("うむ、説明としては\n十分だと思うが……",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("が？",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("やっぱり\n死ぬところも試そうぜ！",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("お前が引き受けて\nくれるなら構わないが",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("……わかった、こうしよう",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("これからノルさんが\n即死の攻撃を放つ",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("しかしその間プレイヤーは\n俺らを交代できる",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("さあ勝負しようじゃないか\nエンちゃん",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        nISq.Talk("成程、面白くはあるな",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        stigma.Talk("というわけで\nプレイヤーよ！\n犠牲者を選ぶがよい！",true);
        do { yield return null; } while (!Input.GetMouseButtonDown(0));
        // Lets the enemy act, while PartyControl keeps swapping available until playerDamaged is
        // raised.
        enemyManager.Run();
        // playerDamaged is a static flag the player manager sets when an enemy attack gets through.
        // Swapping stays possible until it is set.
        while (!playerDamaged)
        {
            PartyControl();
            yield return null;
        }
        // Picks the closing dialogue by which unit's Actor is at the front when the hit lands.
        if (Tz3PlayerManager.Forward.GetComponentInChildren<Actor>() == nISq)
        {
            stigma.Talk("どうだ毒舌目玉よ\nこれが結果だ\nこれが人望と言うものだよ", true);
            yield return new WaitForSeconds(3f);
            nISq.Talk("……まあそれは\nどうということもないがな", true);
            yield return new WaitForSeconds(2.5f);
            stigma.Talk("はははは\n負け惜しみはやめたまえ", true);
            yield return new WaitForSeconds(2f);
            nISq.Talk("…………\n君はノルテームの様子を", true);
            yield return new WaitForSeconds(2f);
            nISq.Talk("今一度確認するのが\n良いのではないかな", true);
            yield return new WaitForSeconds(2.5f);
            stigma.Talk("えー？", true);
            yield return new WaitForSeconds(2f);
            stigma.Talk("あー", true);
            yield return new WaitForSeconds(1f);
            stigma.Talk("なるほど、こういうオｔ", true);
            yield return new WaitForSeconds(1.5f);
        }else
        {
            nISq.Talk("おやおや口ほどにもない", true);
            yield return new WaitForSeconds(2f);
            nISq.Talk("失礼、君はそもそも\n顔がないな", true);
            yield return new WaitForSeconds(2f);
            stigma.Talk("ぐぬぅ、俺の人望が\nてめえのそれに劣るだと……？", true);
            yield return new WaitForSeconds(3f);
            nISq.Talk("……気に病む事は無い\nこれはただの猶予の違いに\n過ぎないのだからな", true);
            yield return new WaitForSeconds(4f);
            stigma.Talk("猶予……", true);
            yield return new WaitForSeconds(2f);
            stigma.Talk("…………あー、ノルさーん？", true);
            yield return new WaitForSeconds(2f);
            nISq.Talk("案ずるが良い\nこれは想定された\n結末と言う物ｄ", true);
            yield return new WaitForSeconds(1.5f);
        }
        
        Theater.TalkManager.Clear();
        yield return new WaitForSeconds(1.25f);
        // GameOver finishes by loading MainMenu.
        yield return StartCoroutine(GameOver());
        #endregion
    }

    /// <summary>
    /// Pops a PracBlueThing enemy at cell (x, y) with item set to -3.
    /// </summary>
    private void TSummon(int x, int y)
    {
        Tz3EnData kore = new Tz3EnData();
        kore.x = x;
        kore.y = y;
        kore.item = -3;
        kore.code = "PracBlueThing";
        enemyManager.FixPop(kore);
    }
}
