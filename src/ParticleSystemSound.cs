/*
 * Plays a list of sound effects timed from each start of a particle system. The coroutine waits
 * until the system is playing near time zero, then plays each entry after its delay, either by
 * name through SoundManager or through the entry's own AudioSource, and finally starts itself
 * again for the next start.
 */
using System.Collections;

using UnityEngine;

public class ParticleSystemSound : MonoBehaviour
{
    [System.Serializable]
    public struct SE
    {
        public string playSE;
        public float waitTime;
        public AudioSource source;
    }

    /// <summary>効果音リスト.</summary>
    public SE[] seList;

    /// <summary>パーティクルシステム.</summary>
    public ParticleSystem sys;

    public bool isReuse;

    private bool isPlay;

    private void Start()
    {
        // Started by name so that the string form of StopCoroutine can end an earlier run;
        // OnEnable runs before Start, so Start replaces that first run.
        StopCoroutine("IEPlaySE");
        StartCoroutine("IEPlaySE");
    }

    private void OnEnable()
    {
        StopCoroutine("IEPlaySE");
        StartCoroutine("IEPlaySE");
    }

    IEnumerator IEPlaySE()
    {
        while (sys.time > 0.1f)
        {
            yield return null;
        }
        while (sys.isPlaying == false)
        {
            yield return null;
        }
        for (int i = 0; i < seList.Length; i++)
        {
            // Delays use unscaled real time and add up: waits of 0.2 and 0.3 play the sounds at
            // 0.2 and 0.5 seconds.
            yield return new WaitForSecondsRealtime(seList[i].waitTime);
            if (seList[i].source == null)
            {
                SoundManager.CallSE(seList[i].playSE);
            }
            else
            {
                seList[i].source.Play();
            }
        }
        // Once this start is left, waits again for the next, so a loop or a restart plays the list
        // again.
        while (sys.isPlaying && sys.time <= 0.1f)
        {
            yield return null;
        }
        StartCoroutine("IEPlaySE");
    }
}
