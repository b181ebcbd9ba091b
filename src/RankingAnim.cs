/*
 * Whenever the object is enabled, plays one named Animator state and applies this object's fog
 * colour, fog range and skybox to RenderSettings. EndAction is called once the state reaches the
 * CallEnd fraction. With no Animator assigned, EndAction fires at once. RankingManager sets
 * EndAction to its CallEnd, which moves on to the next background scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class RankingAnim : MonoBehaviour
{
    [SerializeField]
    private string animName = "";

    [SerializeField, Range(0f,1f)]
    private float CallEnd = 0.9f;
    [SerializeField]
    private Animator anim;

    private int hashIdle;

    public Color fogColor;
    public float fogRangeStart, fogRangeEnd;
    public Material skybox;

    public UnityAction EndAction;

    private void Awake()
    {
        hashIdle = Animator.StringToHash(animName);
    }

    private void OnEnable()
    {
        if (anim == null)
        {
            if (EndAction != null)
            {
                EndAction();
            }
        }
        else
        {
            StartCoroutine(PlayAnimation());
        }

        RenderSettings.fogColor = fogColor;
        RenderSettings.fogStartDistance = fogRangeStart;
        RenderSettings.fogEndDistance = fogRangeEnd;
        RenderSettings.skybox = skybox;
    }

    IEnumerator PlayAnimation()
    {

        anim.Play(hashIdle);

        // The wait of one frame comes first because the state info does not reflect Play until the
        // Animator has updated. With CallEnd at 0.9 the loop ends at 90% of the clip.
        yield return 0;
        var s = anim.GetCurrentAnimatorStateInfo(0);
        while (s.normalizedTime < CallEnd)
        {
            yield return 0;
            s = anim.GetCurrentAnimatorStateInfo(0);
        }

        if (EndAction != null)
        {
            EndAction();
        }
    }

    private void OnDisable()
    {
        
    }
}
