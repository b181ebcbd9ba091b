/*
 * A pickup that drifts across the play field, homes toward a living player and is collected on
 * trigger contact. The static CreateItemObject overloads take a pooled instance or instantiate a
 * prefab, place it, and call Init. Init looks up the ItemType in ItemManager's parameter table and
 * applies mesh, materials, animator and collider radius. Update waits out the spawn delay, steers
 * axis toward the nearer active player, or toward Vector3.zero - pos while a draw target is set,
 * grows the scale in over 0.1 s, moves, and calls Delete once off screen. Delete clears isInit, so
 * a pooled instance stays idle until the next Init.
 */
using shooting;
using UnityEngine;
using Rensaren;

/// <summary>
/// アイテムクラス
/// </summary>
public class ObjectItem : ObjectBase
{
    [SerializeField] private float speed = 15;
    [SerializeField] [Range(0, 1)] private float speedDraw = 0.075f;
    /// <summary>
    /// Being const, this is fixed here and not editable in the Inspector; it caps the scale while a
    /// draw target is set.
    /// </summary>
    [SerializeField] private const float AnimateScale = 0.75f;

    [SerializeField] private Animator anim;
    [SerializeField] private Transform transModel;
    [SerializeField] private CapsuleCollider collider;
    [SerializeField] private MeshFilter meshInside;
    [SerializeField] private MeshFilter meshOutside;
    [SerializeField] private MeshRenderer renderInside;
    [SerializeField] private MeshRenderer renderOutside;

    [SerializeField] private ItemType type;
    [SerializeField] private bool onAwake;

    /// <summary>
    /// Index into ItemManager.itemData.setData found by Init; itemParam reads through it each time,
    /// so it is meaningful only after Init succeeds.
    /// </summary>
    private int arrayId = 0;
    private bool isInit = false;
    private ObjectCharacter drawObj = null;

    private Vector3 _axis = Vector3.up;
    /// <summary>
    /// Scratch output for JudgeInScreen; its value is not read.
    /// </summary>
    private Vector2 dummy = Vector2.zero;

    /// <summary>
    /// Seconds left before the item moves or can be collected; Update counts it down and
    /// OnTriggerEnter ignores contacts while it is positive.
    /// </summary>
    private float delay = 0;

    /// <summary>
    /// 移動方向
    /// </summary>
    public Vector3 axis
    {
        get { return _axis; }
        set
        {
            // Stored normalized, so the Lerp results assigned in Update keep unit length; a zero
            // vector stays zero and the item does not move.
            _axis = value.normalized;
        }
    }

    /// <summary>
    /// アイテムのパラメータデータ
    /// </summary>
    public ITEM_PARAM itemParam { get { return ItemManager.itemData.setData[arrayId]; } }

    /// <summary>
    /// スケーリング補正値
    /// </summary>
    public float scaleOffset { get; set; }

    /// <summary>
    ///敵が耐久力を消費した時に出すアイテム用生成関数
    /// </summary>
    /// <param name="type">ドロップアイテムの種類</param>
    /// <param name="worldPos">生成位置</param>
    /// <param name="axis">移動方向</param>
    public static void CreateItemObject(ItemType[] type, Vector3 worldPos, Vector3 axis)
    {
        // A null array means no drop; an empty array runs the loop zero times.
        if (type == null)
        {
            //ドロップするアイテムがなかった場合
            return;
        }

        for (int i = 0; i < type.Length; i++)
        {
            // Each item gets axis passed through RotateVector with a random value from -30 to 30,
            // a random offset radius from -2 to 2, and a 0.05 s stagger per index, so the third
            // item (i = 2) waits 0.1 s.
            ObjectItem.CreateItemObject(PlayField.Instance.transform, worldPos, type[i], RotateVector(axis, UnityEngine.Random.Range(-30f, 30f)), UnityEngine.Random.Range(-2f, 2), i * 0.05f);
        }
    }
    /// <summary>
    ///生成用関数
    /// </summary>
    /// <param name="parent">生成時に親となるCanvasのTransform</param>
    /// <param name="worldPos">生成位置</param>
    /// <param name="type">出現するアイテムの種類</param>
    /// <returns>生成したアイテムオブジェクト</returns>
    public static ObjectItem CreateItemObject(Transform parent, Vector3 worldPos, ItemType type, Vector3 axis, float distLength = 0, float delay = 0)
    {
        GameObject obj = null;

        // Prefers a pooled instance when the item manager exists; falls back to instantiating the
        // prefab loaded from Prefab/ItemBase if there is no manager or the pool returned nothing.
        if (ItemManager.Instance != null)
        {
            obj = ObjectPoolManager.GetObject(ItemManager.itemData.prefab);
        }
        if (obj == null)
        {
            obj = Instantiate((GameObject)Common.Load("Prefab/ItemBase"));
        }
        // SetParent with false keeps local values, so the world position is set explicitly and
        // rotation and scale are reset, clearing whatever a pooled instance had.
        obj.transform.SetParent(parent, false);
        obj.transform.position = worldPos;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // FloorToInt skips small radii: 0.7 floors to 0 and gives no offset, while -0.3 floors to
        // -1 and applies an offset of length 0.3 in the opposite direction.
        if (Mathf.FloorToInt(distLength) != 0)
        {
            Vector3 offset = RotateVector(UnityEngine.Vector3.up, UnityEngine.Random.Range(0f, 360f)) * distLength;
            obj.transform.localPosition += offset;
        }

        ObjectItem item = obj.GetComponent<ObjectItem>();
        item.Init(type);
        item.axis = axis;
        item.delay = delay;
        return item;
    }

    private void Awake()
    {
        // Lets an item placed directly in a scene initialise itself with its serialized type
        // instead of going through CreateItemObject.
        if (onAwake)
        {
            Init(type);
        }
    }

    private void Update()
    {
        // Until Init succeeds, or after Delete, the item neither moves nor checks the screen.
        if (isInit == false)
        {
            return;
        }
        // delay keeps falling below zero once spent, so the delay > 0 test in OnTriggerEnter
        // passes from then on.
        delay -= Time.deltaTime;
        if (delay > 0)
        {
            return;
        }

        float totalSpeed = speed;

        if(drawObj != null)
        {
            // While drawn by a character, the item curves toward Vector3.zero - pos at a fixed
            // speed of 1 instead of speed.
            axis = Vector3.Lerp(axis, Vector3.Normalize(Vector3.zero - pos), speedDraw);
            totalSpeed = 1;
        }
        else
        {
            // Player 1 adds 1 and player 2 adds 2 when that player draws items and is in play; the
            // sum picks the case below, and 0 leaves toPlayer zero so the heading is kept.
            int drawFlags = 0;
            float distPlayer1 = 0;
            float distPlayer2 = 0;
            Vector3 toPlayer = Vector3.zero;
            if(ObjectPlayer<Player1>.instance != null)
            {
                if(ObjectPlayer<Player1>.instance.isItemDraw && PlayerUI.Instance.isPlay(false))
                {
                    drawFlags++;
                    distPlayer1 = Vector3.Distance(ObjectPlayer<Player1>.instance.pos, pos);
                }
            }
            if (ObjectPlayer<Player2>.instance != null)
            {
                if (ObjectPlayer<Player2>.instance.isItemDraw && PlayerUI.Instance.isPlay(true))
                {
                    drawFlags += 2;
                    distPlayer2 = Vector3.Distance(ObjectPlayer<Player2>.instance.pos, pos);
                }
            }
            switch (drawFlags)//0：両方死亡或いは死亡待機中
            {
                case 1://プレイヤー1しか動いていない場合
                    {
                        toPlayer = Vector3.Normalize(ObjectPlayer<Player1>.instance.pos - pos);
                        break;
                    }
                case 2://プレイヤー2しか動いていない場合
                    {
                        toPlayer = Vector3.Normalize(ObjectPlayer<Player2>.instance.pos - pos);
                        break;
                    }
                case 3://両方が動いている場合
                    {
                        // On equal distances player 2 is chosen.
                        if (distPlayer1 < distPlayer2)
                        {
                            toPlayer = Vector3.Normalize(ObjectPlayer<Player1>.instance.pos - pos);
                        }
                        else
                        {
                            toPlayer = Vector3.Normalize(ObjectPlayer<Player2>.instance.pos - pos);
                        }
                        break;
                    }
            }
            if(toPlayer != Vector3.zero)
            {
                // speedDraw is the fraction of the way turned toward the player each frame, so the
                // default 0.075 bends the heading gradually.
                this.axis = Vector3.Lerp(this.axis, toPlayer, speedDraw);
            }
        }

        // Scale grows by 10 per second from 0 after Init or SetDrawTerget, reaching full size
        // after 0.1 s; a drawn item tops out at AnimateScale instead of 1.
        scaleOffset = Mathf.Clamp(scaleOffset + Time.deltaTime * 10f, 0, 1);
        if(drawObj == null)
        {
            trans.localScale = Vector3.one * Mathf.Lerp(0, 1, scaleOffset);
        }
        else
        {
            trans.localScale = Vector3.one * Mathf.Lerp(0, AnimateScale, scaleOffset);
        }

        //平面移動調整
        Vector3 inputAxis = axis;
        // Movement is kept in the XY plane.
        inputAxis.z = 0;
        axis = inputAxis;

        //移動処理
        if (!Mathf.Approximately(pos.z, 0f) && Rensaren.Singleton<CameraRect>.Instance.WarldToGamePosition(trans.position, out inputAxis))
        {
            // Only when pos is off z = 0 and CameraRect converts the world position is pos
            // replaced by the converted position.
            pos = inputAxis;
        }
        pos += axis * (totalSpeed * Time.deltaTime);

        //画面外判定処理
        if (!Rensaren.Singleton<CameraRect>.Instance.JudgeInScreen(pos, out dummy, CameraRect.ScaleBorder.Item))
        {
            // Leaving the screen border scaled for items removes the item.
            Delete();
        }
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(ItemType type)
    {
        var itemData = ItemManager.itemData;
        // Without a table nothing is configured and isInit is left as it was, so a fresh or
        // deleted item stays idle.
        if (itemData == null || itemData.setData.Length == 0)
        {
            Debug.LogError("アイテムパラメータが設定されていません");
            return;
        }

        //パラメータデータを取得
        this.type = type;
        arrayId = 0;
        // Linear search for the first entry whose type matches; later entries with the same type
        // are never used.
        while (arrayId < itemData.setData.Length)
        {
            if (type == itemData.setData[arrayId].type)
            {
                break;
            }

            arrayId++;
        }
        //アイテムのパラメータデータが見つからなかった場合
        if (arrayId >= itemData.setData.Length)
        {
            Debug.LogError("アイテムパラメータの検索に失敗\n0番を設定します");
            // Re-enters Init with the first entry's type, which matches at index 0, so the
            // recursion ends after one call.
            Init(itemData.setData[0].type);
            return;
        }

        //スケール値の設定
        transModel.localScale = Vector3.one * itemData.setData[arrayId].scaleModel;

        //描画初期化
        drawObj = null;
        scaleOffset = 0;
        // Starting at zero scale lets Update grow the item in.
        trans.localScale = Vector3.zero;
        meshInside.sharedMesh = itemData.setData[arrayId].meshInside;
        meshOutside.sharedMesh = itemData.setData[arrayId].meshOutside;
        renderInside.sharedMaterials = itemData.setData[arrayId].matInside;
        renderOutside.sharedMaterials = itemData.setData[arrayId].matOutside;
        meshOutside.gameObject.name = itemData.setData[arrayId].outsideObjName;
        anim.runtimeAnimatorController = itemData.setData[arrayId].anim;
        anim.avatar = itemData.setData[arrayId].avatar;
        //再評価
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        //コライダー半径の変更
        collider.radius = itemData.setData[arrayId].colliderRadius;

        // Set last so Update only runs on a fully configured item.
        isInit = true;
    }

    public void SetDrawTerget(ObjectCharacter obj)
    {
        // With a draw target set, the item stops homing to players, ignores trigger contacts, and
        // regrows from zero scale up to AnimateScale.
        drawObj = obj;
        scaleOffset = 0;
        trans.localScale = Vector3.zero;
    }

    /// <summary>
    /// 削除処理をまとめ
    /// </summary>
    public void Delete()
    {
        // Cleared first so a pooled instance stays inert until the next Init.
        isInit = false;
        // Pooled objects are handed back to the pool; others are destroyed.
        if(ObjectPoolManager.isCheck(gameObject))
        {
            ObjectPoolManager.DeActive(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 当たり判定処理
    /// </summary>
    /// <param name="collision">当たった相手</param>
    private void OnTriggerEnter(Collider collision)
    {
        // Items being drawn or still in their spawn delay cannot be collected.
        if(drawObj != null || delay > 0)
        {
            return;
        }

        {
            // Player 1 is checked before player 2; a false isItemGet lets the contact pass without
            // collection.
            Player1 player = collision.gameObject.GetComponent<Player1>();//プレイヤーに触れた時の判定
            if (player != null && player.isItemGet)
            {
                player.GetItem(itemParam);
                Delete();
                return;
            }
        }
        {
            Player2 player = collision.gameObject.GetComponent<Player2>();//プレイヤーに触れた時の判定
            if (player != null && player.isItemGet)
            {
                player.GetItem(itemParam);
                Delete();
                return;
            }
        }
    }

    /// <summary>
    /// ターゲットからプレイヤーの方向を取得
    /// </summary>
    /// <param name="target">ターゲットの基底クラス</param>
    /// <returns>プレイヤーの方向</returns>
    public static Vector3 GetDropItemAxis(ObjectBase target)
    {
        // Stays Vector3.up when neither player exists.
        Vector3 axis = Vector3.up;

        // With both players present the nearer one is chosen, player 2 on a tie.
        if(ObjectPlayer<Player2>.instance != null && ObjectPlayer<Player1>.instance)
        {
            var distance1 = Vector3.Distance(target.transform.position, ObjectPlayer<Player1>.instance.transform.position);
            var distance2 = Vector3.Distance(target.transform.position, ObjectPlayer<Player2>.instance.transform.position);
            if (distance1 < distance2)
            {
                axis = GetTargetVector(target, ObjectPlayer<Player1>.instance);
            }
            else
            {
                axis = GetTargetVector(target, ObjectPlayer<Player2>.instance);
            }
        }
        else if(ObjectPlayer<Player1>.instance != null)
        {
            axis = GetTargetVector(target, ObjectPlayer<Player1>.instance);
        }
        else if(ObjectPlayer<Player2>.instance != null)
        {
            axis = GetTargetVector(target, ObjectPlayer<Player2>.instance);
        }
        return axis;
    }
}
