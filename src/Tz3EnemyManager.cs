/*
 * Keeps the live list of enemies and item objects on a 9 by 9 board, where a cell index is y*9+x,
 * and drives them. A coroutine started by Run charges every entry each frame, then lets the first
 * filled enemy run its progress and move work; it pauses while run is false and skips the work
 * step while _lock is set. Attacks map pattern offsets onto cells, hit-test each entry and queue
 * delayed damage. DeathEnemy removes dead entries and drops items from a shared counter, and
 * EnemyMove places an entry on a random free rectangle within its reach. Static members go through
 * the instance recorded in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tz3EnemyManager : MonoBehaviour {
    /// <summary>
    /// Set in Start; every static member reads through it, so none works before Start has run.
    /// </summary>
    static Tz3EnemyManager self;
    [SerializeField] GameObject shieldOrg;
    [SerializeField] Tz3MainSystem main;
    [SerializeField] Tz3Enemy[] itemOrgs;
    [SerializeField]Tz3EnemyLifebar lifeBarOrg;
    /// <summary>
    /// While true, MainMethod still charges entries each frame but skips the work step.
    /// </summary>
    [HideInInspector] public bool _lock;
    /// <summary>
    /// Cleared while an enemy's work coroutines run, and set again after a frame in which no filled
    /// enemy was found.
    /// </summary>
    [HideInInspector] public bool allFree;
    /// <summary>
    /// Entries whose IsEnemy is false, such as items, are ignored; an empty list gives true.
    /// </summary>
    public bool isEliminated {
        get {
            foreach (var item in enemies) {
                if (item.IsEnemy) return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Cleared by TurnEnemy for its duration so that MainMethod idles until the turn ends.
    /// </summary>
    bool run;
    /// <summary>
    /// Bag of item kinds 0 to 3, drawn without replacement by PopStack.
    /// </summary>
    LinkedList<int> itemStack = new LinkedList<int>();
    LinkedList<Tz3Enemy> enemies = new LinkedList<Tz3Enemy>();
    /// <summary>
    /// Each dead enemy adds its haveItem, plus 4 when greed is set; each full 4 points become one
    /// drop in DeathEnemy.
    /// </summary>
    int itemcounter;
    public static int nokori {
        get {
            int ret = 0;
            foreach (var item in self.enemies) {
                if (item.IsEnemy) ++ret;
            }
            return ret;
        }
    }
    void Start() {
        self = this;
    }
    public void Run() {
        StartCoroutine("MainMethod");
    }
    public static void CallEnemyMove(Tz3Enemy kare,bool once) {
        self.EnemyMove(kare,once);
    }
    public static int AttackerCall(int num, Tz3Attacker kore) {
        return self._AttackerCall(num, kore);
    }

    public static void AttackerCallAll(int damage, int dshield) {
        self._AttackerCallAll(damage, dshield);
    }

    /// <summary>
    /// Hits every real enemy with the same damage and passes -1 as the cell, so the hit is not tied
    /// to any position.
    /// </summary>
    void _AttackerCallAll(int damage, int dshield) {
        foreach (var item in enemies) {
            if (!item.IsEnemy) continue;
            item.Damage(damage, -1, 0, dshield, false, true);
        }
    }

    /// <summary>
    /// Only entries that carry an Ozo component are changed.
    /// </summary>
    public static void OzoEternal() {
        foreach (var item in self.enemies) {
            var ozo = item.GetComponent<Ozo>();
            if (ozo == null) continue;
            ozo.Eternal = true;
        }
    }

    /// <summary>
    /// num is the origin cell, and each offset in kore.ptss is added to its column and row; offsets
    /// that fall off the board are skipped. For example, num 40 (x 4, y 4) with offset (-1, 1)
    /// gives cell 5*9+3 = 48. Each target hit by any offset gets a single delayed damage call, at
    /// the hitting cell with the smallest delay. The return value sums the unmultiplied kore.damage
    /// once per target hit.
    /// </summary>
    int _AttackerCall(int num, Tz3Attacker kore) {
        int plus = 0;
        bool critical = false;
        foreach (var item in enemies) {
            int hitCell = -1;
            float hitDelay = 0;
            bool hit = false;
            foreach (var subitem in kore.ptss) {
                int cx = num % 9 + subitem.x;
                int cy = num / 9 + subitem.y;
                if (cx < 0 || cy < 0 || cx >= 9 || cy >= 9) continue;
                int cell = cy * 9 + cx;
                // Non-enemies can be hit only if they carry Ozo, so plain items are passed over.
                if(!item.IsEnemy && item.GetComponent<Ozo>()==null) continue;
                if (item.CheckHit(cell, out critical)) {
                    hit = true;
                    // Strict comparison, so on equal delays the first offset that hit is kept.
                    if (hitCell == -1 || hitDelay > subitem.d) {
                        hitCell = cell;
                        hitDelay = subitem.d;
                    }
                }
            }
            if (hit) {
                plus += kore.damage;
                // critical holds the value from the last CheckHit call for this target, and when
                // true it multiplies both damage and shield by 4.
                StartCoroutine(item.DamageDelay(kore.damage * ((critical) ? 4 : 1), hitCell, 0, kore.shield * ((critical) ? 4 : 1), hitDelay));
            }
        }
        return plus;
    }

    /// <summary>
    /// Refills with whole sets of 0 to 3 until at least 8 entries remain, then removes one at
    /// random. An empty bag gets two sets, which makes 8; a bag of 7 gets one more set, which makes
    /// 11.
    /// </summary>
    int PopStack() {
        while (itemStack.Count < 8) {
            for (int i = 0; i < 4; ++i) {
                itemStack.AddLast(i);
            }
        }
        int count = itemStack.Count;
        int pick = Random.Range(0, count);
        var node = itemStack.First;
        for (int i = 0; i < pick; ++i) node = node.Next;
        int ret = node.Value;
        itemStack.Remove(node);
        return ret;

    }

    /// <summary>
    /// Marks the cells that the entry may reach and that no other entry covers, where kare itself
    /// and its children do not block. It then collects every top-left position where the whole w by
    /// h rectangle fits. outerCandidate also drops the border ring unless kare.outer is set, and
    /// spots from it are preferred over those from innerCandidate.
    /// </summary>
    void EnemyMove(Tz3Enemy kare,bool once) {

       bool[] outerCandidate = new bool[81];
        bool[] innerCandidate = new bool[81];
         List<int> outerSpots = new List<int>();
        List<int> innerSpots = new List<int>();
        int freeCount = 0;
        for (int cx = 0; cx < 9; cx++) {
            for (int cy = 0; cy < 9; cy++) {
                int cell = cy * 9 + cx;
                int rx = (cx - kare.x);
                // Distance is measured from the rectangle, not its corner. With x 2 and w 2, cx 3
                // gives 1-2+1 = 0, which lies inside the footprint, and cx 4 gives 1. Cells to the
                // left or above keep their plain negative offset.
                if (rx > 0) rx = Mathf.Max(rx - kare.w + 1, 0);
                int ry = (cy - kare.y);
                if (ry > 0) ry = Mathf.Max(ry - kare.h + 1, 0);
                // For example, with moveMax 1 the limit is 2.25, so the diagonal (1, 1) with a sum
                // of 2 is reachable but (2, 0) with 4 is not. When once is true, reach is ignored.
                if (!once && rx * rx + ry * ry > (kare.moveMax + 0.5f) * (kare.moveMax + 0.5f)) continue;

                if (kare.outer || ((cx != 0 && cx < 8) && (cy != 0 && cy < 8))) {
                    outerCandidate[cell] = true;
                }

                innerCandidate[cell] = true;
                foreach (var item in enemies) {
                    bool isChild = false;
                    if (item == kare) {//if same
                        continue;
                    }
                    foreach (var subitem in kare.children) {//if child
                        if (subitem == item) isChild = true;
                    }
                    if (isChild) continue;
                    if (item.CheckRect(cell)) {
                        outerCandidate[cell] = false;
                        innerCandidate[cell] = false;
                        break;
                    }
                }
            }
        }
        // The bounds keep the rectangle on the board; with h 2, top runs from 0 to 7.
        for (int top = 0; top < 9 - kare.h + 1; top++) {
            for (int left = 0; left < 9 - kare.w + 1; left++) {
                bool outerFits = true;
                bool innerFits = true;
                for (int dy = 0; dy < kare.h; dy++) {
                    for (int dx = 0; dx < kare.w; dx++) {
                        int cell = (top + dy) * 9 + (left + dx);
                        if (!outerCandidate[cell]) outerFits = false;
                        if (!innerCandidate[cell]) innerFits = false;
                    }
                }
                if (outerFits)outerSpots.Add(top * 9 + left);
                if (innerFits) innerSpots.Add(top * 9 + left);
            }
        }
        // With no spot even allowing border cells, the enemy stays where it is. freeCount only feeds
        // the log.
        if (innerSpots.Count == 0) {
            for (int i = 1; i < 8; i++) {
                for (int j = 1; j < 8; j++) {
                    if (outerCandidate[j * 9 + i]) freeCount++;
                }
            }
            Debug.Log(kare.name + " warning: space is too narrow : " + freeCount);
            return;
        }
        // Falls back to spots that may touch the border only when no spot from the preferred set
        // exists.
        if (outerSpots.Count == 0) {
            Debug.Log(kare.name + " use can3. ");
            kare.SetXY(innerSpots[Random.Range(0, innerSpots.Count)],once);
            
        } else {
            kare.SetXY(outerSpots[Random.Range(0, outerSpots.Count)],once);
        }
    }

    /// <summary>
    /// Plays the break-up effect, adds the entry's drop points, then destroys the object and
    /// unlinks it from the list. Null input is ignored.
    /// </summary>
    void Death(Tz3Enemy kore) {
        if (kore == null || kore.gameObject == null)return;
        Tz3Factory.EnemyDead(kore);
        // For example, haveItem 1 with greed adds 5.
        itemcounter += kore.haveItem+((kore.greed)?4:0);
        Destroy(kore.gameObject);
        enemies.Remove(kore);
    }

    /// <summary>
    /// Handles at most one dead entry per call and returns its defeatPoint cell, or -1 when no
    /// entry is dead.
    /// </summary>
    public int DeathEnemy(int recentNum) {
        for (var node = enemies.First; node != null; node = node.Next) {
            if (node.Value.isDead) {
                var dNode = node;
                node = node.Next;
                var cor = dNode.Value.defeatPoint;

               
                // A real enemy takes its children down with it and may trigger drops; an item is
                // only destroyed and unlinked.
                if (dNode.Value.IsEnemy) {
                    Sound2.PlaySE("defeat", true);
                    Sound2.PlaySE("bomblight", true);
                   foreach (var item in dNode.Value.children) {
                        Death(item);
                    }
                    Death(dNode.Value);

                    // For example, a counter of 9 gives two drops and leaves 1, which carries over
                    // to later deaths.
                    while (itemcounter > 3) {
                        ItemDrop(cor,false);
                        itemcounter -= 4;
                    }
                } else {
                    Destroy(dNode.Value.gameObject);
                    enemies.Remove(dNode);
                }

                return cor;
            }
        }
        return -1;
    }

    /// <summary>
    /// Awaits each entry's TurnCheck in list order, or on the first turn only clears birth. It
    /// removes dead entries and moves those with TurnMove, but not on the first turn. MainMethod is
    /// paused until the walk finishes.
    /// </summary>
    public IEnumerator TurnEnemy(bool first=false) {
        run = false;
        var node = enemies.First;
        while (node != null) {
            var item = node.Value;
            if (!first) {
                yield return StartCoroutine(item.TurnCheck());
            }else {
                item.birth = false;
            }
            if (node.Value.isDead) {
                /* 削除 */
               var dNode = node;
                // The next node is taken before removal so that the walk can continue.
                node = node.Next;
                Destroy(dNode.Value.gameObject);
                enemies.Remove(dNode);
                continue;
            }
            // Moves happen in list order, so positions already changed this turn block later
            // entries.
            if(!first && item.TurnMove)
            EnemyMove(item, false);
            node = node.Next;
         }
        run = true;
    }

    /// <summary>
    /// True if any entry's hit test covers the cell; the critical flag is discarded.
    /// </summary>
    public bool CheckEnemies(int num) {
        bool touched;
        foreach (var item in enemies) {
            if (item.CheckHit(num, out touched)) return true;
        }
        return false;
    }

    /// <summary>
    /// Every entry covering num takes damage. A touched hit plays a sound and multiplies both
    /// damage and shield by 4. stun is only ever set, never cleared, here. The return value is true
    /// if at least one hit entry has birth cleared.
    /// </summary>
    public bool AttackEnemies(int num, int damage, ref bool stun, int flag, int bShield) {
        bool touched;
        bool landed = false;
        foreach (var item in enemies) {
            if (item.CheckHit(num,out touched)) {
                if (touched) {
                    Sound2.PlaySE("decide", true);
                }
                if (item.Damage(damage * ((touched) ? 4 : 1), num, flag, bShield * ((touched) ? 4 : 1),false)) {
                    stun = true;
                }
                if (!item.birth) landed = true;
            }
        }
        return landed;
    }

    /// <summary>
    /// Spawns max(1, c) copies of the prefab loaded from Resources at Enemies/ plus code, so c 0
    /// still spawns one. Each copy gets a lifebar, and a shield when firstArmor is above -10.
    /// </summary>
    public void FixPop(Tz3EnData kore) {
        for (int i = 0; i < Mathf.Max(1,kore.c); i++) {
            var enemy = Instantiate( Resources.Load("Enemies/" + kore.code)as GameObject ).GetComponent<Tz3Enemy>();
            enemy.transform.SetParent(transform);
            enemy.transform.localScale = new Vector3(1, 1, 1);
            enemy.gameObject.SetActive(true);
            enemy.haveItem = kore.item;
            enemy.SetXY(kore.x + kore.y * 9, true);
            // With r set, each copy is relocated with reach ignored. Copies added earlier already
            // sit in the list and block it, so the copies spread out.
            if (kore.r) EnemyMove(enemy, true);
            enemies.AddLast(enemy);

            var bar = Instantiate(lifeBarOrg);
            enemy.SetLifebar(bar);

            if(enemy.firstArmor>-10) {
                var shield = Instantiate(shieldOrg);
                enemy.SetShield(shield);
            }
        }
    }

    /// <summary>
    /// isFix forces kind 1; otherwise the kind comes from the bag. The drop starts on orgNum and is
    /// then moved within reach, or for a fixed drop only has birth cleared.
    /// </summary>
    void ItemDrop(int orgNum,bool isFix=false) {
        int kind;
        if (isFix) kind = 1;
        else kind = PopStack();
        
        Tz3Enemy item = Instantiate( itemOrgs[kind]).GetComponent<Tz3Enemy>();
        item.transform.SetParent(transform);
        item.transform.localScale = new Vector3(1, 1, 1);
        item.gameObject.SetActive(true);
        item.SetXY(orgNum, true);
        if(!isFix)EnemyMove(item, false);
        else  item.birth = false;
        enemies.AddLast(item);
        item.SetLifebar(Instantiate(lifeBarOrg));
    }

    /* ----------------------- */

    IEnumerator MainMethod() {
        run = true;
        // Each pass charges every entry, waits a frame, then runs the work of at most one filled
        // enemy to completion before the next pass, so enemies act one at a time.
        while (true) {
            if (!run) {
                yield return null;
                continue;
            }
            foreach (var item in enemies) {
                item.Charge();
            }
            yield return null;
            if (_lock) continue;
            bool worked = false;
            foreach (var item in enemies) {
                if (item.isFill&&item.IsEnemy) {
                    allFree = false;
                    yield return StartCoroutine(item.ProgressWork());
                    yield return StartCoroutine(item.MoveWork());
                    worked = true;
                    break;
                }
            }
            if (worked) continue;
            allFree = true;
        }
    }

    /// <summary>
    /// Removes every non-enemy entry and fires a 3 by 3 blast on each removed entry's cell, with a
    /// random value from 128 to 383 and 8 passed to the attacker.
    /// </summary>
    public static void TurnToMalice() {
        var cells = new List<int>();
        // Nodes are collected first and removed afterwards so that the list is not changed while
        // it is being walked.
        var items = new List<LinkedListNode<Tz3Enemy>>();
        for (var node = self.enemies.First; node != null; node = node.Next) {
            if (!node.Value.IsEnemy) {
                cells.Add(node.Value.y * 9 + node.Value.x);
                items.Add(node);
            }
        }

        foreach (var item in items) {
            Destroy(item.Value.gameObject);
            self.enemies.Remove(item);
        }
        Pts[] blast = new Pts[9];
        int ptr = 0;
        // Builds the nine combinations of -1, 0 and 1 with zero delay.
        for (int i = -1; i < 2; i++) {
            for (int j = -1; j < 2; j++) {
                blast[ptr++] = new Pts(i, j, 0);
            }
        }

        // The items are already gone, so the blasts reach only real enemies and Ozo carriers.
        foreach (var item in cells) {
            AttackerCall(item, new Tz3Attacker(blast,Random.Range(0,256)+128,8));
        }
    }

    /// <summary>
    /// Flashes the screen, plays a sound and heals every entry, items included.
    /// </summary>
    public static void AllHeal(float ryo) {
        Tz3CameraWork.Fader(new Color(1, 0.5f, 1, 0.5f), 0.3f);
        Sound2.PlaySE("good", true);
        foreach (var item in self.enemies) {
            item.Heal(ryo);
        }
    }

    /// <summary>
    /// Unlike FixPop, the spawn gets a shield every time and has birth cleared at once; the new
    /// entry is returned to the caller.
    /// </summary>
    public static Tz3Enemy Summon(int orgNum,GameObject kore) {
        var enemy = Instantiate(kore).GetComponent<Tz3Enemy>();
        enemy.transform.SetParent(self.transform);
        enemy.transform.localScale = new Vector3(1, 1, 1);
        enemy.gameObject.SetActive(true);
        enemy.SetXY(orgNum, true);
        enemy.birth = false;
        self.enemies.AddLast(enemy);
        enemy.SetLifebar(Instantiate(self.lifeBarOrg));
        enemy.SetShield(Instantiate(self.shieldOrg));
        return enemy;
    }

    /// <summary>
    /// Adopts an existing object instead of instantiating one; it gets a shield but no lifebar, and
    /// move relocates it with reach ignored.
    /// </summary>
    public static void InsertEnemy(Tz3Enemy kore,int num,bool move=false) {
        kore.transform.SetParent(self.transform);
        kore.SetXY(num,true);
        kore.transform.localScale = Vector3.one;
        kore.gameObject.SetActive(true);
        self.enemies.AddLast(kore);
        if (move)
            self.EnemyMove(kore, true);
        kore.SetShield( Instantiate(self.shieldOrg));
    }
}
