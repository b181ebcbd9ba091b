/*
 * Looks up sprites and ids in a serialized table by numeric id, by string key or by array
 * position. Lookups by id or key call Init first, which builds the two dictionaries once and
 * widens iMinNumber and iMaxNumber to cover every id. GetNameSpliteReel and GetNameID(int) work on
 * positions in dataList.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scriptableobject_NameSheet : ScriptableObject {
    [System.Serializable]
    public struct Data {
        public string find;
        public int name;
        public Sprite sprite;
    }
	public Data[]                   dataList;
    private Dictionary<int, Data>   iDicList;
    private Dictionary<string, Data>   sDicList;
    public int      iMinNumber;
    public int      iMaxNumber;

	/// <summary>
	/// An id outside the range wraps to the other end when isWarp is true and is clamped otherwise,
	/// and the adjusted id is written back; e.g. with ids 0 to 9, 10 becomes 0 with wrapping and 9
	/// without. An id inside the range that has no entry gives null.
	/// </summary>
	public Sprite GetNameSplite(ref int name, bool isWarp = true) {
        Init();
        if (this.iMinNumber > name) {
            name = isWarp ? this.iMaxNumber : this.iMinNumber;
        }
        if (this.iMaxNumber < name) {
            name = isWarp ? this.iMinNumber : this.iMaxNumber;
        }
        Sprite sprite = null;
        if (iDicList.ContainsKey(name))
            sprite = iDicList[name].sprite;
        return sprite;
    }
	public Sprite GetNameSpliteReel(ref int name, bool isWarp = true) {
        // Same wrap-or-clamp rule, applied to positions 0 to Length - 1 rather than ids.
        if (this.dataList.Length <= name) {
            name = isWarp ? 0 : this.dataList.Length - 1;
        }
        if (0 > name) {
            name = isWarp ? this.dataList.Length - 1 : 0;
        }
        return this.dataList[name].sprite;
    }
	public int GetNameID(int name) {
		// Clamps the position into the array without writing it back.
		if (this.dataList.Length <= name) {
			name = this.dataList.Length - 1;
		}
		if (0 >= name) {
			name = 0;
		}
		return this.dataList[name].name;
	}
	public int GetNameID(char name) {
        Init();
        if (sDicList.ContainsKey(name.ToString()))
            return sDicList[name.ToString()].name;
        return 0;
    }
	public int GetReelID(string find) {
		Init();
		int i = 0;
		// Keys are compared without regard to case; when nothing matches, the loop runs to the end
		// and the result is dataList.Length.
		for (i = 0; i < this.dataList.Length; i++) {
			if (this.dataList[i].find.ToLower() == find.ToLower()) {
				break;
			}
		}
		return i;
	}
    public Sprite GetNameSplite(string name) {
        Init();
        Sprite sprite = null;
        if (sDicList.ContainsKey(name))
            sprite = sDicList[name].sprite;
        return sprite;
    }
    public Sprite GetNameSplite(char name) {
        Init();
        Sprite sprite = null;
        if (sDicList.ContainsKey(name.ToString()))
            sprite = sDicList[name.ToString()].sprite;
        return sprite;
    }
    private void Awake() {
    }
    private void Init() {
        // The dictionaries are built only once, so later changes to dataList are not picked up.
        if (iDicList == null || sDicList == null) {
            iDicList = new Dictionary<int, Data>();
            sDicList = new Dictionary<string, Data>();
            for (int i = 0; i < this.dataList.Length; i++) {
                // The bounds only widen from their serialized values, e.g. a stored minimum of 0
                // with ids 1 to 9 stays at 0.
                if (iMinNumber > this.dataList[i].name) {
                    iMinNumber = this.dataList[i].name;
                }
                if (iMaxNumber < this.dataList[i].name) {
                    iMaxNumber = this.dataList[i].name;
                }
                // When an id or key repeats, the first entry in dataList keeps it.
                if (!iDicList.ContainsKey(this.dataList[i].name))
                    iDicList.Add(this.dataList[i].name, this.dataList[i]);
                if (!sDicList.ContainsKey(this.dataList[i].find))
                    sDicList.Add(this.dataList[i].find, this.dataList[i]);
            }
        }
    }
}
