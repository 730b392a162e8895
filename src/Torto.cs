/*
 * This enemy's material is tinted through _Color, and the tint shifts from blue toward red as it
 * takes damage.
 */
using UnityEngine;

public class Torto : Tz3Enemy {
    [SerializeField]
    private MeshRenderer rend;

    void Start() {
        rend.material.SetFloat("_Double", 1.5f);
        rend.material.SetColor("_Color", new Color(0.25f, 0.25f, 1f, 0.9f));
    }

    public override bool Damage(int damage, int num, int flag, int dshield, bool silent, bool direct = false) {
        bool ret = base.Damage(damage, num, flag, dshield, silent, direct);
        // ratio 1 gives (0.25, 0.25, 1), which is the starting blue, and ratio 0 gives (1, 0.25,
        // 0.25).
        rend.material.SetColor("_Color", new Color(1f - ratio * 0.75f, 0.25f, ratio * 0.75f + 0.25f, 0.9f));
        return ret;
    }
}
