/*
 * Holds the serialized list of item types a character drops and spawns them through
 * ObjectItem.CreateItemObject. The overload taking a character aims the spread toward the nearer
 * player from the character's position; the parameterless one spawns at this object's position
 * with a zero direction.
 */
using UnityEngine;
using shooting;

/// <summary>
/// アイテム生成用クラス
/// -ドロップアイテムを管理
/// </summary>
public class ObjectItemDrop : MonoBehaviour
{
    [SerializeField] private ItemType[] dropItems;

    /// <summary>
    /// アイテムを生成する関数
    /// </summary>
    /// <param name="target">生成時にターゲットとなるキャラクター</param>
    public void ItemDrop(ObjectCharacter target)
    {
        if (dropItems == null || dropItems.Length == 0)
        {
            return;
        }
        Vector3 axis = ObjectItem.GetDropItemAxis(target);
        ObjectItem.CreateItemObject(dropItems, target.transform.position, axis);
    }

    /// <summary>
    /// アイテムを生成する関数
    /// </summary>
    public void ItemDrop()
    {
        if (dropItems == null || dropItems.Length == 0)
        {
            return;
        }
        ObjectItem.CreateItemObject(dropItems, transform.position, new Vector3(0, 0, 0));
    }
}
