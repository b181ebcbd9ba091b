/*
 * A virtual on-screen stick that reads touches itself each frame and writes the result into two
 * CrossPlatformInputManager virtual axes, plus an optional button fired by quick repeated taps.
 * Update follows one finger by its fingerId, skips touches landing on UI objects tagged
 * joyBreakTag, and turns the finger's phases into calls to OnPointerDown, OnDrag and OnPointerUp.
 * OnPointerDown fixes the drag origin and counts taps; OnDrag turns the offset from that origin
 * into axis values according to StickType and moves the stick image. The axes exist only between
 * OnEnable and OnDisable, so the pointer methods depend on the component being enabled.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UnityStandardAssets.CrossPlatformInput;

public class MobileJoystick : UIInputPosition
{
    /// <summary>
    /// スティック動作タイプ.
    /// </summary>
    public enum StickType
    {
        /// <summary>通常.</summary>
        Standard,

        /// <summary>レバー型.</summary>
        Lever,

        /// <summary>固定距離での方向追従（ロックオンポイントとか）.</summary>
        FixedDistance,

        /// <summary>固定距離をレバー動作にしたもの.</summary>
        FixedDistLever,

        /// <summary>ドラッグできるパネルエリア（方向修正ができない直線スティック）.</summary>
        DraggablePanel
    }

    /// <summary>スティック動作可能なドラッグ範囲.</summary>
    public float movementRange = 100;

    /// <summary>スティック動作可能なラジオンオフセット.</summary>
    public float nonMoveOffset = 0.25f;

    /// <summary>スティック動作タイプ.</summary>
    [SerializeField]
    private StickType stickType = StickType.Standard;

    /// <summary>参照するベーススティック.</summary>
    [SerializeField]
    private RectTransform transStickBase = null;

    /// <summary>参照するスティック.</summary>
    [SerializeField]
    private RectTransform transStick = null;

    /// <summary>操作したときに弾幕を撃つトリガーの名前.</summary>
    public string barrageName;

    /// <summary>操作したときに表示する弾幕のビュー.</summary>
    public RectTransform barrageView;

    /// <summary>弾幕チャージ時間.</summary>
    public float barrageTime = 0.25f;

    /// <summary>弾幕トリガー発射に必要なタップ回数.</summary>
    public int barrageCount = 2;

    /// <summary>ジョイスティック用横軸の名前.</summary>
    public string horizontalAxisName = "Horizontal";

    /// <summary>ジョイスティック用縦軸の名前.</summary>
    public string verticalAxisName = "Vertical";

    //--------------------------------------

    /// <summary>アタッチしたジョイスティックが動作中はスティックを動作させないタグ.</summary>
    public string joyBreakTag;

    /// <summary>外部操作を有効にするかのフラグ.</summary>
    public bool enableKey;

    //----------------------------

    /// <summary>開始位置.</summary>
    private Vector2 m_StartPos = Vector3.zero;

    /// <summary>スティック位置.</summary>
    private Vector2 m_Pos = Vector3.zero;

    /// <summary> ベース・スティックの距離.</summary>
    private Vector2 m_DeltaPos = Vector3.zero;

    /// <summary>タップ入力用.</summary>
    private Touch touch;

    /// <summary>ジョイスティック用横軸.</summary>
    private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;

    /// <summary>ジョイスティック用縦軸.</summary>
    private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

    /// <summary>フリック用の入力.</summary>
    private PointerEventData tapData;

    /// <summary>カンバススケーラー.</summary>
    private CanvasScaler canvasScaler;

    /// <summary>マウスレイキャストリスト.</summary>
    private List<RaycastResult> tapRaycast;

    /// <summary>十字軸算出.</summary>
    private float[] work_dot;

    /// <summary>十字軸算出.</summary>
    private float[] work_vx;

    /// <summary>十字軸算出.</summary>
    private float[] work_vy;

    /// <summary>十字軸算出.</summary>
    private float work_rad;

    /// <summary>スティック差分算出.</summary>
    private float m_Delta;

    /// <summary>作業用インデックス.</summary>
    private int xPow, yPow, tmp, tmp2;

    /// <summary>作業用フラグ.</summary>
    private bool isTmp;

    /// <summary>有効判定を行っているフィンガーID.</summary>
    private int enableFingerId = -1;

    /// <summary>弾幕操作の記録時間.</summary>
    private float barTimer;

    /// <summary>指定時間連続して指が当たっているかのカウント値.</summary>
    private int barCount;

    /// <summary>有効化されてからのフレーム数.</summary>
    private int enableFrameCount = 0;

    /// <summary>スティック動作がレバー動作かどうか.</summary>
    private bool isTypeLever
    {
        get
        {
            // FixedDistLever satisfies both this and isTypeFixedDist, so it gets the dragged base
            // and the eight-way snapping together.
            return stickType == StickType.Lever || stickType == StickType.FixedDistLever;
        }
    }

    /// <summary>スティック動作が固定距離動作かどうか.</summary>
    private bool isTypeFixedDist
    {
        get
        {
            return stickType == StickType.FixedDistance || stickType == StickType.FixedDistLever;
        }
    }
	
    /// <summary>スティック動作がドラッグ動作かどうか.</summary>
    private bool isTypeDragLength
	{
		get
		{
			// OnDrag tests DraggablePanel before the other flags and gives it separate branches
			// for clamping, axis output and stick placement.
			return stickType == StickType.DraggablePanel;
		}
	}
	
    /// <summary>
    /// Precomputes unit vectors at 22.5, 67.5, 112.5 and 157.5 degrees, the boundaries between
    /// 45-degree sectors; ConvertLever dots the input with them and stores the negations in
    /// work_dot slots 4 to 7 for the opposite boundaries. Start calls this, so it runs before any
    /// ConvertLever call.
    /// </summary>
    private void InitAxisWorks()
    {
        work_dot = new float[8];
        work_vx = new float[4];
        work_vy = new float[4];

        for (tmp = 0; tmp < 4; ++tmp)
        {
            work_rad = (22.5f + tmp * 45) * Mathf.PI / 180.0f;
            work_vx[tmp] = Mathf.Cos(work_rad);
            work_vy[tmp] = Mathf.Sin(work_rad);
        }
    }

    protected override void Start()
    {
        base.Start();
        if (transStickBase != null)
        {
            transStickBase.gameObject.SetActive(false);
        }
        if (transStick != null)
        {
            transStick.gameObject.SetActive(false);
        }
        InitAxisWorks();
        if (barrageView != null)
        {
            barrageView.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);

        tapData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        if (tapRaycast == null)
        {
            tapRaycast = new List<RaycastResult>();
        }
        barTimer = 0;
        // barCount -1 means no tap sequence is running; the first press raises it to 0 and starts
        // the barrage timer.
        barCount = -1;
        enableFingerId = -1;
        enableFrameCount = 0;
    }

    /// <summary>
    /// Releases the barrage button and zeroes both axes before removing them, so nothing stays held
    /// or deflected after disabling; the axis fields remain null until the next OnEnable.
    /// </summary>
    private void OnDisable()
    {
        barTimer = 0;
        barCount = -1;
        if (!string.IsNullOrEmpty(barrageName))
        {
            CrossPlatformInputManager.SetButtonUp(barrageName);

            if (barrageView != null)
            {
                barrageView.gameObject.SetActive(false);
            }
        }
        enableFingerId = -1;

        CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
        m_HorizontalVirtualAxis.Update(0.0f);
        m_HorizontalVirtualAxis.Remove();
        m_HorizontalVirtualAxis = null;

        CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
        m_VerticalVirtualAxis.Update(0.0f);
        m_VerticalVirtualAxis.Remove();
        m_VerticalVirtualAxis = null;

        tapData = null;
        
    }

    private void Update()
    {
        // The tap window runs only while a sequence is active, and OnPointerDown resets it on each
        // press. Example with barrageTime 0.25 and barrageCount 2: presses at 0.0, 0.2 and 0.35
        // seconds bring barCount to 0, 1 and 2, and the third press sets the button; a gap of 0.3
        // seconds would first reset barCount to -1.
        if (barCount >= 0)
        {
            barTimer += Time.deltaTime;
        }
        if (barTimer >= barrageTime)
        {
            barTimer = 0;
            barCount = -1;
        }
        // On the first frame after enabling, any touch that is not ended or canceled is taken, not
        // only one that just began, so a finger already resting on the screen picks up the stick.
        if (enableFrameCount == 0)
        {
            if (Input.touchCount > 0)
            {
                for (tmp = 0; tmp < Input.touchCount; ++tmp)
                {
                    touch = Input.GetTouch(tmp);
                    if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    {
                        // Touches over an object tagged joyBreakTag never start the stick.
                        if (!IsRaycastUI(touch.position))
                        {
                            enableFingerId = touch.fingerId;
                            OnPointerDown(touch.position);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                // With no finger tracked, only a touch in its Began phase can take over the stick.
                if (enableFingerId == -1)
                {
                    for (tmp = 0; tmp < Input.touchCount; ++tmp)
                    {
                        touch = Input.GetTouch(tmp);
                        if (touch.phase == TouchPhase.Began)
                        {
                            if (!IsRaycastUI(touch.position))
                            {
                                enableFingerId = touch.fingerId;
                                OnPointerDown(touch.position);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // If the tracked finger is absent, tmp ends equal to touchCount and nothing is
                    // done this frame.
                    for (tmp = 0; tmp < Input.touchCount; ++tmp)
                    {
                        touch = Input.GetTouch(tmp);
                        if (touch.fingerId == enableFingerId)
                        {
                            break;
                        }
                    }
                    if (tmp < Input.touchCount)
                    {
                        // Stationary is handled like Moved, so the axes are rewritten every frame
                        // while the finger rests.
                        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                        {
                            OnDrag(touch.position);
                        }
                        else if (touch.phase == TouchPhase.Began)
                        {
                            // A Began phase on the tracked id means a new touch reported the same
                            // fingerId, so the origin is set again and counted as another tap.
                            OnPointerDown(touch.position);
                        }
                        else
                        {
                            // Ended or Canceled zeroes the axes, but enableFingerId is kept until
                            // no touches remain, so another finger cannot take over in between.
                            OnPointerUp();
                        }
                    }
                }
            }
            else
            {
                // All fingers are lifted, so the next Began touch may become the tracked one;
                // OnPointerUp is not called here.
                enableFingerId = -1;
            }
        }
        enableFrameCount++;
    }

    /// <summary>
    /// Raycasts all EventSystem raycasters at the screen point and returns true if any hit carries
    /// joyBreakTag. tapData is rebuilt if OnDisable cleared it, and the shared tapRaycast list is
    /// emptied both before and after use.
    /// </summary>
    private bool IsRaycastUI(Vector2 postion)
    {
        if (tapData == null)
        {
            tapData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        }
        tapData.position = postion;
        tapRaycast.Clear();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(tapData, tapRaycast);
        isTmp = false;
        for (tmp2 = 0; tmp2 < tapRaycast.Count; ++tmp2)
        {
            if (tapRaycast[tmp2].gameObject.CompareTag(joyBreakTag))
            {
                isTmp = true;
                break;
            }
        }
        tapRaycast.Clear();
        return isTmp;
    }

    /// <summary>ドラッグしたときの処理.</summary>
    /// <param name="point">入力座標.</param>
    public void OnDrag(Vector3 point)
    {
        // Base and stick become visible on the first drag, not on the press itself.
        if (transStickBase != null && !transStickBase.gameObject.activeSelf)
        {
            transStickBase.gameObject.SetActive(true);
        }
        if (transStick != null && !transStick.gameObject.activeSelf)
        {
            transStick.gameObject.SetActive(true);
        }

        //ポインター座標の格納
        m_Pos = ScreenToCanvasPosition(point);

        //ドラッグ範囲を決定
        if (isTypeFixedDist && Vector3.Distance(m_Pos, m_StartPos) > movementRange)
		{
			// In fixed-distance modes the base is pulled along the line toward the finger so it
			// stays exactly movementRange away. Example: base (0,0), finger (150,0) and range 100
			// give (150,0) + (-1,0)*100 = (50,0); the barrage view follows the base.
			m_StartPos = m_Pos + (m_StartPos - m_Pos).normalized * movementRange;
			transStickBase.anchoredPosition = m_StartPos;
            if (barrageView != null)
            {
                barrageView.anchoredPosition = m_StartPos;
            }
        }

        //ベースとスティック位置の差分をスティック可動範囲内におさめる
        if (isTypeDragLength)
        {
            m_DeltaPos.x = m_Pos.x - m_StartPos.x;
            m_DeltaPos.y = m_Pos.y - m_StartPos.y;
        }
        else
        {
            // Each component is clamped separately, which is a square limit. Example: range 100
            // and offset (150,-30) give (100,-30).
            m_DeltaPos.x = Mathf.Clamp(m_Pos.x - m_StartPos.x, -movementRange, movementRange);
            m_DeltaPos.y = Mathf.Clamp(m_Pos.y - m_StartPos.y, -movementRange, movementRange);
        }
        //クロスプラットフォームインプットマネージャー用の値の格納
        if (isTypeDragLength)
        {
            // Panel mode divides both components by the CanvasScaler reference width, so 54 units
            // on a 1080-wide reference give 0.05; without a CanvasScaler the axes keep their
            // previous values. Since the origin moves to the finger after each call, this measures
            // only movement since the previous drag.
            if (canvasScaler == null)
            {
                canvasScaler = canvas.GetComponentInParent<CanvasScaler>();
            }
            if (canvasScaler != null)
            {
                m_HorizontalVirtualAxis.Update(m_DeltaPos.x / canvasScaler.referenceResolution.x);
                m_VerticalVirtualAxis.Update(m_DeltaPos.y / canvasScaler.referenceResolution.x);
            }
        }
        else
        {
            if (isTypeLever)
            {
                // Lever modes scale the offset to roughly -1..1 and snap it through ConvertLever;
                // the drawn position then becomes the origin plus the snapped vector times
                // movementRange, so with range 100 a diagonal lands at (100,100) before the
                // distance clamp below.
                var xy = ConvertLever(m_DeltaPos.x / movementRange, m_DeltaPos.y / movementRange);
                m_HorizontalVirtualAxis.Update(xy.x);
                m_VerticalVirtualAxis.Update(xy.y);

                //ドラッグ位置をテコの値に置き換え
                m_Pos = m_StartPos + (xy * movementRange);
            }
            else
            {
                // The clamped offset is passed as a fraction of movementRange, so a corner drag
                // can give (1,1), longer than 1.
                m_HorizontalVirtualAxis.Update(m_DeltaPos.x / movementRange);
                m_VerticalVirtualAxis.Update(m_DeltaPos.y / movementRange);
            }
        }

        //スティック位置を調整
        if (isTypeDragLength)
        {
            // The origin moves to the finger so the next call measures only new movement; the
            // stick image is not repositioned in this mode.
            m_StartPos = m_Pos;
        }
        else
        {
            // The drawn stick stays on a circle of radius movementRange even though the axis
            // values used a square clamp. Example: offset (100,100) has length about 141, clamped
            // to 100, so the stick sits near (70.7,70.7) from the base. The lower bound never
            // applies, since a distance is not negative.
            m_Delta = Mathf.Clamp(Vector2.Distance(m_Pos, m_StartPos), -movementRange, movementRange);
            m_DeltaPos = ((m_Pos - m_StartPos).normalized * m_Delta);
            if (transStick != null)
            {
                transStick.anchoredPosition = m_StartPos + m_DeltaPos;
            }
        }
    }

    /// <summary>ポインタが押された時の処理.</summary>
    /// <param name="point">入力座標.</param>
    public void OnPointerDown(Vector3 point)
    {
        // Every mode records the press point as the drag origin, but only non-panel modes move the
        // base image there.
        m_StartPos = ScreenToCanvasPosition(point);
        if (!isTypeDragLength)
        {
            transStickBase.anchoredPosition = m_StartPos;
        }

        barCount++;
        barTimer = 0;
        if (!string.IsNullOrEmpty(barrageName))
        {
            if (barCount >= barrageCount)
            {
                // Once barCount reaches barrageCount, every further press in the same sequence
                // calls SetButtonDown again; the button is released by OnPointerUp or OnDisable.
                CrossPlatformInputManager.SetButtonDown(barrageName);
                if (barrageView != null)
                {
                    barrageView.anchoredPosition = m_StartPos;
                    barrageView.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>ポインタが離された時の処理.</summary>
    public void OnPointerUp()
    {
        //入力なしって判定
        if (transStickBase != null)
        {
            // Release hides the stick and zeroes both axes but leaves barCount and barTimer alone,
            // so quick re-taps continue the barrage sequence.
            transStickBase.gameObject.SetActive(false);
        }
        if (transStick != null)
        {
            transStick.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(barrageName))
        {
            CrossPlatformInputManager.SetButtonUp(barrageName);
            if (barrageView != null)
            {
                barrageView.gameObject.SetActive(false);
            }
        }
        m_HorizontalVirtualAxis.Update(0);
        m_VerticalVirtualAxis.Update(0);
    }

    /// <summary>
    /// Snaps a stick value to one of eight directions. When both components lie within
    /// nonMoveOffset the result is zero, a square dead zone: with 0.25, the input (0.2,-0.1) gives
    /// (0,0).
    /// </summary>
    private Vector2 ConvertLever(float axisX, float axisY)
    {
        Vector2 ret = Vector2.zero;
        ret.x = axisX;
        ret.y = axisY;
        if (Mathf.Abs(ret.x) <= nonMoveOffset && Mathf.Abs(ret.y) <= nonMoveOffset)
        {
            ret.x = 0;
            ret.y = 0;
            return ret;
        }
        for (tmp = 0; tmp < 4; ++tmp)
        {
            work_dot[tmp] = work_vx[tmp] * ret.x + work_vy[tmp] * ret.y;
            work_dot[tmp + 4] = -work_dot[tmp];
        }
        // Each test keeps one 45-degree sector between two boundary vectors, in this order from
        // up: up, up-left, left, down-left, down, down-right, right, up-right. Diagonals return
        // (±1,±1), not unit length. Example: (0.9,0.2) fails the first six tests and matches on
        // dot6 = 0.16 > 0 with dot1 = 0.53, giving (1,0).
        if (work_dot[0] > 0 && work_dot[3] >= 0)
        {
            ret.x = 0;
            ret.y = 1.0f;
        }
        else if (work_dot[1] > 0 && work_dot[4] >= 0)
        {
            ret.x = -1.0f;
            ret.y = 1.0f;
        }
        else if (work_dot[2] > 0 && work_dot[5] >= 0)
        {
            ret.x = -1.0f;
            ret.y = 0;
        }
        else if (work_dot[3] > 0 && work_dot[6] >= 0)
        {
            ret.x = -1.0f;
            ret.y = -1.0f;
        }
        else if (work_dot[4] > 0 && work_dot[7] >= 0)
        {
            ret.x = 0;
            ret.y = -1.0f;
        }
        else if (work_dot[5] > 0 && work_dot[0] >= 0)
        {
            ret.x = 1.0f;
            ret.y = -1.0f;
        }
        else if (work_dot[6] > 0 && work_dot[1] >= 0)
        {
            ret.x = 1.0f;
            ret.y = 0;
        }
        else if (work_dot[7] > 0 && work_dot[2] >= 0)
        {
            ret.x = 1.0f;
            ret.y = 1.0f;
        }
        else
        {
            // When no sector test passes, the result is zero.
            ret.x = 0;
            ret.y = 0;
            return ret;
        }
        return ret;
    }
}
