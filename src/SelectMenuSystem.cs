/*
 * Highlights one of several menu graphics, pulsing the selected one and dimming the rest; choosing
 * the id already selected counts as confirming it and goes to the message target.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectMenuSystem : MonoBehaviour {

    [SerializeField] private Color colorSelect = Color.white;
    [SerializeField] private Color colorNotSelect = Color.gray;
    [SerializeField] private Color colorAnim = Color.white;
    [SerializeField] private Graphic[] buttonGraphics;
    [SerializeField] private int startSelectId = 0;
    [SerializeField] private SelectMenuSystemMessageTarget messageTarget;
    /// <summary>
    /// -1 matches no index, so the call from Start applies the selection unless startSelectId is
    /// itself -1.
    /// </summary>
    private int currentSelectId = -1;
    private float timer;

    private void Start() {
        SetMenuId(startSelectId);
    }

    private void Update() {
        if(buttonGraphics == null) return;
        if(currentSelectId < 0 || currentSelectId >= buttonGraphics.Length) return;
        // At timer 0 cosine is 1, giving colorAnim; Color.Lerp clamps negative values to 0, so
        // half of each cycle rests on colorSelect.
        buttonGraphics[currentSelectId].color = Color.Lerp(colorSelect, colorAnim, Mathf.Cos(timer * 12.0f));
        timer += Time.unscaledDeltaTime;
    }

    public void SetMenuId(int value) {
        if(buttonGraphics == null) return;
        if(currentSelectId == value) {
            if(messageTarget != null) {
                messageTarget.OnEnterMenu(currentSelectId);
            }
        }else {
            // Out-of-range ids are clamped, so 7 with three graphics selects 2.
            currentSelectId = Mathf.Clamp(value, 0, buttonGraphics.Length - 1);
            timer = 0;
            for(int i = 0; i < buttonGraphics.Length; i++) {
                buttonGraphics[i].color = i == currentSelectId ? colorSelect : colorNotSelect;
            }
        }
    }
}
