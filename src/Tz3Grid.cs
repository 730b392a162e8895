/*
 * Represents one board cell: Core picks the cell's material from its value and a checkerboard
 * parity, and H and V show or hide its two line renderers.
 */
using UnityEngine;

public class Tz3Grid : MonoBehaviour {
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;
    [SerializeField]
    Renderer m;
    [SerializeField]
    Renderer h;
    [SerializeField]
    Renderer v;
    [HideInInspector]
    public bool delete;
    int core;

    public int Core {
        get {
            return core;
        }
        set {
            int i = 0;
            if (value != 0) {
                // Value 1 gives index 2 on cells where x+y is even and 1 on odd ones, value 2
                // gives 4 or 3, and value 0 always gives 0.
                i = value * 2 - 2 + ((x + y) % 2 == 0 ? 2 : 1);
            }
            m.material = Tz3GridManager.Mass(i);
            core = value;
        }
    }

    public int H {
        set {
            // 0 hides the line; k picks Lines(k-1).
            if (value == 0) {
                h.enabled = false;
                return;
            } else {
                h.enabled = true;
                h.material = Tz3GridManager.Lines(value - 1);
            }
        }
    }

    public int V {
        set {
            if (value == 0) {
                v.enabled = false;
                return;
            } else {
                v.enabled = true;
                v.material = Tz3GridManager.Lines(value - 1);
            }
        }
    }



}
