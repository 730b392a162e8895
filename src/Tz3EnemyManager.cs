using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns every live board object, enemies and dropped items alike, in one linked list, and reaches
/// them through a static self set in Start, so static calls before Start see null.
/// </summary>
public class Tz3EnemyManager : MonoBehaviour {
    static Tz3EnemyManager self;
    [SerializeField] GameObject shieldOrg;
    [SerializeField] Tz3MainSystem main;
    [SerializeField] Tz3Enemy[] itemOrgs;
    [SerializeField]Tz3EnemyLifebar lifeBarOrg;
    [HideInInspector] public bool _lock;
    [HideInInspector] public bool allFree;
    /// <summary>
    /// True when no entry reports IsEnemy; leftover items do not count, and an empty list also
    /// gives true.
    /// </summary>
    public bool isEliminated {
        get {
            foreach (var item in enemies) {
                if (item.IsEnemy) return false;
            }
            return true;
        }
    }
    bool run;
    LinkedList<int> itemStack = new LinkedList<int>();
    LinkedList<Tz3Enemy> enemies = new LinkedList<Tz3Enemy>();
    int itemcounter;
    /// <summary>
    /// Counts only entries whose IsEnemy is true, so items on the board are left out.
    /// </summary>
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
    /// <summary>
    /// With once true the move range limit is skipped and any free spot on the board may be chosen.
    /// </summary>
    public static void CallEnemyMove(Tz3Enemy kare,bool once) {
        self.EnemyMove(kare,once);
    }
    public static int AttackerCall(int num, Tz3Attacker kore) {
        return self._AttackerCall(num, kore);
    }

    public static void AttackerCallAll(int damage, int dshield) {
        self._AttackerCallAll(damage, dshield);
    }

    void _AttackerCallAll(int damage, int dshield) {
        foreach (var item in enemies) {
            if (!item.IsEnemy) continue;
            // Num -1 passes no hit cell, and the final true is the direct argument.
            item.Damage(damage, -1, 0, dshield, false, true);
        }
    }

    public static void OzoEternal() {
        foreach (var item in self.enemies) {
            var diamond = item.GetComponent<Ozo>();
            if (diamond == null) continue;
            diamond.Eternal = true;
        }
    }

    /// <summary>
    /// For each target, the closest offset that hits (smallest d) picks the reported cell and
    /// delay. The return adds the base damage once per target, without the 4x factor.
    /// </summary>
    int _AttackerCall(int num, Tz3Attacker kore) {
        int plus = 0;
        bool kousen = false;
        foreach (var item in enemies) {
            int cityuu = -1;
            float mitai = 0;
            bool nanka = false;
            foreach (var subitem in kore.ptss) {
                // Offsets that leave the 9x9 board are dropped, so e.g. cell 0 with offset (-1,0)
                // never wraps to the row above.
                int ume = num % 9 + subitem.x;
                int uu = num / 9 + subitem.y;
                if (ume < 0 || uu < 0 || ume >= 9 || uu >= 9) continue;
                int nun = uu * 9 + ume;
                // Items are skipped unless they carry an Ozo component.
                if(!item.IsEnemy && item.GetComponent<Ozo>()==null) continue;
                if (item.CheckHit(nun, out kousen)) {
                    nanka = true;
                    if (cityuu == -1 || mitai > subitem.d) {
                        cityuu = nun;
                        mitai = subitem.d;
                    }
                }
            }
            if (nanka) {
                plus += kore.damage;
                // kousen holds the value from the last CheckHit call for this target, and when
                // true it multiplies both damage and shield by 4.
                StartCoroutine(item.DamageDelay(kore.damage * ((kousen) ? 4 : 1), cityuu, 0, kore.shield * ((kousen) ? 4 : 1), mitai));
            }
        }
        return plus;
    }

    /// <summary>
    /// Draws without replacement from a bag of the values 0..3. When fewer than 8 remain it adds
    /// one more set, so a single draw stays about even and every value returns within a few draws.
    /// </summary>
    int PopStack() {
        while (itemStack.Count < 8) {
            for (int i = 0; i < 4; ++i) {
                itemStack.AddLast(i);
            }
        }
        int paneru = itemStack.Count;
        int kiragi = Random.Range(0, paneru);
        var node = itemStack.First;
        // LinkedList has no indexer, so the list is walked node by node; this costs O(n), which is
        // fine at this size.
        for (int i = 0; i < kiragi; ++i) node = node.Next;
        int ret = node.Value;
        itemStack.Remove(node);
        return ret;

    }

    /// <summary>
    /// Moves kare to a random top-left cell where its w by h rect fits. The rect must not overlap
    /// other entries, except kare and its own children.
    /// </summary>
    void EnemyMove(Tz3Enemy kare,bool once) {

       bool[] outerCandidate = new bool[81];
        bool[] innerCandidate = new bool[81];
         List<int> nses = new List<int>();
        List<int> nices = new List<int>();
        int cat = 0;
        for (int sozx = 0; sozx < 9; sozx++) {
            for (int sozy = 0; sozy < 9; sozy++) {
                int l = sozy * 9 + sozx;
                // rx and ry give the gap from the rect's nearest edge, so a cell inside the
                // footprint counts as 0. With w 2 at x 3, column 4 gives 0 and column 6 gives 2.
                int rx = (sozx - kare.x);
                if (rx > 0) rx = Mathf.Max(rx - kare.w + 1, 0);
                int ry = (sozy - kare.y);
                if (ry > 0) ry = Mathf.Max(ry - kare.h + 1, 0);
                if (!once && rx * rx + ry * ry > (kare.moveMax + 0.5f) * (kare.moveMax + 0.5f)) continue;

                // Only an outer enemy may use the ring of border cells in the first pass.
                if (kare.outer || ((sozx != 0 && sozx < 8) && (sozy != 0 && sozy < 8))) {
                    outerCandidate[l] = true;
                }

                innerCandidate[l] = true;
                foreach (var item in enemies) {
                    bool maida = false;
                    if (item == kare) {//if same
                        continue;
                    }
                    foreach (var subitem in kare.children) {//if child
                        if (subitem == item) maida = true;
                    }
                    if (maida) continue;
                    if (item.CheckRect(l)) {
                        outerCandidate[l] = false;
                        innerCandidate[l] = false;
                        break;
                    }
                }
            }
        }
        for (int doz = 0; doz < 9 - kare.h + 1; doz++) {
            for (int joz = 0; joz < 9 - kare.w + 1; joz++) {
                bool heya = true;
                bool omoya = true;
                for (int kishi = 0; kishi < kare.h; kishi++) {
                    for (int za = 0; za < kare.w; za++) {
                        int tako = (doz + kishi) * 9 + (joz + za);
                        if (!outerCandidate[tako]) heya = false;
                        if (!innerCandidate[tako]) omoya = false;
                    }
                }
                if (heya)nses.Add(doz * 9 + joz);
                if (omoya) nices.Add(doz * 9 + joz);
            }
        }
        // With no spot even allowing border cells, the enemy stays where it is. cat only feeds the
        // log.
        if (nices.Count == 0) {
            for (int i = 1; i < 8; i++) {
                for (int j = 1; j < 8; j++) {
                    if (outerCandidate[j * 9 + i]) cat++;
                }
            }
            Debug.Log(kare.name + " warning: space is too narrow : " + cat);
            return;
        }
        // The border is used only when no inner spot fits.
        if (nses.Count == 0) {
            Debug.Log(kare.name + " use can3. ");
            kare.SetXY(nices[Random.Range(0, nices.Count)],once);
            
        } else {
            kare.SetXY(nses[Random.Range(0, nses.Count)],once);
        }
    }

    /// <summary>
    /// Children are removed here too, yet they are not spared from Factory effects. Each greedy
    /// kill adds 4 to the counter, which is exactly one extra item drop.
    /// </summary>
    void Death(Tz3Enemy kore) {
        if (kore == null || kore.gameObject == null)return;
        Tz3Factory.EnemyDead(kore);
        bool kiseki = kore.greed;
        itemcounter += kore.haveItem+((kiseki)?4:0);
        Destroy(kore.gameObject);
        enemies.Remove(kore);
    }

    /// <summary>
    /// Removes at most one dead entry per call and returns its defeat cell, or -1 when none is
    /// dead. Callers loop until -1.
    /// </summary>
    public int DeathEnemy(int recentNum) {
        for (var node = enemies.First; node != null; node = node.Next) {
            if (node.Value.isDead) {
                var dNode = node;
                node = node.Next;
                var cor = dNode.Value.defeatPoint;

               
                if (dNode.Value.IsEnemy) {
                    Sound2.PlaySE("defeat", true);
                    Sound2.PlaySE("bomblight", true);
                   foreach (var item in dNode.Value.children) {
                        Death(item);
                    }
                    Death(dNode.Value);

                    // Every full 4 in the counter drops one item at the defeat cell. The remainder
                    // carries over to later kills.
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
    /// run is false while this runs, which stops MainMethod from charging or acting during the turn
    /// pass.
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
            // The next node is saved before Remove, since the loop must not go on from a node that
            // was taken out.
            if (node.Value.isDead) {
                /* 削除 */
               var dNode = node;
                node = node.Next;
                Destroy(dNode.Value.gameObject);
                enemies.Remove(dNode);
                continue;
            }
            if(!first && item.TurnMove)
            EnemyMove(item, false);
            node = node.Next;
         }
        run = true;
    }

    public bool CheckEnemies(int num) {
        bool touched;
        foreach (var item in enemies) {
            if (item.CheckHit(num, out touched)) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true if any hit target has already finished birth. A touched hit plays a sound and
    /// multiplies by 4.
    /// </summary>
    public bool AttackEnemies(int num, int damage, ref bool stun, int flag, int bShield) {
        bool touched;
        bool sukimaumai = false;
        foreach (var item in enemies) {
            if (item.CheckHit(num,out touched)) {
                if (touched) {
                    Sound2.PlaySE("decide", true);
                }
                if (item.Damage(damage * ((touched) ? 4 : 1), num, flag, bShield * ((touched) ? 4 : 1),false)) {
                    stun = true;
                }
                if (!item.birth) sukimaumai = true;
            }
        }
        return sukimaumai;
    }

    public void FixPop(Tz3EnData kore) {
        // A count c of 0 or less still spawns one enemy.
        for (int i = 0; i < Mathf.Max(1,kore.c); i++) {
            var tora = Instantiate( Resources.Load("Enemies/" + kore.code)as GameObject ).GetComponent<Tz3Enemy>();
            tora.transform.SetParent(transform);
            tora.transform.localScale = new Vector3(1, 1, 1);
            tora.gameObject.SetActive(true);
            tora.haveItem = kore.item;
            tora.SetXY(kore.x + kore.y * 9, true);
            // The fixed spot is set first, so when r is true EnemyMove picks from the whole board.
            if (kore.r) EnemyMove(tora, true);
            enemies.AddLast(tora);

            var nazo = Instantiate(lifeBarOrg);
            tora.SetLifebar(nazo);

            // A shield is made only when firstArmor is above -10.
            if(tora.firstArmor>-10) {
                var heraldon = Instantiate(shieldOrg);
                tora.SetShield(heraldon);
            }
        }
    }

    /// <summary>
    /// isFix forces prefab index 1 and keeps the drop at its cell; otherwise a bag draw picks the
    /// item and it moves nearby.
    /// </summary>
    void ItemDrop(int orgNum,bool isFix=false) {
        int nase;
        if (isFix) nase = 1;
        else nase = PopStack();
        
        Tz3Enemy pola = Instantiate( itemOrgs[nase]).GetComponent<Tz3Enemy>();
        pola.transform.SetParent(transform);
        pola.transform.localScale = new Vector3(1, 1, 1);
        pola.gameObject.SetActive(true);
        pola.SetXY(orgNum, true);
        if(!isFix)EnemyMove(pola, false);
        else  pola.birth = false;
        enemies.AddLast(pola);
        pola.SetLifebar(Instantiate(lifeBarOrg));
    }

    /* ----------------------- */

    IEnumerator MainMethod() {
        run = true;
        while (true) {
            if (!run) {
                yield return null;
                continue;
            }
            // Every entry charges once per frame, but only the first filled enemy acts, and it
            // runs to completion. allFree turns true only on a frame where none acted.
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
    /// Replaces every item with a 3x3 blast at its cell, doing 128 to 383 damage with shield 8.
    /// Items are removed first so the blasts cannot hit them.
    /// </summary>
    public static void TurnToMalice() {
        var k = new List<int>();
        var sigma = new List<LinkedListNode<Tz3Enemy>>();
        for (var node = self.enemies.First; node != null; node = node.Next) {
            if (!node.Value.IsEnemy) {
                // The cell is stored as y*9+x, the board index form used elsewhere.
                k.Add(node.Value.y * 9 + node.Value.x);
                sigma.Add(node);
            }
        }

        foreach (var item in sigma) {
            Destroy(item.Value.gameObject);
            self.enemies.Remove(item);
        }
        Pts[] zeta = new Pts[9];
        int rho = 0;
        for (int i = -1; i < 2; i++) {
            for (int j = -1; j < 2; j++) {
                zeta[rho++] = new Pts(i, j, 0);
            }
        }

        foreach (var item in k) {
            AttackerCall(item, new Tz3Attacker(zeta,Random.Range(0,256)+128,8));
        }
    }

    public static void AllHeal(float ryo) {
        Tz3CameraWork.Fader(new Color(1, 0.5f, 1, 0.5f), 0.3f);
        Sound2.PlaySE("good", true);
        foreach (var item in self.enemies) {
            item.Heal(ryo);
        }
    }

    public static Tz3Enemy Summon(int orgNum,GameObject kore) {
        var fuz = Instantiate(kore).GetComponent<Tz3Enemy>();
        fuz.transform.SetParent(self.transform);
        fuz.transform.localScale = new Vector3(1, 1, 1);
        fuz.gameObject.SetActive(true);
        fuz.SetXY(orgNum, true);
        fuz.birth = false;
        self.enemies.AddLast(fuz);
        fuz.SetLifebar(Instantiate(self.lifeBarOrg));
        fuz.SetShield(Instantiate(self.shieldOrg));
        return fuz;
    }

    /// <summary>
    /// No lifebar is made here, unlike Summon and FixPop.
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
