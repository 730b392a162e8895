/*
 * Sets an object's draw order and an optional texture, then plays a simple idle motion chosen by
 * pattern.
 */
using UnityEngine;
using System.Collections;

public class Tz3VisualAction : MonoBehaviour {
    [SerializeField]
    private int order;

    [SerializeField]
    private Pattern pattern;

    [SerializeField]
    private Texture2D myTex;

    [SerializeField]
    private bool nullTex;

    /// <summary>
    /// sortingOrder is reapplied every frame, so it always matches order.
    /// </summary>
    private void Update() {
        if (GetComponent<Renderer>() != null) {
            GetComponent<Renderer>().sortingOrder = order;
        }
    }

    private IEnumerator Start() {
        if (GetComponent<Renderer>() != null) {
            if (myTex != null) {
                GetComponent<Renderer>().material.SetTexture("_MainTex", myTex);
            }else if (nullTex) {
                GetComponent<Renderer>().material.SetTexture("_MainTex", null);
            }
        }
        // Motion updates every 0.1 seconds, so it moves in steps ten times a second, and with None
        // the loop keeps running but changes nothing.
        while (true) {
            yield return new WaitForSeconds(0.1f);
            switch (pattern) {
                case Pattern.Flow:
                    // This sets the whole local position, so x and z become 0, with a period of 2
                    // seconds and an amplitude of 0.025.
                    transform.localPosition = Vector3.up * Mathf.Sin(Time.time * Mathf.PI * 1f) * 0.025f;
                    break;
                case Pattern.Rotate:
                    // Turns half a revolution per second about z.
                    transform.localEulerAngles = Vector3.forward * Time.time * 180f;
                    break;
            }
        }
    }

    private enum Pattern {
        None,
        Flow,
        Rotate
    }
}
