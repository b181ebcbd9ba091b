/*
 * A helper unit attached to a player that fires its own shots until a shot count or a time limit
 * runs out. One of the Init overloads must run first: it stores the owner, option data and shot
 * parent, loads the limit, and clears isInit, which otherwise keeps Update idle. Each Update first
 * reacts to PlayField's isShotSeared flag, returning early while it is on; when the flag turns on,
 * ShotCount options hide their children and TimeLimit options delete themselves. Otherwise the
 * option moves, is clamped to the player border, fires and counts down its limit. Delete notifies
 * the owner, then pools or destroys the object.
 */
using UnityEngine;
using shooting;
using Rensaren;

public class ObjectOption : ObjectBase {
    [SerializeField] private Transform shotPoint;
    [SerializeField] private ParticleSystem shotEffect;
    [SerializeField] private bool isChangeColor;
    [SerializeField] private Color colorFrom = Color.white, colorTo = Color.white;
    [SerializeField] private float colorSpeed = 1f;

    private Scriptableobject_OptionAttack data;

    /// <summary>
    /// Counts down in seconds from the limit for TimeLimit options; for ShotCount options Init
    /// leaves it untouched, yet it still falls each frame and drives the Stand sway and colour
    /// phase.
    /// </summary>
    private float limitTimer = 0;
    /// <summary>
    /// Shots remaining for ShotCount options; it drops once per CreateShot call, not once per
    /// bullet.
    /// </summary>
    private int limitCounter = 0;

    /// <summary>
    /// Burst state: shotTime marks the burst start, shotTimeAuto spaces volleys within it,
    /// shotCount counts volleys, isReverse alternates swing.
    /// </summary>
    private ObjectPlayer<Player1>.ShotInfo shot = ObjectPlayer<Player1>.ShotInfo.initalize;

    private ObjectCharacter player;
    /// <summary>
    /// Selects which player the spawned shots belong to.
    /// </summary>
    private bool is2 = false;
    private Transform parentShot;
    /// <summary>
    /// Last seen value of PlayField.isShotSeared, so the option reacts only when the flag changes.
    /// </summary>
    private bool isShotSeared;
    /// <summary>
    /// Children found when the flag turned on, kept so the same set can be reactivated.
    /// </summary>
    private Transform[] childList;
    /// <summary>
    /// Means not yet initialised: it starts true and both Init overloads set it false.
    /// </summary>
    private bool isInit = true;
    /// <summary>
    /// Anchor captured at Init that the Stand movement oscillates around.
    /// </summary>
    private Vector3 startPos = Vector3.zero;

	/// <summary>
	/// 初期化からの生成
	/// </summary>
	public void Init(Player1 player, Scriptableobject_OptionAttack data, Transform parentShot)
    {
        is2 = false;
        this.player = player;
        this.data = data;
        this.parentShot = parentShot;
        shot = ObjectPlayer<Player1>.ShotInfo.initalize;
        // Other limit types leave both counters unchanged.
        switch (data.setData.limitType)
        {
            case OPTION_LIMIT.ShotCount:
                limitCounter = data.setData.limit;
                break;
            case OPTION_LIMIT.TimeLimit:
                limitTimer = data.setData.limit;
                break;
        }
	    isInit = false;
	    // startPos is taken from the current pos, so the option should be positioned before Init.
	    startPos = pos;
        isShotSeared = false;
	}

	/// <summary>
	/// 初期化からの生成
	/// </summary>
	public void Init(Player2 player, Scriptableobject_OptionAttack data, Transform parentShot)
    {
        // Same as the Player1 overload apart from is2 being true.
        is2 = true;
		this.player = player;
        this.data = data;
        this.parentShot = parentShot;
        shot = ObjectPlayer<Player1>.ShotInfo.initalize;
        switch (data.setData.limitType)
        {
            case OPTION_LIMIT.ShotCount:
                limitCounter = data.setData.limit;
                break;
            case OPTION_LIMIT.TimeLimit:
                limitTimer = data.setData.limit;
                break;
        }
        isInit = false;
        startPos = pos;
        isShotSeared = false;
    }

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
    {
		if (isInit)
		{
			return;
		}

        //オプションが引っ込む処理済み
        if (Rensaren.Singleton<PlayField>.Instance.isShotSeared)
        {
            // Acts only on the frame the flag turns on; later frames just return.
            if(isShotSeared != Rensaren.Singleton<PlayField>.Instance.isShotSeared)
            {
                switch (data.setData.limitType)
                {
                    case OPTION_LIMIT.ShotCount:
                        // GetComponentsInChildren includes this object's own Transform, hence the
                        // skip below, and finds only active children.
                        childList = trans.GetComponentsInChildren<Transform>();
                        for (int i = 0;i < childList.Length; i++)
                        {
                            if (childList[i].gameObject != gameObject)
                            {
                                childList[i].gameObject.SetActive(false);
                            }
                        }
                        if (player is Player1) { (player as Player1).ClearPointCache(); }
                        if (player is Player2) { (player as Player2).ClearPointCache(); }
                        break;
                    case OPTION_LIMIT.TimeLimit:
                        // Time-limited options are removed outright instead of hidden.
                        Delete();
                        break;
                }
            }
            isShotSeared = Rensaren.Singleton<PlayField>.Instance.isShotSeared;
            return;
        }
        else
        {
            if (isShotSeared != Rensaren.Singleton<PlayField>.Instance.isShotSeared)
            {
                switch (data.setData.limitType)
                {
                    case OPTION_LIMIT.ShotCount:
                        // Null when the flag turned on for a non-ShotCount type or never turned on
                        // at all.
                        if(childList != null)
                        {
                            for (int i = 0; i < childList.Length; i++)
                            {
                                if (childList[i].gameObject != gameObject)
                                {
                                    childList[i].gameObject.SetActive(true);
                                }
                            }
                            // On return the option snaps to its owner's position, and the owner's
                            // point cache is cleared as it was on hiding.
                            gameObject.transform.position = player.transform.position;
                            if (player is Player1) { (player as Player1).ClearPointCache(); }
                            if (player is Player2) { (player as Player2).ClearPointCache(); }
                        }
                        break;
                }
                // Updated only on a change here; in the flag-on branch it is assigned every frame.
                isShotSeared = Rensaren.Singleton<PlayField>.Instance.isShotSeared;
            }
        }

		// Move first, clamp to the player border, then fire and count down the limit.
		OnUpdateMove();
		BorderCheck(CameraRect.ScaleBorder.Player);
		OnUpdateAutoShot();
        OnUpdateLimit();
    }

    /// <summary>
    /// 動作時の移動を処理
    /// </summary>
    private void OnUpdateMove()
    {
        switch (data.setData.type)
        {
            case OPTION_OBJECT.Stand:
                // Stand options sway along forward rotated 90 degrees about z with amplitude 1;
                // since limitTimer falls by 1 per second, one cycle takes about 0.63 s (2π/10).
                pos = startPos + Quaternion.Euler(Vector3.forward * 90) * forward * Mathf.Sin(limitTimer * 10);
                break;
        }
    }

    private void OnUpdateAutoShot()
    {
        // With isPlayerSameShot off a new burst may start on its own; with it on, the owner's shot
        // key must be held.
        if (data.setData.isPlayerSameShot == false || (player as IObjectPlayer).isInputShotKey)
        {
            // A new burst starts once reloadTime has passed since the last one began: with
            // reloadTime 0.5 and a burst at 10.0, the next starts after 10.5.
            if(Mathf.Abs(shot.shotTime - Time.time) > data.setData.shot.rapid.reloadTime)
            {
                shot.shotTime = Time.time;
                shot.shotTimeAuto = 0;
                shot.shotCount = 0;
                shot.isReverse = false;
            }
        }

        // Within a burst, up to bultCount volleys fire, each more than intervalTime after the
        // last; shotTimeAuto reset to 0 lets the first fire at once.
        if (shot.shotCount < data.setData.shot.rapid.bultCount && Mathf.Abs(shot.shotTimeAuto - Time.time) > data.setData.shot.rapid.intervalTime)
        {
            shot.shotTimeAuto = Time.time;
            CreateShot();
            shot.shotCount++;
            limitCounter--;
        }
    }

    /// <summary>
    /// ショット生成
    /// </summary>
    private void CreateShot()
    {
        tmpInt = data.setData.shot.rapid.oneShotCount;
        // A oneShotCount of zero or less still fires one shot.
        if (tmpInt <= 0)
        {
            tmpInt = 1;
        }

        if (data.setData.shot.swing.isDiffusion)
        {
            // tmpFloat is the swing scale handed to each shot: with diffusion, even counts start
            // at 0.5 and odd at 0, but counts below 3 use 1; without diffusion every shot gets 1.
            tmpFloat = tmpInt % 2 == 0 ? 0.5f : 0;
            if (tmpInt < 3)
            {
                tmpFloat = 1;
            }
        }
        else
        {
            tmpFloat = 1;
        }
        for (loop = 0; loop < tmpInt; loop++)
        {
            InstanceShot(shot.isReverse, tmpFloat);

            // Consecutive shots alternate isReverse, and the value carries over between volleys
            // until a new burst resets it.
            if (data.setData.shot.swing.isReverse)
            {
                shot.isReverse = !shot.isReverse;
            }
            // Scales rise every second shot, so 5 shots get 0, 1, 1, 2, 2 and 4 shots get 0.5,
            // 0.5, 1.5, 1.5, pairing with the alternating isReverse.
            if (data.setData.shot.swing.isDiffusion)
            {
                if (tmpInt % 2 == 0)
                {
                    if (loop % 2 == 1)
                    {
                        tmpFloat++;
                    }
                }
                else
                {
                    if (loop % 2 == 0)
                    {
                        tmpFloat++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// ショット個別処理
    /// </summary>
    private void InstanceShot(bool isReverse, float swingScale)
    {
        var objBult = ObjectPoolManager.GetObject(data.setData.shot.commons.prefab);
        objBult.SetActive(true);
        // Parented without keeping world values, then placed at shotPoint with the option's
        // rotation.
        objBult.transform.SetParent(parentShot, false);
        objBult.transform.position = shotPoint.transform.position;
        objBult.transform.rotation = trans.rotation;
        ObjectShot shotObj = objBult.GetComponent<ObjectShot>();
        if (shotObj == null)
        {
            // Adds a plain ObjectShot when the prefab lacks one.
            shotObj = objBult.AddComponent<ObjectShot>();
        }
        shotObj.Init(data.setData.shot, isReverse, is2 ? ObjectShot.Parent.Player2 : ObjectShot.Parent.Player1, swingScale);

        if (isChangeColor)
        {
            // Colour moves between colorFrom and colorTo by |sin(limitTimer * colorSpeed)|, so
            // with colorSpeed 1 it goes from one end to the other in about 1.57 s.
            Color color = Color.Lerp(colorFrom, colorTo, Mathf.Abs(Mathf.Sin(limitTimer * colorSpeed)));
            if (shotObj is ObjectShot_ColorSet)
            {
                (shotObj as ObjectShot_ColorSet).SetColor(color);
                // The effect's start colour follows only when the shot is an ObjectShot_ColorSet.
                if (shotEffect != null)
                {
                    var effectMain = shotEffect.main;
                    effectMain.startColor = color;
                }
            }
        }
        if (shotEffect != null)
        {
            // One particle per bullet, so a volley of n shots emits n.
            shotEffect.Emit(1);
        }
    }

    /// <summary>
    /// 弾数・時間制限処理
    /// </summary>
    private void OnUpdateLimit()
    {
        // Only Child options with a shot count publish their remaining count to PlayerUI.
        if(data.setData.type == OPTION_OBJECT.Child && data.setData.limitType == OPTION_LIMIT.ShotCount)
        {
            if (player is Player1)
            {
                PlayerUI.P1_OptionBult = limitCounter;
            }
            if (player is Player2)
            {
                PlayerUI.P2_OptionBult = limitCounter;
            }
        }

		switch (data.setData.limitType)
		{
            case OPTION_LIMIT.ShotCount:
                // Checked before the timer decrement, so a limit of 0 deletes the option on its
                // first update.
                if (limitCounter <= 0)
                {
                    Delete();
                    return;
                }
                break;
            case OPTION_LIMIT.TimeLimit:
                if (limitTimer <= 0)
                {
                    Delete();
                    return;
                }
                break;
		}
        // Runs for every limit type; for ShotCount it only feeds the sway and colour phase.
        limitTimer -= Time.deltaTime;
    }

    /// <summary>
    /// 削除処理
    /// </summary>
    public void Delete()
    {
        // A never-initialised option has no owner, so data is not read here.
        if (player != null)
        {
            if (data.setData.type == OPTION_OBJECT.Child && data.setData.limitType == OPTION_LIMIT.ShotCount)
            {
                if (player is Player1)
                {
                    PlayerUI.P1_OptionBult = 0;
                }
                if (player is Player2)
                {
                    PlayerUI.P2_OptionBult = 0;
                }
            }

            (player as IObjectPlayer).OnDeleteOption(this);
		}

        // Pooled objects are handed back to the pool; others are destroyed.
        if (ObjectPoolManager.isCheck(gameObject))
        {
            ObjectPoolManager.DeActive(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 強制的に発射上限に到達させる
    /// </summary>
    public void EnforceStopShot()
    {
        // Marks the current burst as spent: shotCount at bultCount stops further volleys, and
        // shotTime set to now holds off the next burst for a full reloadTime.
        shot.shotTime = Time.time;
        shot.shotTimeAuto = Time.time;
        shot.shotCount = data.setData.shot.rapid.bultCount;
        shot.isReverse = false;
    }
}
