using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tz3Factory : MonoBehaviour {

    [SerializeField] DeadTest deadTest;
    [SerializeField] Texture2D noizTex;
    static Tz3Factory self;
    [SerializeField] GameObject nISqForceOrg;
    [SerializeField] TextMesh kariCaller;

    public static void EnemyDead(Tz3Enemy kore) {

        // w*2/2 equals w for ints. The sprite splits into w by h chips centred on the enemy, so w
        // 2 gives offsets -0.5 and 0.5.
        int ki = kore.w  * 2 / 2;
        int ku = kore.h  * 2 / 2;
        // One material copy is shared by all the chips of this enemy.
        var mat = Instantiate( self.deadTest.GetComponent<Renderer>().material);
        mat.SetTexture("_MainTex", kore.GetComponentInChildren< Renderer>().material.GetTexture("_MainTex"));
        float zusan = 1f / ki;
        float nkcn = 1f / ku;

        for (int yk = 0; yk < ku; yk++) {
            for (int km = 0; km < ki; km++) {
                var x = Instantiate(self.deadTest);
                x.gameObject.SetActive(true);
                x.GetComponent<MeshRenderer>().material=mat;
                x.MakeChip(km * zusan, yk * nkcn,zusan,nkcn);
                x.transform.SetParent(kore.transform.parent);
                x.transform.localScale = Vector3.one * 1;
                x.transform.localPosition = kore.transform.localPosition +
                    1 * (new Vector3(km, yk, 0) - new Vector3(ki - 1, ku - 1, 0) * 0.5f);
            }
        }
    }



    public static Texture2D NoizTex {
        get {
            return self.noizTex;
        }
    }

    /// <summary>
    /// Board cell to world position: cell 40 maps to (0,0). An unknown code creates nothing.
    /// </summary>
    public static void DemandObj(string code,int num) {
        var pos = new Vector3(num % 9 - 4, num / 9 - 4, 0);
        GameObject neko;
        switch (code) {
            case "nISq":
                neko = Instantiate(self.nISqForceOrg, pos, Quaternion.identity) as GameObject;
                break;
            default:
                return;
        }
        neko.SetActive(true);
    }

    private void Awake() {
        self = this;
    }

    IEnumerator CallerCor() {
        kariCaller.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.25f);
        kariCaller.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call starts a new timer, and the first one to finish hides the text, even if a newer
    /// one is still running.
    /// </summary>
    public static void Caller(string kore) {
        self.kariCaller.text = kore;
        self.StartCoroutine(self.CallerCor());
    }

}
