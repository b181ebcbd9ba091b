/*
 * Jitters an object's local position around the point it held when enabled, for time seconds, then
 * turns itself off; Awake disables it, so a shake starts only through PlayShake.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour
{
    // 震える軸
    public Vector3 axis = Vector3.one;
    // 震える長さ
    public float length = 1.0f;
    // 震える時間
    public float time = 1.0f;
    // 震える周期の軸変更周期
    public float timeAxisCycle;

    private Transform trans;
    private Vector3 pos = Vector3.zero;
    private Vector3 dist = Vector3.zero;
    private float timer;
    private float limitCycleTimer;

    public void PlayShake()
    {
        enabled = true;
    }

    private void Awake()
    {
        trans = transform;
        enabled = false;
    }

    private void OnEnable()
    {
        pos = trans.localPosition;
        timer = 0;
        limitCycleTimer = 0;
    }

    private void Update()
    {
        // The base position is restored first so offsets never accumulate; on the final frame no
        // offset is added, which leaves the object at its base.
        trans.localPosition = pos;
        timer += Time.deltaTime;

        limitCycleTimer -= Time.deltaTime;
        if (limitCycleTimer <= 0.0f)
        {
            // A new offset is drawn every timeAxisCycle seconds, or every frame if it is 0 or
            // less; each component lies within ±axis times length, so axis (1,0,0) with length 0.5
            // gives x in -0.5..0.5.
            limitCycleTimer = timeAxisCycle;

            Vector3 d = axis;
            d.x = Random.Range(-d.x, d.x);
            d.y = Random.Range(-d.y, d.y);
            d.z = Random.Range(-d.z, d.z);
            dist = d * length;
        }
        if (timer >= time)
        {
            enabled = false;
        }
        else
        {
            trans.localPosition += dist;
        }
    }
}
