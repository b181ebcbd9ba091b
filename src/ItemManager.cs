/*
 * Exposes the serialized item data through a static property that returns null while no instance
 * exists.
 */
using UnityEngine;
using Rensaren;

public class ItemManager : Rensaren.Singleton<ItemManager>
{
    [SerializeField]
    Scriptableobject_Item data;

    public static Scriptableobject_Item itemData
    {
        get
        {
            if (Singleton<ItemManager>.Instance != null)
            {
                return Singleton<ItemManager>.Instance.data;
            }

            return null;
        }
    }
}
