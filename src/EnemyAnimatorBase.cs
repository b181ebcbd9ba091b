/*
 * Wraps an Animator to play named states forward or backward and to report whether the started
 * state is still running. AnimatorAnim and ReversePlay record the layer, then start a coroutine.
 * The coroutine sets the "direction" float, waits a frame, and plays the state from normalized
 * time 0 or 1. After a fixed update it stores the current state's fullPathHash in _fullpath, which
 * isPlay and isAnimation compare against. Pause freezes speed and snapshots the state, and RePlay
 * resumes from that snapshot. Once a dead animation starts, isDeadAnim blocks later requests.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class EnemyAnimatorBase : MonoBehaviour
{
    /// <summary>
    /// The value -1 means no animation has been requested yet. isAnimation returns false while it
    /// holds.
    /// </summary>
    protected int _layer = -1;
    protected int _fullpath = -1;

    [SerializeField]
    protected Animator anim;

    [SerializeField]
    protected List<string> animationNameList;

    private bool isPause;
    private int pauseFullPath;
    private float pauseLangth;
    private int pauseLayer;

    public Animator GetAnimator { get { return anim; } }
    
    /// <summary>
    /// True while the tracked state is current and has not passed its end (forward, below 1) or its
    /// start (reverse, 0 or above). Forward at 0.95 gives true, and at 1.0 gives false.
    /// </summary>
    public bool isAnimation
    {
        get
        {
            if (anim == null)
                return false;

            if (_layer == -1)
                return false;

            var state = getAnimatorStateInfo;

            if (isReverse)
                return isPlay &&
                        state.normalizedTime >= 0;
            else
                return isPlay &&
                        state.normalizedTime < 1;
        }
    }

    public bool isPlay { get { return getAnimatorStateInfo.fullPathHash == _fullpath; } }

    public float animationSpeed { set { this.anim.speed = value; } }

    public bool isReverse { get; set; }

    public bool isDeadAnim { get; set; }

    public float isCurretNormalizedTime { get { return getAnimatorStateInfo.normalizedTime; } }

    /// <summary>
    /// Requires anim to be assigned and _layer to be a valid layer index.
    /// </summary>
    public AnimatorStateInfo getAnimatorStateInfo { get { return anim.GetCurrentAnimatorStateInfo(_layer); } }

    public virtual void Awake()
    {
        if (anim == null)
            anim = gameObject.GetComponent<Animator>();

        isReverse = false;
        isDeadAnim = false;
    }

    public void Stop()
    {

    }

    /// <summary>
    /// Acts as a toggle. The first call sets speed to 0 and snapshots the state, hash, normalized
    /// time and layer. The second sets speed back to 1, not to any earlier animationSpeed, and
    /// keeps the snapshot for RePlay.
    /// </summary>
    public void Pause()
    {
        if (!isPause)
        {
            anim.speed = 0f;
            isPause = true;

            pauseFullPath = getAnimatorStateInfo.fullPathHash;
            pauseLangth = getAnimatorStateInfo.normalizedTime;
            pauseLayer = _layer;
        }
        else
        {
            anim.speed = 1;
            isPause = false;
        }
    }

    /// <summary>
    /// Does nothing while the animator is disabled. The coroutine runs with no name, so it only
    /// re-reads the state hash.
    /// </summary>
    public void RePlay()
    {
        if (!anim.enabled)
            return;

        StartCoroutine(GetAnimationHash());

        if (isPause)
        {
            anim.speed = 1;
            isPause = false;
        }

        // A snapshot taken at normalized time exactly 0 counts as empty, so the current tracked
        // state is restarted instead. The snapshot is cleared after one use.
        if (pauseFullPath != 0 && pauseLayer >= 0 && pauseLangth != 0)
        {
            anim.Play(pauseFullPath, pauseLayer, pauseLangth + .01f);

            pauseFullPath = 0;
            pauseLayer = -1;
            pauseLangth = 0f;
        }
        else
        {
            var state = getAnimatorStateInfo;
            anim.Play(_fullpath, _layer, state.normalizedTime + .01f);
        }
    }

    /// <summary>
    /// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
    /// reset. Here it only clears the pause, and the snapshot remains.
    /// </summary>
    public void Reset()
    {
        if (isPause)
        {
            anim.speed = 1;
            isPause = false;
        }
    }

    /// <summary>
    /// 画面クリック時のアニメーション省略
    /// </summary>
    public void SkipFrame()
    {
        if (anim.speed == 0)
        {
            anim.speed = 1;
            isPause = false;
        }

        // Jumps the current state to 80% of its length unless it is already past that point. At
        // 0.3 it jumps to 0.8, and at 0.9 nothing changes.
        float skipTime = 0.8f;
        var state = getAnimatorStateInfo;

        if (state.normalizedTime < skipTime)
            anim.Play(state.fullPathHash, _layer, skipTime);
    }

    public virtual bool AnimatorAnim(int layer, string animationName, bool isEnforce = false, bool isDead = false)
    {
        // After a dead animation has begun, only another dead request is accepted. Any other
        // request returns false.
        if (!isDead && isDeadAnim) return false;

        isDeadAnim = isDead;

        bool isAnimationPlay = false;

        if (animationNameList.Contains(animationName))
        {
            isAnimationPlay = true;
        }

        _layer = layer;

        StartCoroutine(GetAnimationHash(layer, animationName, isEnforce));

        return isAnimationPlay;
    }

    /// <summary>
    /// Plays the state immediately without capturing its hash. When isEnforce is false, it skips
    /// states whose tracked hash is already current.
    /// </summary>
    protected void Play(int layer, string animationName, bool isEnforce)
    {
        isReverse = false;

        bool isPlay = true;

        if (!isEnforce)
        {
            if (this.isPlay)
                isPlay = false;
        }

        if (isPlay)
        {
            if (isPause)
            {
                anim.speed = 1;
                isPause = false;
            }

            anim.Play(animationName, layer, 0);
        }
    }

    public IEnumerator GetAnimationHash(int layer = 0, string animationName = "", bool isEnforce = false)
    {
        isReverse = false;

        if (!anim.enabled)
        {
            anim.enabled = true;
        }
        
        if (animationName != "")
        {

            bool isPlay = true;

            if (!isEnforce)
            {
                if (this.isPlay)
                    isPlay = false;
            }

            if (isPlay)
            {
                if (isPause)
                {
                    anim.speed = 1;
                    isPause = false;
                }

                // The reverse coroutine sets the same float to -1. One frame passes between
                // setting it and calling Play.
                anim.SetFloat("direction", 1);
                yield return null;

                anim.Play(animationName, layer, 0);
            }

        }

        yield return new WaitForFixedUpdate();

        // Read after the fixed-update wait, so it reflects the state that is current by then.
        // Until this point, isPlay compares against the previous hash.
        _fullpath = getAnimatorStateInfo.fullPathHash;

        yield return null;

        // For non-looping states, the coroutine lasts until isAnimation turns false, so a caller
        // yielding on it waits for the end. Looping states finish at once.
        if (!getAnimatorStateInfo.loop)
            while (isAnimation)
            {
                yield return null;
            }
    }

    public void ReversePlay(int layer = 0, string animationName = "", bool isEnforce = false, bool isDead = false)
    {
        // Unlike AnimatorAnim, this refuses every call once isDeadAnim is set, including another
        // dead request.
        if (isDeadAnim) return;

        isDeadAnim = isDead;

        _layer = layer;

        StartCoroutine(GetAnimationHashWithReverse(layer, animationName, isEnforce));
    }

    public IEnumerator GetAnimationHashWithReverse(int layer = 0, string animationName = "", bool isEnforce = false)
    {
        // Switches isAnimation to test normalizedTime >= 0, so that playback from 1 down toward 0
        // counts as running.
        isReverse = true;

        if (!anim.enabled)
        {
            anim.enabled = true;
        }

        if (animationName != "")
        {
            bool isPlay = true;

            if (!isEnforce)
            {
                if (this.isPlay)
                    isPlay = false;
            }

            if (isPlay)
            {
                if (isPause)
                {
                    anim.speed = 1;
                    isPause = false;
                }

                anim.SetFloat("direction", -1);
                yield return null;

                anim.Play(animationName, layer, 1);

                anim.GetCurrentAnimatorClipInfo(layer);
            }

        }

        yield return new WaitForFixedUpdate();

        _fullpath = getAnimatorStateInfo.fullPathHash;

        yield return null;

        if (!getAnimatorStateInfo.loop)
            while (isAnimation)
            {
                yield return null;
            }
    }
}
