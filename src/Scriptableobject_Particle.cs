/*
 * Maps effect ids to effect prefabs kept in a serialized list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scriptableobject_Particle : ScriptableObject {

    [System.Serializable]
    public class OBJ_LIST {
        public int id;
        public GameObject effect;
    }

    public OBJ_LIST[] List;


    public GameObject GetGameObject(int effectID)
    {
        // Returns the first entry whose id matches, or null when none matches.
        var list = List.Where(p => p.id == effectID);
        if (list.Count() > 0) {
            return list.First().effect;
        }
        return null;
    }
}
