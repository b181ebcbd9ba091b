using shooting;
using UnityEngine;

public class BaseParameter : MonoBehaviour
{
    /// <summary>
    /// テスト用変数
    /// </summary>
    [SerializeField]
    public bool test;

    /// <summary>
    /// HP
    /// </summary>
    public int hp { get; private set; }

    /// <summary>
    /// プレイヤーかどうか
    /// </summary>
    public bool isPlayer { get; private set; }

    /// <summary>
    /// 弾かどうか
    /// </summary>
    public bool isBullet { get; private set; }

    /// <summary>
    /// エネミーかどうか
    /// </summary>
    public bool isEnemy { get; private set; }

    /// <summary>
    /// エネミー弾かどうか
    /// </summary>
    public bool isEnemyBullet { get; private set; }

    /// <summary>
    /// 弾の場合の能力値
    /// </summary>
    public SHOT_SET? bulletParameter { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public void DefaultSet()
    {
        // Every This… setter calls this first, so at most one role flag is true. A previous role's
        // hp or bulletParameter never carries over.
        bulletParameter = null;

        hp = 0;
        isPlayer = false;
        isBullet = false;
        isEnemy = false;
        isEnemyBullet = false;        
    }

    /// <summary>
    /// プレイヤー設定
    /// </summary>
    public void ThisPlayer(int hp)
    {
        DefaultSet();
        this.hp = hp;
        isPlayer = true;
    }

    /// <summary>
    /// プレイヤーの弾設定
    /// </summary>
    public void ThisPlayerBullet(SHOT_SET bulletParameter)
    {
        // Bullets keep hp at 0, and their stats live only in bulletParameter. Player and enemy
        // keep bulletParameter null.
        DefaultSet();
        this.bulletParameter = bulletParameter;
        isBullet = true;
    }

    /// <summary>
    /// 敵設定
    /// </summary>
    public void ThisEnemy(int hp)
    {
        DefaultSet();
        this.hp = hp;
        isEnemy = true;
    }

    /// <summary>
    /// 敵の弾設定
    /// </summary>
    public void ThisEnemyBullet(SHOT_SET bulletParameter)
    {
        DefaultSet();
        this.bulletParameter = bulletParameter;
        isEnemyBullet = true;
    }
}
