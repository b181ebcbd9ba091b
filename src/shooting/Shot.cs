/*
 * Internal runtime structs for shots. SHOT_HDL is the state of one live bullet, wrapping a
 * BULT_HDL for motion and a SHOT_SET for its definition. SHOT_PARAM holds firing settings such as
 * bullets per volley, interval and on-screen limits, starting from a SHOT_ONCE entry.
 */
using UnityEngine;

namespace shooting
{
    #region structure

    internal struct SHOT_HDL
    {
        public BULT_HDL BultHdl;
        public int BufIndex;          /* 自分が居るバッファ位置	*/
        public uint Status;             /* 現在の状況管理*/
        public SHOT_SET SetPtr;       /* 弾設定						*/

        public uint FrameCnt;           /* ショットの生存期間カウンタ	*/
        public uint ShotId;             /* ショットID				*/

        public int WdTime;              //射出位置をくらましするフレーム(消えるまで)

        public float FadeColR;
        public float FadeColG;
        public float FadeColB;
        public int UseFaceColor;

        int AccMoveTime;    /* 移動不規則用加速時間		*/
        float AccMoveSpd;   /* 移動不規則用加速速度		*/
        float AccMoveSpdAdd;/* 自弾不規則用加速加算値		*/
        int AccTurnTime;    /* 旋回不規則用加速時間		*/
        int AccTurnTarget;  /* 旋回不規則用目標値		*/
        int SeqTargetId;    /* シーケンス機能使用時のシーケンスの値	*/
    }

    /// <summary>
    /// One bullet entry of a volley: its SHOT_SET and an integer angle offset.
    /// </summary>
    internal struct SHOT_ONCE
    {
        public SHOT_SET ShotSetPtr;     /* 弾設定を指す	*/
        public int OffsetAglH;          /* 角度											*/
    }

    internal struct SHOT_PARAM
    {
        public SHOT_ONCE ShotOncePtr;       /* 初回の設定								*/
        /* (ここを途中に指しかえると途中から弾の種類が変化する)	*/
        public int ShotOnceNum;             /* 一回の射撃の弾数							*/
        /// <summary>
        /// Counted in frames, like FrameCnt and WdTime in SHOT_HDL.
        /// </summary>
        public int Interval;                /* 早さ（フレーム数）							*/
        public int ScreenLimit;             /* 画面内の制限個数							*/
        public int ShotEndurance;           /* この個数を越えると射撃しない/する			*/

        public float Power;
        /* スイング系　↓は単位に注意！！
	
		2015-06-26 旧システムだと
		　swing_w:角度が度数　swing_s:座標がドット数
		という混在した管理形式(SWING系の描画ロジックで角度及び座標算出時の表現がかみ合わない形式)だったので、
		今回変更に合わせて角度は度数、座標はドット数となるよう変更。
		*/
        public float SwingWidth;        /* スイングの振れ幅							*/
        public float SwingPos;          /* スイングの起点を移動						*/
        public int ShotWdTime;          //射出された弾で地上物と接触するまでの間,
                                        //弾の視界から消す時間※これが無いと連射時後方で発射する弾が見えてしう
        public int FireEffectSeq;       /* 発射エフェクト定義リストID（※０オリジン	*/
        public uint FireSE;            /* 発射SE									*/
    }

    #endregion
}
