/*
 * A horizontal slider control that drives one CrossPlatformInputManager virtual axis within -1 to
 * 1. Touching or dragging sets the value from where the pointer falls between minPoint and
 * maxPoint, the two keys set it while no touch is active, and LateUpdate places the knob on a
 * Bezier curve between the two points according to the current value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class MobileJoystickKnob : UIInputPosition, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>参照するノブ.</summary>
    [SerializeField]
    private RectTransform transKnob = null;

    /// <summary>ベジェカーブ用最低位置.</summary>
    [SerializeField]
    private BezierPoint minPoint = null;

    /// <summary>ベジェカーブ用最高位置.</summary>
    [SerializeField]
    private BezierPoint maxPoint = null;

    /// <summary>外部操作を有効にするかのフラグ.</summary>
    [SerializeField]
    private bool enableKey = true;

    /// <summary>外部操作の負入力.</summary>
    [SerializeField]
    private KeyCode inputKeyMin = KeyCode.A;

    /// <summary>外部操作の正入力.</summary>
    [SerializeField]
    private KeyCode inputKeyMax = KeyCode.D;

    /// <summary>ジョイスティック用横軸の名前.</summary>
    [SerializeField]
    private string keyName = "Horizontal";

    //----------------------------

    private CrossPlatformInputManager.VirtualAxis m_VirtualAxis;

    private bool isTouch = false;

    private void OnEnable()
    {
        m_VirtualAxis = new CrossPlatformInputManager.VirtualAxis(keyName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VirtualAxis);
        isTouch = false;
    }

    private void OnDisable()
    {
        CrossPlatformInputManager.UnRegisterVirtualAxis(keyName);
        m_VirtualAxis.Update(0.0f);
        m_VirtualAxis.Remove();
        m_VirtualAxis = null;
    }

    private void Update()
    {
        // Keys are read only while untouched; holding both gives 0, and with neither held the axis
        // is rewritten to 0 every frame.
        if (enableKey && !isTouch)
        {
            float axis = 0;
            if (Input.GetKey(inputKeyMin))
            {
                axis -= 1.0f;
            }
            if (Input.GetKey(inputKeyMax))
            {
                axis += 1.0f;
            }
            m_VirtualAxis.Update(axis);
        }
    }

    private void LateUpdate()
    {
        if (transKnob != null)
        {
            // Maps -1..1 to a curve parameter of 0..1: -1 gives 0, 0 gives 0.5 and 1 gives 1.
            float knobPower = (m_VirtualAxis.GetValue + 1.0f) * 0.5f;
            transKnob.position = BezierCurve.GetPoint(minPoint, maxPoint, knobPower);
        }
    }

    public void OnPointerDown(PointerEventData point)
    {
        isTouch = true;
        var pos = ScreenToCanvasPosition(point.position);
        var trans1 = minPoint.transform;
        var trans2 = maxPoint.transform;
        // Past maxPoint gives +1, before minPoint gives -1, and anything between is linear.
        // Example: min x -100, max x 100 and pointer x 50 give posH 200, posP 150 and (0.75-0.5)*2
        // = 0.5.
        if (pos.x >= trans2.localPosition.x)
        {
            m_VirtualAxis.Update(+1);
        }
        else if (pos.x <= trans1.localPosition.x)
        {
            m_VirtualAxis.Update(-1);
        }
        else
        {
            float posH = Mathf.Abs(trans1.localPosition.x - trans2.localPosition.x);
            float posP = Mathf.Abs(trans1.localPosition.x - pos.x);
            m_VirtualAxis.Update((posP / posH - 0.5f) * 2.0f);
        }
    }

    public void OnPointerUp(PointerEventData point)
    {
        isTouch = false;
        m_VirtualAxis.Update(0);
    }

    public void OnDrag(PointerEventData point)
    {
        // Dragging repeats the press logic, so the value follows the finger and isTouch stays true
        // until release.
        OnPointerDown(point);
    }
}
