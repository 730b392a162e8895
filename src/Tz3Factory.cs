/*
 * Produces visual side effects on request. EnemyDead splits a dying enemy's sprite into w by h
 * chips sharing one copied material, DemandObj spawns a named object at a board cell, and Caller
 * shows a text for 1.25 seconds. The static entry points use the instance recorded in Awake.
 */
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

        // The sprite splits into w by h chips centred on the enemy, so w 2 gives offsets -0.5 and
        // 0.5.
        int cols = kore.w;
        int rows = kore.h;
        // Copied once per death so that all chips share it and the prototype's own material keeps
        // its texture.
        var mat = Instantiate( self.deadTest.GetComponent<Renderer>().material);
        mat.SetTexture("_MainTex", kore.GetComponentInChildren< Renderer>().material.GetTexture("_MainTex"));
        float chipW = 1f / cols;
        float chipH = 1f / rows;

        for (int row = 0; row < rows; row++) {
            for (int col = 0; col < cols; col++) {
                var chip = Instantiate(self.deadTest);
                chip.gameObject.SetActive(true);
                chip.GetComponent<MeshRenderer>().material=mat;
                // Each chip gets its own slice of the texture; with w 2 the slices start at 0 and
                // 0.5, each 0.5 wide.
                chip.MakeChip(col * chipW, row * chipH,chipW,chipH);
                chip.transform.SetParent(kore.transform.parent);
                chip.transform.localScale = Vector3.one * 1;
                chip.transform.localPosition = kore.transform.localPosition +
                    1 * (new Vector3(col, row, 0) - new Vector3(cols - 1, rows - 1, 0) * 0.5f);
            }
        }
    }



    public static Texture2D NoizTex {
        get {
            return self.noizTex;
        }
    }

    public static void DemandObj(string code,int num) {
        // Turns a cell index into a position centred on the board; cell 40 maps to (0, 0) and cell
        // 0 to (-4, -4).
        var pos = new Vector3(num % 9 - 4, num / 9 - 4, 0);
        GameObject obj;
        switch (code) {
            case "nISq":
                obj = Instantiate(self.nISqForceOrg, pos, Quaternion.identity) as GameObject;
                break;
            // Unknown codes spawn nothing.
            default:
                return;
        }
        obj.SetActive(true);
    }

    private void Awake() {
        self = this;
    }

    IEnumerator CallerCor() {
        kariCaller.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.25f);
        kariCaller.gameObject.SetActive(false);
    }

    public static void Caller(string kore) {
        self.kariCaller.text = kore;
        self.StartCoroutine(self.CallerCor());
    }

}
