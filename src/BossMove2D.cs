/*
 * Moves and turns the ObjectCharacter on the same object each frame. Movement runs from posFrom
 * toward posTo, either stepping along their direction at moveSpeed or placing the object at offset
 * between them. The SetMoveTo methods record the current position as posFrom and choose posTo.
 * Turning eases the z angle toward rotTo, the player direction or the move direction through
 * SmoothDampAngle, and the object can delete itself once it leaves the screen.
 */
using UnityEngine;

//Class
//********************************************************************
//MonoBehaviour拡張クラス
//********************************************************************
public class BossMove2D : MonoBehaviour {

    //変化値をスクリプト側で設定
    //数値・・範囲指定
    [Range(0.0f, 1.0f)] public float offset = 0;
    //bool・・一覧
    public bool isMove = false;
    public bool isRotate = false;
    public bool isLockPlayer = false;
    /// <summary>
    /// isLockFowerd is applied after isLockPlayer, so when both are on, the move direction wins.
    /// </summary>
    public bool isLockFowerd = false;
    public bool isMoveSpeed = false;
    //Float
    public float rotTime = 90;
    /// <summary>
    /// moveSpeed is in units per second and is used only when isMoveSpeed is on.
    /// </summary>
    public float moveSpeed = 50;
    /// <summary>
    /// rotTo is the default target angle, and BossMoveAnimation also reads it to choose a direction
    /// animation.
    /// </summary>
    public float rotTo = 0;
    [SerializeField]
    private bool isDeleteScreenOut = false;
    [SerializeField]
    private float screenScaleBorder = 1.0f;

    private Vector3 posFrom = Vector3.zero;
    private Vector3 posTo = Vector3.zero;
    /// <summary>
    /// rotVelocity is carried between frames by SmoothDampAngle through ref.
    /// </summary>
    private float rotVelocity = 0.0f;
    public Vector3 get_posFrom { get { return posFrom; } }
    public Vector3 get_posTo { get { return posTo; } }

    private ObjectCharacter _obj;
    public ObjectCharacter obj
    {
        get
        {
            if (_obj == null)
            {
                _obj = GetComponent<ObjectCharacter>();
            }
            return _obj;
        }
    }

    private void Update()
    {
        if (obj == null)
            return;

        //********************************************************************
        //トランスフォーム改革実装
        //********************************************************************
        //位置座標によるオブジェクトの移動（補間）
        if (isMove == true)
        {
            //********************************************************************
            //速度指示の移動実装
            //********************************************************************
            if (isMoveSpeed == true)
            {
                // Speed mode does not stop at posTo. The object keeps moving in that direction
                // while isMove is on. If posFrom equals posTo, Normalize gives zero and the object
                // stays put.
                obj.SetPos(obj.pos + Vector3.Normalize(posTo - posFrom) * moveSpeed * Time.deltaTime);
                //********************************************************************
                //線形補間指示の移動実装
                //********************************************************************
            }
            else
            {
                // For example, with offset 0.5, a move from (0,0,0) to (100,0,0) places the object
                // at (50,0,0).
                offset = Mathf.Clamp(offset, 0, 1);
                obj.SetPos(Vector3.Lerp(posFrom, posTo, offset));

            }
        }

        //オブジェクトの方向を調整
        if (isRotate == true)
        {
            //********************************************************************
            //プレイヤーを指定して向きを制御
            //********************************************************************

            var angTar = rotTo;

            if (isLockPlayer == true)
            {
                if (EnemyParameter.GetTargetPlayerTransform() != null)
                {
                    angTar = ObjectCharacter.GetAngle(Vector3.Normalize(EnemyParameter.GetTargetPlayerPos() - obj.pos));
                }
            }

            //********************************************************************
            //目標点を指定して向きを制御
            //********************************************************************
            if (isLockFowerd == true)
            {
                angTar = ObjectCharacter.GetAngle(Vector3.Normalize(posTo - posFrom));

            }

            //向かせる目標角度を設定
            //呼び出しの rotVelocity は参照渡しの記憶用変数

            //********************************************************************
            //平滑化された角度の取得とオブジェクトへの変更の反映
            //********************************************************************
            obj.angle = Vector3.forward * Mathf.SmoothDampAngle(obj.angle.z, angTar, ref rotVelocity, rotTime);

        }
        Vector2 outRect;

        if (isDeleteScreenOut == true)
        {
            // DeleteEx is called once obj.pos falls outside the screen rectangle scaled by
            // screenScaleBorder.
            if (Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(obj.pos, out outRect, screenScaleBorder) == false)
            {
                obj.DeleteEx();
            }
        }



    }

    public void SetMoveTo(Vector3 to)
    {
        if (obj == null)
            return;
        // posFrom is the position at the moment of the call, and lerp mode measures offset from
        // there.
        posFrom = obj.pos;
        posTo = to;
    }

    public void SetMoveToX(float toX)
    {
        if (obj == null)
            return;
        posFrom = obj.pos;
        // Copying posFrom first means only the x component of the target changes.
        posTo = posFrom;
        posTo.x = toX;
    }
    public void SetMoveToY(float toY)
    {
        if (obj == null)
            return;
        posFrom = obj.pos;
        posTo = posFrom;
        posTo.y = toY;
    }
    public void SetMoveToZ(float toZ)
    {
        if (obj == null)
            return;
        posFrom = obj.pos;
        posTo = posFrom;
        posTo.z = toZ;
    }

    public void SetMoveToStr(string str_to)
    {
        if (obj == null)
            return;

        try
        {
            // str_to is expected as "x,y,z". A missing or unparsable part is logged and leaves the
            // target unchanged.
            string[] posses = str_to.Split(',');
            SetMoveTo(new Vector3(float.Parse(posses[0]), float.Parse(posses[1]), float.Parse(posses[2])));
        }
        catch (System.Exception e) {
            Debug.LogError(e);
        }
    }

    public void SetMoveToPlayer(float playerPosDistance)
    {
        if (EnemyParameter.GetTargetPlayerTransform() == null)
            return;

        // The target lies on the line to the player but stops playerPosDistance short. For
        // example, a player 100 units away with distance 20 puts posTo 80 units along the line. A
        // distance larger than the gap gives a negative length, placing posTo on the far side of
        // the start.
        posFrom = obj.pos;

        //現在保存されてるプレイヤー位置と自身のPos位置をもとに、レーザーが向かうべき移動値を求める
        posTo = EnemyParameter.GetTargetPlayerPos() - posFrom;
        float dis = Vector3.Distance(posFrom, EnemyParameter.GetTargetPlayerPos());

        //加工した移動値の距離を求めて、プレイヤーまでTo内に向い、
        //この加工移動値をTo内に求めた後で自身のPosからTo値を加算する事でオブジェクト当たり
        //判定思位置までの長さを取るように変更した

        dis -= playerPosDistance;

        // 行き過ぎない様に、プレイヤーの位置を中心で正規化
        posTo = posFrom + posTo.normalized * dis;
    }

    /// <summary>
    /// AminationイベントからAniamtorのDefaultに書かれるRootMotionのフラグ操作を行います
    /// </summary>
    public void ApplyRootMotion()
    {
        Animator anim = GetComponent<Animator>();

        if (anim != null)
        {
            // ApplyRootMotion only ever turns root motion on.
            anim.applyRootMotion = true;
        }

    }
}
