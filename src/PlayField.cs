/*
 * Clears the play field by walking every component of a given type below this object, inactive
 * ones included. Refresh removes shots and blows up ordinary enemies without item drops.
 * RefreshFull deletes shots, items, non-player characters and auto-deleting particles outright,
 * and spares bosses unless asked. Awake makes the newest PlayField the Instance.
 */
using Rensaren;
using UnityEngine;

/// <summary>
/// ゲーム実行中によく参照する可能性がある情報を持つ
/// </summary>
public class PlayField : Singleton<PlayField>
{
    /// <summary> フィールド下の ObjectShot を消す、ボンバー用に Refresh させる </summary>
    public void Refresh()
    {
        {
            ObjectShot[] shots = GetComponentsInChildren<ObjectShot>(true);
            if (shots != null)
            {
                for (int i = 0; i < shots.Length; i++)
                {
                    // Shots flagged isRefreshNotDelete survive both kinds of clear. The others get
                    // Delete(true) here and Delete(false) in RefreshFull.
                    if (shots[i] == null || shots[i].isRefreshNotDelete) continue;
                    shots[i].Delete(true);
                }
            }
        }
        {   //貴重なアイテムが消えまくるなどの処理が追加されたため、ボンバー後の敵サルベージは止める
            ObjectCharacter[] characters = GetComponentsInChildren<ObjectCharacter>(true);
            if (characters != null)
            {
                for (int i = 0; i < characters.Length; i++)
                {
                    // Players, bosses and boss sub-weapons are left alone. Every other character
                    // explodes, and its item drop is switched off first so the clear yields no
                    // items.
                    if (characters[i] == null || characters[i] is Player1 || characters[i] is Player2 || characters[i] is BossParameterBase ||
                        characters[i] is BossSubWeapon) continue;
                    characters[i].enableItemDrop = false;
                    characters[i].Explosion();
                }
            }
        }
    }

    /// <summary>
    /// A harder clear than Refresh: characters are removed with DeleteEx rather than exploded, and
    /// items and particles go too. Passing isReleaseBoss as true also removes bosses and their
    /// sub-weapons.
    /// </summary>
    public void RefreshFull(bool isReleaseBoss = false)
    {
        {
            ObjectShot[] shots = GetComponentsInChildren<ObjectShot>(true);
            if (shots != null)
            {
                for (int i = 0; i < shots.Length; i++)
                {
                    if (shots[i] == null || shots[i].isRefreshNotDelete) continue;
                    shots[i].Delete(false);
                }
            }
        }
        {
            ObjectItem[] items = GetComponentsInChildren<ObjectItem>(true);
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] == null) continue;
                    items[i].Delete();
                }
            }
        }
        {
            ObjectCharacter[] characters = GetComponentsInChildren<ObjectCharacter>(true);
            if (characters != null)
            {
                for (int i = 0; i < characters.Length; i++)
                {
                    // Example: with isReleaseBoss false a BossSubWeapon is skipped; with true,
                    // only Player1 and Player2 remain.
                    if (characters[i] == null || characters[i] is Player1 || characters[i] is Player2 ||
                        (!isReleaseBoss && (characters[i] is BossParameterBase || characters[i] is BossSubWeapon))) continue;
                    characters[i].DeleteEx();
                }
            }
        }
        {
            AutoDeleteParticle[] particle = GetComponentsInChildren<AutoDeleteParticle>(true);
            if (particle != null)
            {
                for (int i = 0; i < particle.Length; i++)
                {
                    particle[i].Delete();
                }
            }
        }
    }


    public bool isShotSeared = false;

    protected override void Awake()
    {
        // A later PlayField takes over. Destroy receives the older component, so that PlayField
        // component is removed while its GameObject stays, and this one becomes Instance.
        if (this != Instance)
        {
            Destroy(Instance);
            Instance = this;
        }
    }
}
