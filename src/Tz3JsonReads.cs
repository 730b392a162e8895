/*
 * Data shapes for phases of enemy spawn entries, as consumed by FixPop.
 */
using UnityEngine;

public class Tz3EnData {
    public string code;
    public int x;
    public int y;
    public int c;
    public int item;
    public bool r;
}

public class Tz3Phase {
    public Tz3EnData[] enemies;
}

public class Tz3Json {
    public Tz3Phase[] phases;
}
