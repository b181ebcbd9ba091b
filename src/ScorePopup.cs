/*
 * Moves a UI image up by length and fades it out over time seconds, then deactivates itself; each
 * enable restarts it from its current position, so a popup can be reused by enabling it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePopup : MonoBehaviour {

    [SerializeField] private float length = 20;
    [SerializeField] private float time = 1;
    [SerializeField] private AnimationCurve curvePos = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField] private AnimationCurve curveFade = AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField] private Image image;
    private float timer;
    private Vector2 posFrom = Vector2.zero;
    private Vector2 posTo = Vector2.zero;
    private Color colorFrom = Color.white;
    private Color colorTo = Color.white;

    private RectTransform _trans;
    public RectTransform trans {
        get { if(_trans == null) _trans = this.transform as RectTransform; return _trans; }
    }
    public Image get_image {
        get { return image; }
    }

    private void OnEnable() {
        timer = 0;
        posFrom = trans.anchoredPosition;
        posTo = posFrom + Vector2.up * length;
        colorFrom = image.color;
        // Alpha is forced to 1 so a popup left fully faded by its last run shows again.
        colorFrom.a = 1;
        colorTo = colorFrom;
        colorTo.a = 0;
    }

    private void Update() {
        trans.anchoredPosition = Vector2.Lerp(posFrom, posTo, curvePos.Evaluate(timer / time));
        image.color = Color.Lerp(colorFrom, colorTo, curveFade.Evaluate(timer / time));
        timer += Time.deltaTime;
        // The curves are sampled before timer advances, so the last frame drawn uses a value just
        // short of 1 before the object turns off.
        if(timer >= time) {
            this.gameObject.SetActive(false);
        }
    }
}
