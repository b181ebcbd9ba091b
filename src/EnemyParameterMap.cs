/*
 * Enemy placed in the map rather than spawned on a curve. It runs OnUpdate every frame only while
 * playing and can fire a single bullet at Player1 or straight ahead. Awake marks it initialized
 * and copies the serialized life into lifeMax. Init only stores the shot data, which must be set
 * before either shot method. Play records the start time and calls OnPlay, and Stop halts updates.
 * Subclasses supply OnPlay, OnUpdate and Shot.
 */
using Stage;
using UnityEngine;
using shooting;

public class EnemyParameterMap : ObjectCharacter
{
    [SerializeField]
    int playPhase = 1;
    [SerializeField]
    protected int shotID = 1;

    /// <summary>
    /// プレイフェイズ
    /// 
    /// 第一ミッション：２
    /// </summary>
    public int PlayPhase { get { return playPhase; } }
    public int ShotID { get { return shotID; } }

    [SerializeField]
    float moveStartTime;                                //  動き開始時間

    protected bool isShot = false;
    protected SHOT shotData;

    [SerializeField]
    Transform shotPosition;

    bool isInit;
    bool isPlay;
    protected bool isEnd;
    float startTime;

    public float MoveStartTime { get { return moveStartTime; } }
    public bool IsPlay { get { return isPlay; } }
    public void Stop() {
        isPlay = false;
    }
    public float ElapsedTime { get { return Time.time - startTime; } }

    protected override void Awake() {
        // lifeMax comes from the serialized life. isInit is already true here, so Play works
        // without Init, but shotData stays unset until Init.
        lifeMax = life;
        isPlay = false;
        isEnd = false;
        isInit = true;
    }

    /// <summary>
    /// OnUpdate runs only between Play and Stop.
    /// </summary>
    void Update() {
        if (isPlay)
            OnUpdate();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    public virtual void Init(SHOT shotData) {
        this.shotData = shotData;
    }

    /// <summary>
    /// Resets startTime, so ElapsedTime counts from this call.
    /// </summary>
    public virtual void Play () {
        if (!isInit)
            return;

        startTime = Time.time;
        isPlay = true;
        isEnd = false;

        OnPlay();
    }

    protected virtual void OnPlay() {

    }

    protected virtual void OnUpdate()
    {

    }

    public virtual void Shot ()
    {

    }

    protected void ShotToPlayer()
    {
        // Always aims at Player1 and holds its fire while it is missing; the shared target switch
        // is not used here.
        var target = ObjectPlayer<Player1>.instance;
        if (target == null)
            return;
        GameObject obj;
        if (ObjectPoolManager.Instance != null)
        {
            Debug.Log(shotData.commons.prefab);
            Debug.Log(shotData.commons.prefab.name);
            obj = ObjectPoolManager.GetObject(shotData.commons.prefab);
        }
        else
        {
            obj = Instantiate<GameObject>(shotData.commons.prefab);
        }
        obj.SetActive(true);

        var tr = target.transform;
        // The bullet lives in the player's parent space, like the base enemy's bullets.
        obj.transform.SetParent(tr.parent, false);
        if (this.shotPosition == null)
        {
            obj.transform.position = this.transform.position;
        }
        else
        {
            obj.transform.position = this.shotPosition.transform.position;
        }
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        var shotObj = obj.GetComponent<ObjectShot>();
        
        if (shotObj == null)
        {
            shotObj = obj.AddComponent<ObjectShot>();
        }

        // The aim is computed in that parent space from this enemy to the player's pos. A player
        // directly below gives diff (0,-1), so -90-90 = -180.
        Vector2 diff = ((target.pos - tr.parent.InverseTransformPoint(this.trans.position)).normalized);
        float direction = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
        shotObj.angle = Vector3.forward * direction;

        shotObj.Init(shotData, false, ObjectShot.Parent.Enemy);
    }

    protected void ShotToFront()
    {
        // Always instantiates, without the pool, and fires from the root's position with the
        // root's rotation.
        var obj = Instantiate<GameObject>(shotData.commons.prefab);
        obj.SetActive(true);
        obj.transform.SetParent(this.gameObject.transform.parent, false);
        obj.transform.position = this.gameObject.transform.position;
        obj.transform.rotation = transform.rotation;
        var shotObj = obj.GetComponent<ObjectShot>();
        if (shotObj == null)
        {
            shotObj = obj.AddComponent<ObjectShot>();
        }

        shotObj.Init(shotData, false, ObjectShot.Parent.Enemy);
    }

}
