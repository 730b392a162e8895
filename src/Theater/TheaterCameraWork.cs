/*
 * Each frame, moves the main camera to the target passed through piir, plus a random offset within
 * the shake radius q; Awake publishes the instance as self.
 */
using UnityEngine;

namespace Theater
{
    public class TheaterCameraWork : MonoBehaviour
    {
        // カメラワークの集約（予定）

        public static TheaterCameraWork self;
        Vector3 pos;
        float q;
        Vector3
            tPos = new Vector3(0, 1.25f, -2.75f)
            ;
        IIR
            piir = new IIR(1.0f)
            ;

        public Vector3 To
        {
            set { tPos = value; }
        }

        public void Quake(float r)
        {
            // Overlapping quakes keep the larger radius instead of adding. Update lowers it by
            // Time.deltaTime, so Quake(0.5f) shakes for 0.5 s.
            if (r > q) q = r;
        }

        private void Awake()
        {
            self = this;
        }
        private void Update()
        {
            piir.SetHz(Time.deltaTime * 5);
            Vector3 pp = piir.Put(tPos);
            q = Mathf.Max(0, q - Time.deltaTime);
            Camera.main.transform.position = pp + Random.insideUnitSphere * q;
        }
    }
}
