/*
 * Builds the 81 cells and manages the cores on them. Cores are placed by drawing cells from a
 * weighted bag, paths given as lists of cell indices draw line segments, and CheckCore and omblast
 * set cores to 2 with delete marked, which Deleter later clears. The static material lookups use
 * the instance recorded in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tz3GridManager : MonoBehaviour {
    const int RANGE = 9;
    const int OFFSET = 4;
    static Tz3GridManager self;
    [SerializeField] GameObject gridPrefab;
    [SerializeField] Material[] lines;
    [SerializeField] Material[] mass;
    public Tz3Grid[] grids = new Tz3Grid[81];
    /// <summary>
    /// Bag in which every refill puts each inner cell twice and each border cell once.
    /// </summary>
    LinkedList<int> gridStack = new LinkedList<int>();
    LinkedList<int> irregalPop = new LinkedList<int>();
    float interval;
    public static Material Lines(int i) {
        return self.lines[i];
    }

    public static Material Mass(int i) {
        return self.mass[i];
    }

    void PushStack(int i) {
        gridStack.AddLast(i);
    }

    /// <summary>
    /// Each round adds 81 border-and-inner entries plus 49 extra for the 7 by 7 interior, 130 in
    /// all, so inner cells are drawn twice as often as border cells.
    /// </summary>
    int PopStack() {
        while (gridStack.Count < 81 + 49) {
            for (int i = 0; i < 81; i++) {
                gridStack.AddLast(i);
                if (!(i % RANGE == 0 || i % RANGE == RANGE - 1 || i / RANGE == 0 || i / RANGE == RANGE - 1))
                    gridStack.AddLast(i);
            }
        }
        int count = gridStack.Count;
        int pick = Random.Range(0, count);
        var node = gridStack.First;
        for (int i = 0; i < pick; ++i) node = node.Next;
        int ret = node.Value;
        gridStack.Remove(node);
        return ret;

    }

    private void Awake() {
        self = this;
    }

    int CountCore() {
        int count = 0;
        for (int i = 0; i < 81; i++) {
            if (grids[i].Core != 0) count++;
        }
        return count;
    }


    public void SetCoreOnce() {
        // interval restarts negative after each placement, so one core appears about every 3
        // seconds, or 4 seconds after SetCore. A full board places nothing.
        interval += Time.deltaTime;
        if (interval < 0 || CountCore() == 81) return;
        while (true) {
            int n = PopStack();
            // Taken cells go back into the bag. A full board returns above, so a free cell is found.
            if (grids[n].Core != 0) {
                PushStack(n);
                continue;
            }
            grids[n].Core = 1;
            interval = -3;
            return;
        }
    }

    public static void SetCoreIrregal(int num) {
        self.irregalPop.AddLast(num);
    }

    public void SetCore(int maxx) {
        int n = CountCore();

        // i counts cores from the current total up to maxx; occupied draws are dropped rather than
        // returned to the bag. If maxx is not above the current count, nothing is placed.
        for (int i = n; i < maxx;) {
            int k = PopStack();
            if (grids[k].Core != 0) {
                continue;
            }
            grids[k].Core = 1;
            ++i;
        }


        // Queued cells become cores whatever they held and whatever maxx was.
        foreach (var item in irregalPop) {
            grids[item].Core = 1;
        }
        irregalPop.Clear();
        interval = -4;

    }

    /// <summary>
    /// Clears the core and its delete mark; the result is always 0.
    /// </summary>
    public int DeleteNum(int num) {
        grids[num].Core = 0;
        grids[num].delete = false;
        return 0;
    }


    public void Deleter() {
        for (int i = 0; i < 81; ++i) {
            if (!grids[i].delete) continue;
            grids[i].Core = 0;
            grids[i].delete = false;
        }
    }

    public void Reset() {
        for (int i = 0; i < 81; i++) {
            grids[i].H = 0;
            grids[i].V = 0;
        }
    }

    /// <summary>
    /// Each step between neighbouring cells marks the lower or left cell of the pair, with H for a
    /// horizontal step and V for a vertical one. Steps 10 to 11 and 11 to 10 both set grids[10].H,
    /// so the segment does not depend on direction.
    /// </summary>
    public void Set(List<int> kiseki, int k) {

        for (int i = 0; i < kiseki.Count - 1; i++) {
            int nx = kiseki[i] % RANGE;
            int ny = kiseki[i] / RANGE;
            int nx1 = kiseki[i + 1] % RANGE;
            int ny1 = kiseki[i + 1] / RANGE;
            if (nx == nx1 + 1) grids[nx1 + RANGE * ny1].H = k;
            if (nx == nx1 - 1) grids[nx + RANGE * ny].H = k;
            if (ny == ny1 + 1) grids[nx1 + RANGE * ny1].V = k;
            if (ny == ny1 - 1) grids[nx + RANGE * ny].V = k;

        }
    }

    /// <summary>
    /// Marks a core for removal by the next Deleter call.
    /// </summary>
    public void omblast(int num) {
        grids[num].Core = 2;
        grids[num].delete = true;

    }

    /// <summary>
    /// On success, both ends become 2 and are marked for deletion; on failure, no cell is changed.
    /// With once set, the end may be any core, not only one that is already marked.
    /// </summary>
    public bool CheckCore(List<int> kiseki, bool once) {
        if (grids[kiseki[0]].Core != 1) //開始地点にcoreがあるか。
            return false;
        if (grids[kiseki[kiseki.Count - 1]].Core == 0)//終了地点にcoreがあるか。
            return false;
        if (!once && !grids[kiseki[kiseki.Count - 1]].delete) return false;//core回収済みか。
        grids[kiseki[kiseki.Count - 1]].Core = 2;
        grids[kiseki[0]].Core = 2;
        grids[kiseki[0]].delete = true;
        grids[kiseki[kiseki.Count - 1]].delete = true;

        return true;
    }

    public void Init() {
        for (int i = 0; i < 81; i++) {
            var b = Instantiate(gridPrefab);
            b.transform.SetParent(transform);
            b.transform.localScale = Vector3.one;
            // Places the cells centred on the parent, with index y*9+x.
            b.transform.localPosition = new Vector3(i % RANGE - OFFSET, i / RANGE - OFFSET, 0);
            b.SetActive(true);
            grids[i] = b.GetComponent<Tz3Grid>();
            grids[i].x=i%RANGE ;
            grids[i].y = i / RANGE ;
        }
    }


}
