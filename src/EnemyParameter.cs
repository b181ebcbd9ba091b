/*
 * Base enemy driven either by a Bezier move curve or by an Animator clip, with shared shooting,
 * death and player targeting. Init stores the stage data, pattern, shot and curve and enables the
 * matching mover. Play then runs IEMovement or IEWaitAnimationEnd; each calls the virtual OnMove
 * every fixed step, fires once after shotTime, and at the end sets isEnd and either glides off
 * screen or deletes. A static nowTarget, shared by all enemies, picks which of two players is
 * aimed at.
 */
using System.Collections;
using System.Collections.Generic;
using Stage;
using UnityEngine;
using shooting;

public class EnemyParameter : ObjectCharacter {
    [SerializeField]
    private float scale = 1f;
    //  オブジェクトの大きさに依存しない回転半径(m単位）
    protected SHOT shotData;
    /// <summary>
    /// In curve mode, this is the normalized progress elapsed/moveTime. The animator loop never
    /// changes it after Play resets it to 0.
    /// </summary>
    private float seek = 0f;
    protected bool isInit = false;
    protected bool isPlay = false;
    protected bool isEnd;
    /// <summary>
    /// True once the automatic shot has fired. Play also sets it when shotParam1 &lt;= 0, so an
    /// enemy with no shot count never fires automatically.
    /// </summary>
    private bool isShot;
    protected StageEnemyDataEX param;
    protected EnemyAnimationPattern animationPattern;
    protected BezierCurve moveCurve;
    float startTime;
    protected Animator moveAnimator;
    private bool autoDestroy = true;
    /// <summary>
    /// Root local position taken in Start and in every LateUpdate, so MoveDelta is the movement
    /// since the previous LateUpdate.
    /// </summary>
    private Vector3 lastPosition;
    protected ItemType[] dropItem;

    [SerializeField]
    private Transform shotPosition;
    [SerializeField]
    private Transform[] shotPositions;
    /// <summary>
    /// A single list reused by GetShotPositionList to avoid allocating on every shot.
    /// </summary>
    private List<Transform> listShotPosition;
    [SerializeField]
    private bool enableDeadEffect = false;
    protected bool isDeadEffect;
    [SerializeField]
    protected Transform enemyBody;

    private const float gravity = 19.6f;
    /// <summary>
    /// GoToOutOfDisplay averages this many recent deltas.
    /// </summary>
    private const int maxLengthMoveDeltaHistory = 5;

    /// <summary>
    /// Holds at most five recent MoveDelta samples from IEMovement, which GoToOutOfDisplay averages
    /// into a drift speed.
    /// </summary>
    Queue<Vector3> moveDeltaHistory = new Queue<Vector3>();
    #region プロパティ
    /// <summary>
    /// Shotのセットを行います
    /// </summary>
    /// <value>The shot data.</value>
    public SHOT ShotData { set { shotData = value; } }

    /// <summary>
    /// 回転半径(m単位）を取得します
    /// </summary>
    /// <value>The scale.</value>
    public float Scale { get { return scale; } }

    /// <summary>
    /// AutoDestroyの有効無効を設定します
    /// </summary>
    /// <value><c>true</c> if auto destroy; otherwise, <c>false</c>.</value>
    public bool AutoDestroy {
        get { return autoDestroy; }
        set { autoDestroy = value; }
    }

    /// <summary>
    /// 一番最後の移動方向を返します。
    /// </summary>
    /// <value>The move delta.</value>
    public Vector3 MoveDelta {
        // Animator mode compares enemyBody's local position, and curve mode compares the root's,
        // but both against lastPosition, which always stores the root.
        get {
            if (moveCurve == null) {
                return (enemyBody.transform.localPosition - lastPosition);
            } else {
                return (transform.localPosition - lastPosition);
            }
        }
    }
    /// <summary>
    /// 経過時間を返します
    /// </summary>
    /// <value>The elapsed time.</value>
    public float ElapsedTime { get { return Time.time - startTime; } }

    /// <summary>
    /// シークタイムを返します。
    /// アニメーションで動かしている場合にはシークが0~1で記録されます.
    /// 動きがEditableの場合は玩具模型基準で記録されます。
    /// </summary>
    /// <value>The seek.</value>
    public float Seek { get { return seek; } }
    #endregion

    // Start is called before the first frame update
    private void Start() {
        lastPosition = transform.localPosition;
    }

    protected override void LateUpdate() {
        base.LateUpdate();
        // Taken after the base LateUpdate, so the next step's MoveDelta covers everything moved
        // since this point.
        lastPosition = transform.localPosition;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (moveCurve != null) {
            // The curve object belongs to this enemy, so it is destroyed with it.
            Destroy(moveCurve.gameObject);
        }
    }


    protected override void DeleteOther() {
        if (moveCurve != null) {
            Destroy(moveCurve.gameObject);
        }
    }

    /// <summary>
    /// 初期化のセットを行います。
    /// </summary>
    public bool Init(StageEnemyDataEX enemyParam, EnemyAnimationPattern pattern, SHOT shotData, BezierCurve curve = null) {
        moveAnimator = GetComponent<Animator>();

        param = enemyParam;
        animationPattern = pattern;
        moveCurve = curve;
        this.shotData = shotData;

        // Life starts full from the stage data, and lifeMax matches it.
        lifeMax = enemyParam.life;
        life = enemyParam.life;
        explosionEffId = enemyParam.explosionEffectID;

        isPlay = false;
        isEnd = false;
        isInit = true;
        isDeadEffect = false;
        this.explosionAddScore = enemyParam.score;
        this.dropItem = enemyParam.dropItem;

        // アニメーションのセットを行います
        if (moveCurve == null) {
            if (moveAnimator != null) {
                moveAnimator.enabled = true;
            }
            moveAnimator.runtimeAnimatorController = pattern.animation;
            // In animator mode lookAtFront is cleared, so OnMove does not turn the enemy toward
            // its movement.
            param.lookAtFront = false;

            //もし今、非表示だった場合Enableにしてアニメーションを更新する
            if (gameObject.activeSelf == false) {
                // Animators evaluate only on active objects, so the object is briefly activated
                // and updated with zero time to apply the new controller's start pose, then hidden
                // again.
                gameObject.SetActive(true);
                moveAnimator.Update(0f);
                gameObject.SetActive(false);
            }
        } else {
            if (moveAnimator != null) {
                moveAnimator.enabled = false;
            }
        }

        // Re-enables every child collider, since DeadEffect disables them, so an enemy initialized
        // again is hittable.
        var childCols = GetComponentsInChildren<Collider>();
        if (childCols != null) {
            foreach (var col in childCols) {
                col.enabled = true;
            }
        }

        // Called last, so subclasses see all base state already set.
        OnInit();
        return true;
    }

    public virtual void Play() {
        // When the play field's isShotSeared flag is set, the enemy is removed instead of started.
        if (PlayField.Instance.isShotSeared) {
            DeleteEx();
            return;
        }

        // Play before Init does nothing.
        if (!isInit)
            return;

        seek = 0f;
        startTime = Time.time;
        isPlay = true;
        isEnd = false;
        isShot = (param.shotParam1 <= 0f);
        Invincible(0f, true);

        // OnPlay runs before the mover coroutine starts, so subclass settings such as A10's roll
        // values or CH47's animator speed apply from the first OnMove.
        OnPlay();
        if (moveCurve != null) {
            StartCoroutine(IEMovement());
        } else {
            // Restarts the "EnemyMove" state at normalized time 0; IEWaitAnimationEnd watches that
            // time reach 1.
            moveAnimator.Play("EnemyMove", 0, 0);
            StartCoroutine(IEWaitAnimationEnd());
        }
    }

    /// <summary>
    /// 初期化後に呼ばれます
    /// </summary>
    protected virtual void OnInit() {

    }

    /// <summary>
    /// Play開始時に呼ばれます
    /// </summary>
    protected virtual void OnPlay() {

    }

    public virtual void Shot() {
        StartCoroutine(IEShot((int)param.shotParam1, param.shotParam2));
    }

    public virtual void Shot(int shotNum, float duration, SHOT shotData) {
        this.shotData = shotData;
        StartCoroutine(IEShot(shotNum, duration));
    }

    /// <summary>
    /// Same pacing as the subclasses: shotNum bullets spread over duration seconds, stopping once
    /// isEnd is set, but each bullet aims at the target player.
    /// </summary>
    protected virtual IEnumerator IEShot(int shotNum, float duration) {
        for (int i = 0; i < shotNum; i++) {
            if (isEnd) {
                yield break;
            }
            ShotToPlayer();
            yield return new WaitForSeconds(duration / shotNum);
        }
    }

    /// <summary>
    /// Position changes only in curve mode. The rotation curve is evaluated at the travelled
    /// distance seekLength, not at the raw seek time.
    /// </summary>
    protected virtual void OnMove(float seekTime, float elapsedTime) {
        var seekLength = animationPattern.speedCurve.Evaluate(seekTime);
        if (moveCurve != null) {
            Vector3 point = moveCurve.GetPointAtDistance(seekLength);
            transform.position = point;
        }

        if (param.lookAtFront) {
            LookAtFront();
        }
        else {
            if (moveCurve != null) {
                var angle = animationPattern.rotationCurve.Evaluate(seekLength);
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            }
        }
    }

    private IEnumerator IEMovement() {
        float elapsedTime = Time.time - startTime;

        while (true) {
            // With moveTime 4 and 1 second elapsed, seek is 0.25 and speedCurve maps it to a
            // distance.
            seek = elapsedTime / param.moveTime;
            OnMove(seek, elapsedTime);

            // Sampled right after OnMove moves the enemy, so each entry is one step's travel since
            // the last LateUpdate.
            moveDeltaHistory.Enqueue(MoveDelta);

            if (moveDeltaHistory.Count > maxLengthMoveDeltaHistory) {
                moveDeltaHistory.Dequeue();
            }

            // The automatic shot fires once, after shotTime. isShot is set before the distance
            // test, so if the target is within 25 units or missing at that moment, this enemy
            // never fires automatically.
            if (!isShot && elapsedTime > param.shotTime) {
                isShot = true;

                Transform shotTransform;
                // 機体の中心から発射したいという場合のモード
                if (enemyBody != null) {
                    shotTransform = enemyBody;
                } else {
                    shotTransform = transform;
                }

                var playerTransform = GetTargetPlayerTransform();
                if (playerTransform != null && Vector3.Distance(playerTransform.position, shotTransform.position) > 25f) {

                    Shot();
                }

            }

            // The end test uses the refreshed time, so the last OnMove ran with a seek of at most
            // 1, and the enemy can stop slightly before the curve's end.
            elapsedTime = Time.time - startTime;
            if (elapsedTime > param.moveTime) break;
            yield return new WaitForFixedUpdate();
        }
        isEnd = true;
        isPlay = false;
        // With AutoDestroy, the curve is discarded and the enemy keeps drifting in its last
        // direction before deletion; without it, the enemy just stays where it stopped.
        if (AutoDestroy) {
            if (moveCurve != null) {
                Destroy(moveCurve.gameObject);
            }
            StartCoroutine(GoToOutOfDisplay());
        }

        yield break;
    }

    private IEnumerator IEWaitAnimationEnd() {
        // デバッグ時にモードから抜けられなくなるのでチェック
        if (moveAnimator == null) {
            Debug.LogWarning("Animator is null");
        }
        // seek is not advanced in this loop, so OnMove always receives the value Play left, 0.
        var elapsedTime = Time.time - startTime;
        while (true) {
            OnMove(seek, elapsedTime);
            // Unlike IEMovement, this shot has no distance or presence check on the player.
            if (!isShot && elapsedTime > param.shotTime) {
                isShot = true;
                Shot();
            }
            elapsedTime = Time.time - startTime;
            if (param.lookAtFront) {
                LookAtFront();
            }
            var aTime = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // Ends when the current state's normalized time reaches 1, which is the end of the
            // clip's first pass.
            if (aTime >= 1f) {
                break;
            }
            yield return new WaitForFixedUpdate();
        }
        isEnd = true;
        isPlay = false;
        if (AutoDestroy) {
            if (moveCurve != null) {
                Destroy(moveCurve.gameObject);
            }
            // Animator-driven enemies are deleted immediately instead of gliding off screen.
            Delete(0f);
        }
        yield break;
    }

    /// <summary>
    /// Slot 0 is always shotPosition, even when null, followed by every entry of shotPositions. The
    /// same list is cleared and refilled on each call, so callers must not keep it across calls.
    /// </summary>
    protected List<Transform> GetShotPositionList() {
        if (listShotPosition == null) {
            listShotPosition = new List<Transform>();
        } else {
            listShotPosition.Clear();
        }
        listShotPosition.Add(shotPosition);
        if (shotPositions != null && shotPositions.Length > 0) {
            listShotPosition.AddRange(shotPositions);
        }
        return listShotPosition;
    }

    protected virtual void ShotToPlayer() {
        var target = GetTargetPlayerTransform();

        var shotPositions = GetShotPositionList();
        for (int i = 0; i < shotPositions.Count; i++) {

            // 中心から打ちたいという用途もあるのでStartを優先
            if (i == 0 && shotPositions[0] == null) {
                if (shotPositions.Count > 1) {
                    continue;
                }
            }
            GameObject obj;
            if (ObjectPoolManager.Instance != null) {
                obj = ObjectPoolManager.GetObject(shotData.commons.prefab);
            } else {
                obj = Instantiate<GameObject>(shotData.commons.prefab);
            }
            obj.SetActive(true);

            if (target != null) {
                // false for worldPositionStays keeps the prefab's local pose under the player's
                // parent, and that pose is then overwritten below.
                obj.transform.SetParent(target.transform.parent, false);
            } else {
                obj.transform.SetParent(this.transform.parent, false);
            }

            obj.transform.localPosition = Vector3.zero;
            if (shotPositions[i] == null) {
                if (this.enemyBody != null) {
                    obj.transform.position = this.enemyBody.position;
                } else {
                    obj.transform.position = this.transform.position;
                }

            } else {
                obj.transform.position = shotPositions[i].position;
            }
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            var shotObj = obj.GetComponent<ObjectShot>();
            if (shotObj == null) {
                shotObj = obj.AddComponent<ObjectShot>();
            }

            // The aim is computed in the parent's local 2D space. Atan2 minus 90 makes 0° point
            // along +Y: a target straight up (0,1) gives 90-90=0, and one to the right (1,0) gives
            // -90.
            if (target != null) {
                Transform point = GetTargetPlayerTransform();
                var targetPos = GetTargetPlayerPos();
                Vector2 diff;

                if (shotPositions[i] == null) {
                    if (this.enemyBody != null) {
                        var firePos = transform.parent.InverseTransformPoint(enemyBody.position);
                        diff = ((targetPos - firePos).normalized);
                    } else {
                        // Uses the inherited pos as the fire point.
                        diff = ((targetPos - pos).normalized);
                    }
                } else {
                    var toTarget = point.parent.InverseTransformDirection(point.position - shotPositions[i].position);
                    diff = toTarget.normalized;
                }
                float direction = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
                shotObj.angle = Vector3.forward * direction;
                // Reparents under the target's parent while keeping the world pose just set.
                obj.transform.SetParent(target.transform.parent, true);
            } else {
                // With no target player, the bullet copies the enemy's rotation, and shotObj.angle
                // is left as the bullet already had it.
                obj.transform.rotation = transform.rotation;
            }

            // SetParent with true can change local scale to preserve the world scale, so it is
            // reset to one before Init.
            obj.transform.localScale = Vector3.one;
            shotObj.Init(shotData, false, ObjectShot.Parent.Enemy);
        }
    }

    protected virtual void ShotToFront() {
        var shotPositions = GetShotPositionList();
        for (int i = 0; i < shotPositions.Count; i++) {
            if (i == 0 && shotPositions[0] == null) {
                if (shotPositions.Count > 1) {
                    continue;
                }
            }


            GameObject obj;
            if (ObjectPoolManager.Instance != null) {
                obj = ObjectPoolManager.GetObject(shotData.commons.prefab);
            } else {
                obj = Instantiate<GameObject>(shotData.commons.prefab);
            }
            obj.SetActive(true);
            obj.transform.SetParent(this.gameObject.transform.parent, false);

            if (shotPositions[i] == null) {
                if (this.enemyBody == null) {
                    obj.transform.position = transform.position;
                } else {
                    obj.transform.position = this.enemyBody.position;
                }
            } else {
                obj.transform.position = shotPositions[i].position;
            }

            if (this.enemyBody == null) {
                obj.transform.rotation = transform.rotation;
            } else {
                // With a body, the bullet takes the body's rotation times a fixed
                // Euler(0,-180,-90) offset.
                obj.transform.rotation = enemyBody.rotation * Quaternion.Euler(0, -180, -90f);
            }

            var shotObj = obj.GetComponent<ObjectShot>();
            if (shotObj == null) {
                shotObj = obj.AddComponent<ObjectShot>();
            }
            // Without a target player the shot stays under this enemy's parent.
            Transform target = GetTargetPlayerTransform();
            if (target != null) {
                obj.transform.SetParent(target.parent, true);
            }
            obj.transform.localScale = Vector3.one;
            shotObj.Init(shotData, false, ObjectShot.Parent.Enemy);
        }
    }

    /// <summary>
    /// Sets only the z angle to the rotation that turns +Y onto MoveDelta. Moving along +X gives
    /// 270. Movement under 1e-6 leaves the heading unchanged.
    /// </summary>
    protected void LookAtFront() {
        if (MoveDelta.magnitude > 1e-06f) {
            var angle = transform.localEulerAngles;
            angle.z = Quaternion.FromToRotation(Vector3.up, MoveDelta).eulerAngles.z;
            transform.localEulerAngles = angle;
        }
    }
    /// <summary>
    /// Returns false with -1 when the enemy has not moved, so callers keep their current heading
    /// instead of using the angle.
    /// </summary>
    protected bool GetLookAtFrontAngle(out float angle) {
        if (MoveDelta.magnitude > 1e-06f) {
            angle = Quaternion.FromToRotation(Vector3.up, MoveDelta).eulerAngles.z;
            return true;
        }
        angle = -1;
        return false;
    }

    /// <summary>
    /// 爆発を行います。
    /// </summary>
    public override void Explosion() {
        // isEnd is set first, so running IEShot loops stop at their next iteration.
        isEnd = true;
        if (dropItem != null && enableItemDrop) {
            // Each item leaves along the drop axis turned by a random ±30°, with a random ±2
            // y-angle, staggered 0.05 s apart; the third item starts after 0.1 s.
            var itemDropAxis = ObjectItem.GetDropItemAxis(this);
            Vector3 pos;
            if (enemyBody == null) {
                pos = this.trans.position;
            } else {
                pos = this.enemyBody.position;
            }
            for (int i = 0; i < dropItem.Length; i++) {
                var spreadAngle = UnityEngine.Random.Range(-30f, 30f);
                var axis = ObjectBase.RotateVector(itemDropAxis, spreadAngle);
                var dYAngle = UnityEngine.Random.Range(-2f, 2f);
                DropItem(dropItem[i], axis, pos, dYAngle, i * 0.05f);
            }
        }
        // Effect IDs below 20 are raised to 20.
        if (explosionEffId < 20) {
            explosionEffId = 20;
        }
        // The falling dead effect runs only with a positive delay. isDeadEffect then makes Delete
        // schedule ExplosionEffect.
        if (explosionDereteDelay > 0f) {
            isDeadEffect = true;
            DeadEffect();
        }
        SoundManager.CallSE("ENEMY_EXPL");

        if (enemyBody != null) {
            base.Explosion(enemyBody);
        } else {
            base.Explosion();
        }
    }

    protected virtual void DeadEffect() {
        // Stopping all coroutines halts movement and shooting, and disabling colliders prevents
        // further hits while the model falls.
        StopAllCoroutines();
        // モデルを落下させるエフェクト．
        var cols = GetComponentsInChildren<Collider>();
        if (cols != null) {
            foreach (var col in cols) {
                col.enabled = false;
            }
        }
        if (moveAnimator != null) {
            moveAnimator.enabled = false;
        }
        // Random tilt of up to ±30° on x and y, applied gradually over the delay.
        var toAngle = new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f), 0f);
        StartCoroutine(IEDeadEffect(toAngle));
    }

    protected IEnumerator IEDeadEffect(Vector3 toAngle) {
        var delay = explosionDereteDelay;
        GetComponentsInChildren<Collider>();
        yield return null;
        var eTime = 0f;
        var speed = 0f;

        while (true) {
            var dt = Time.deltaTime;
            // Each frame adds the fraction dt/delay of the total motion. Over delay seconds the
            // body travels about 19.6 units along its local z and reaches the full toAngle tilt;
            // with a 2 s delay, that is 9.8 units per second. The loop stops 0.05 s early.
            speed += -gravity * (dt / delay);
            transform.Translate(new Vector3(0, 0, gravity * (dt / delay)));
            transform.localRotation *= Quaternion.Euler(toAngle * (dt / delay));

            eTime += dt;
            if (eTime >= (delay - 0.05f)) {
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// The move delta history.
    /// </summary>
    protected Queue<Vector3> MoveDeltaHistory {
        get { return moveDeltaHistory; }
    }

    /// <summary>
    /// Sums the queued deltas and divides by maxLengthMoveDeltaHistory; with five entries queued,
    /// this is their mean. That per-step vector is added every fixed step for five seconds, then
    /// the enemy is deleted. Deltas of (0.1,0,0) keep it moving 0.1 along x per step.
    /// </summary>
    protected IEnumerator GoToOutOfDisplay() {
        var eTime = ElapsedTime;
        var moveSpeed = Vector3.zero;

        foreach (var v in moveDeltaHistory) {
            moveSpeed += v;
        }
        moveSpeed /= maxLengthMoveDeltaHistory;


        if (moveAnimator != null) {
            moveAnimator.enabled = false;
        }

        // 描画部分が無い場合は描画されないので破棄する
        var rs = GetComponentsInChildren<Renderer>(true);
        if (rs == null || rs.Length <= 0) {
            if (moveCurve != null) {
                Destroy(moveCurve.gameObject);
            }
            Delete(explosionDereteDelay);
            yield break;
        }

        while (ElapsedTime - eTime < 5f) {
            transform.localPosition += moveSpeed;

            yield return new WaitForFixedUpdate();
        }
        if (moveCurve != null) {
            Destroy(moveCurve.gameObject);
        }
        Delete(explosionDereteDelay);
        yield break;
    }

    /// <summary>
    /// 指定時間後に削除を行います。
    /// </summary>
    /// <param name="delayTime">Delay time.</param>
    public override void Delete(float delayTime) {
        // A pending dead effect schedules the explosion effect after the same delay. Clearing the
        // flag makes that happen only once.
        if (isDeadEffect) {
            Invoke("ExplosionEffect", delayTime);
            isDeadEffect = false;
        }
        base.Delete(delayTime);

    }

    protected virtual void ExplosionEffect() {
        if (enemyBody != null) {
            // The effect plays at the body when there is one, otherwise at the root.
            EffectManager.Call(explosionEffId, enemyBody, false, ObjectShot.Parent.Enemy);
        } else {
            EffectManager.Call(explosionEffId, trans, false, ObjectShot.Parent.Enemy);
        }
    }

    #region スタティック機能
    /// <summary>
    /// 0 targets Player1 and 1 targets Player2. It is static, so every enemy shares one target.
    /// </summary>
    private static int nowTarget;
    public static int NowTargetPlyer { get { return nowTarget; } }

    public static void OnPlayerDead(int player) {
        // Switches only when the current target died: from 0 to 1 if Player2 exists, otherwise to
        // 0 if Player1 exists.
        if (nowTarget == player) {
            if (nowTarget == 0 && ObjectPlayer<Player2>.instance != null) {
                nowTarget = 1;
            } else if (ObjectPlayer<Player1>.instance != null) {
                nowTarget = 0;
            }
        }
    }

    /// <summary>
    /// プレイヤーのトランスフォームを返します
    /// </summary>
    /// <returns>The target player transform.</returns>
    public static Transform GetTargetPlayerTransform() {
        // Every target getter first re-runs OnEndContinue, so the choice is refreshed on each
        // query.
        OnEndContinue();
        if (nowTarget == 0) {
            if (ObjectPlayer<Player1>.instance == null) {
                return null;
            }
            return ObjectPlayer<Player1>.instance.transform;
        } else {
            if (ObjectPlayer<Player2>.instance == null) {
                return null;
            }
            return ObjectPlayer<Player2>.instance.transform;
        }
    }

    /// <summary>
    /// プレイヤーの現在位置を返します
    /// </summary>
    /// <returns>The target player position.</returns>
    public static Vector3 GetTargetPlayerPos() {
        OnEndContinue();
        if (nowTarget == 0) {
            if (ObjectPlayer<Player1>.instance == null) {
                // A missing player yields Vector3.zero, which callers cannot tell from a player at
                // the origin.
                return Vector3.zero;
            }
            return ObjectPlayer<Player1>.instance.pos;
        } else {
            if (ObjectPlayer<Player2>.instance == null) {
                return Vector3.zero;
            }
            return ObjectPlayer<Player2>.instance.pos;
        }
    }

    /// <summary>
    /// プレイヤーのキャラクター係数を返します。
    /// </summary>
    /// <returns>The target player chara.</returns>
    public static ObjectCharacter GetTargetPlayerChara() {
        OnEndContinue();
        if (nowTarget == 0) {
            if (ObjectPlayer<Player1>.instance == null) {
                return null;
            }
            return ObjectPlayer<Player1>.instance;
        } else {
            if (ObjectPlayer<Player2>.instance == null) {
                return null;
            }
            return ObjectPlayer<Player2>.instance;
        }
    }

    /// <summary>
    /// コンティニューの時に切替を行います
    /// </summary>
    public static void OnEndContinue() {
        // Keeps the current target if that player exists and PlayerUI reports it playing.
        // Otherwise it moves to the other player if that one qualifies. If neither does, nowTarget
        // is left unchanged.
        if (nowTarget == 0) {
            if (ObjectPlayer<Player1>.instance != null && PlayerUI.Instance.isPlay(false)) {
                nowTarget = 0;
            } else if (ObjectPlayer<Player2>.instance != null && PlayerUI.Instance.isPlay(true)) {
                nowTarget = 1;
            }
        } else {
            if (ObjectPlayer<Player2>.instance != null && PlayerUI.Instance.isPlay(true)) {
                nowTarget = 1;
            } else if (ObjectPlayer<Player1>.instance != null && PlayerUI.Instance.isPlay(false)) {
                nowTarget = 0;
            }
        }
    }

    public override void HitShot(float power, ObjectShot.Parent shotType) {
        base.HitShot(power, shotType);
        // After the base applies damage, a kill credits explosionAddScore to the shooting player's
        // score. Other shot parents score nothing.
        if (this.life <= 0) {
            switch (shotType) {
                case ObjectShot.Parent.Player1:
                    PlayerInfo.p1_score += explosionAddScore;
                    break;
                case ObjectShot.Parent.Player2:
                    PlayerInfo.p2_score += explosionAddScore;
                    break;
                default:
                    break;
            }
        }
    }

    public override void HitShot(SHOT shot, ObjectShot.Parent shotType) {
        // Only the shot's power is used.
        HitShot(shot.commons.power, shotType);
    }
    #endregion
}
