/*
 * Plain data types for the shooter, with no behaviour. Most are marked serializable so Unity can
 * store them in inspector fields. They nest into larger definitions: OPTION holds a SHOT, which
 * groups common, rapid-fire, speed, swing and breakable settings, and BULT_SET and BULT_HDL bundle
 * the BULT_* model, speed, angle and scale pieces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace shooting
{
    #region enum

    public enum AdvicePoint
    {
        Stage,
        FinalStage,
        NoShot,
        Other,
    }

    /// <summary>
    /// Used by ITEM_PARAM.type and by the SHOT_BREAKABLE.dropItems array.
    /// </summary>
    public enum ItemType
    {
        PowerUp,
        OptionEnergyS,
        OptionEnergyL,
    }

    #endregion

    #region structure

    /// <summary>
    /// Animation names for player respawn, destruction and stage clear.
    /// </summary>
    [Serializable]
    public struct ANIM_NAME_PLAYER
    {
        public string comeback;
        public string explosion;
        public string clear; //ステージクリア時の演出（安全地帯や数値計算をしている時カメラを寄らせたい）
    }

    /// <summary>
    /// One step of a timed sequence: start time, idle time after firing, optional model animation
    /// and the turret shots to fire.
    /// </summary>
    [Serializable]
    public struct Action
    {
        [TooltipAttribute("呼び出すタイミングの時間 0~ ")]
        public float Time;   //Sequenceの行動に開始されるまでの時間
        [Tooltip("全ての射出動作後の何もしない時間")]
        public float waitTime;
        [Tooltip("モデルのアニメーションを行う場合 0 以上の値を入れる")]
        public int ModelAnimationID;        //モデルのアニメーション
        [Tooltip("Burret設定リスト")]
        public List<TurretAction> turretActions;
    }

    /// <summary>
    /// Unity's serializer cannot store nested lists directly, so the list is wrapped in a struct.
    /// </summary>
    [Serializable]
    public struct ActionList
    {
        public List<Action> actions;
    }

    /// <summary>
    /// Unsigned fields, so negative angles cannot be stored.
    /// </summary>
    [Serializable]
    public struct BULT_ANGLE
    {
        public uint Roll;
        public uint Yaw;
        public uint Pitch;
    }

    /// <summary>
    /// Runtime bullet handle: the Set* members keep the values restored on reset, while Speed,
    /// AccTime and SpeedWd track current motion.
    /// </summary>
    [Serializable] public struct BULT_HDL
    {
        public BULT_SPEED SetSpeed;     //初期化、リセット時のパラメータ
        public BULT_ANGLE SetAngle;     //角度
        public BULT_MODEL SetModel;     //モデル構成
        public BULT_SCALE SetScale;     //スケール構成

        public float Speed;             //現状の速度
        public int AccTime;             //経過時間
        public float SpeedWd;           //加速時の足しこみ値
    }

    [Serializable]
    public struct BULT_MODEL
    {
        public UnityEngine.Object[] PolIvuListPtr;  /* ポリゴン情報リスト指定	*/
        public uint MtreeId;        /* モータツリー編集リスト指定	*/
        public uint MotionId;           /* モーションID 空なら不使用	*/
        public uint ShapeId;            /* 形状ID						*/
        public uint CollisionId;        /* 当たり判定情報				*/
        public float FlyHigh;           /* 当たり判定高さ				*/
        public float RankSpeedRate;     /* 表示ランク速度補正			*/
        public float DispHigh;          /* 表示地上高					*/
    }

    [Serializable]
    public struct BULT_SCALE
    {
        public float X;
        public float Y;
        public float Z; //下の３つはスケール(ファイル冒頭がX、間がY、最後がZ)
    }

    /// <summary>
    /// Complete bullet definition; SHOT_SET wraps one of these.
    /// </summary>
    [Serializable]
    public struct BULT_SET
    {
        public BULT_MODEL ModelPtr;
        public BULT_SPEED SpeedPtr;
        public BULT_ANGLE StepAngle;
        public BULT_SCALE Scale;
    }

    [Serializable]
    public struct BULT_SPEED
    {
        public float Speed;
        public float SpeedY; //下３つは速度
        public int AccTime;  //加速にかける時間
    }

    [Serializable]
    public struct DIFFICULTY
    {
        public string name;
    }

    /// <summary>
    /// Which stage's boss prefab appears in the ending, with the position, rotation and scale to
    /// place it.
    /// </summary>
    [Serializable]
    public struct ENDING
    {
        public string stage;
        public GameObject bossPrefab;
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;
    }

    /// <summary>
    /// Unlike its neighbours it has no [Serializable], so Unity will not store fields of this type.
    /// </summary>
    public struct ENEMY_SHOT
    {
        public float shootTiming;
        public int bulletID;
        public int shootNum;
        public float sense;
        public int isShoot;
    }

	[Serializable]
	public struct INVINCIBLE_TIME_PLAYER
	{
		public float comeback;
	}

    /// <summary>
    /// Settings for one item: kind, score, option energy, size, collider radius, animation setup,
    /// and meshes and materials for an inner and an outer part.
    /// </summary>
    [Serializable]
    public struct ITEM_PARAM
    {
        public ItemType type;
        public int score;
        public int optionEnergy;
        public float scaleModel;
        public float colliderRadius;
        public Avatar avatar;
        public RuntimeAnimatorController anim;
        public string outsideObjName;
        public Mesh meshInside;
        public Mesh meshOutside;
        public Material[] matInside;
        public Material[] matOutside;
    }

    /// <summary>
    /// How limit is read depends on limitType: a number of shots for ShotCount, an amount of time
    /// for TimeLimit.
    /// </summary>
    [Serializable]
    public struct OPTION
    {
        public GameObject prefab; //出現実体
        public OPTION_OBJECT type; //オプション種別、ShotはnormalShootを汎用的にしたもので、StandAloneは自分の挙動を持つもの
        public float coolTime; //消滅時間、EraserBulletの挙動の発生時間とは関係がない
        public bool isSingle;  //一つだけにできるか
        public OPTION_LIMIT limitType; //制限種別
        public int limit;              //制限値
        public bool isPlayerSameShot;  //プレイヤーの射撃を同調するか
        public SHOT shot;
        public OPTION_CHILD childOnly; //子供専用
    }
    /// <summary>
    /// Count and length settings for the Child option type.
    /// </summary>
    [Serializable]
    public struct OPTION_CHILD
    {
        public int objectCount;
        public float length;
    }

    [Serializable]
    public enum OPTION_LIMIT
    {
        ShotCount,  //弾数
        TimeLimit,  //時間経過で消滅するか
    }

    [Serializable]
    public enum OPTION_OBJECT
    {
        Shot,
        Stand,
        Child,
    }

    /// <summary>
    /// Full settings for one shot type, split into five groups.
    /// </summary>
    [Serializable]
    public struct SHOT
    {
        public SHOT_COMMON commons;
        public SHOT_RAPID rapid;
        public SHOT_SPEED speed;
        public SHOT_SWING swing;
        public SHOT_BREAKABLE breakable;
    }

    [Serializable]
    public struct SHOT_COMMON
    {
        public GameObject prefab; //弾のPrefab
        public float power; //攻撃力としてかかる値
        public int soundId;             //発射SE
        public int effHitId;            //着弾エフェクトID(0,1,2?想定)
        public bool isHitEffBul;    //着弾エフェクトで扱う弾
        public Vector3 effShotScale;
    }

    /// <summary>
    /// Settings for bullets that can be shot down: life, explosion effect id, score and the kinds
    /// of item dropped.
    /// </summary>
    [Serializable]
    public struct SHOT_BREAKABLE
    {
        public bool isBreakable;
        public float life;
        public int effExplosionId;
        public int score;
        public ItemType[] dropItems; //アイテムごとのドロップ設定
    }

    [Serializable]
    public struct SHOT_RAPID
    {
        public bool isAuto;
        public float intervalTime; //連射間隔
        public float reloadTime;   //弾のリロード時間(0.1fほど"あった方がよい")
        public int bultCount;      //Prefabの１発にどれだけの弾数が入っているか"1以上の値"※指定したBulletの個数に影響
        public int oneShotCount;   //１回のShootCountで出力する弾の個数,0でもとりあえず動くようにはしておく
    }

    /// <summary>
    /// Pairs a BULT_SET with hit settings; SHOT_HDL and SHOT_ONCE in Shot.cs each hold one.
    /// </summary>
    [Serializable]
    public struct SHOT_SET
    {
        public BULT_SET bulletSet;
        public int HitEffectSeq;  //当たり効果をプレイヤー順調か
        public uint HitSE;          //着弾SE
        public int UseFadeColor;  //弾のFadeColorを使用するか
    }

    [Serializable]
    public struct SHOT_SPEED
    {
        public float speedMin;    //初速度
        public float speedMax;    //最大速度
        public float speedTime;   //加速にかける時間
    }

    [Serializable]
    public struct SHOT_SWING
    {
        public bool isReverse;
        public bool isDiffusion;
        public float swingTime;        //射出角度を中心に揺らす時間
        public float shotAngleSwing;   //連射角度の振り幅
        public float shotAngle;        //弾の射出角度(y)
        public float moveTime;         //移動にかかる時間
        public float shotMoveX;        //連射時の横移動幅
    }

    #endregion
}
