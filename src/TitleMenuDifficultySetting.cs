/*
 * Difficulty selector that keeps its index in PlayerInfo.difficulty. SetIndex clamps through the
 * base class and writes the matching name from data into label; if data is missing, the index is
 * reset to 0.
 */
using UnityEngine;

public class TitleMenuDifficultySetting : TitleMenuSettingBase {
	[SerializeField]
	Scriptableobject_Difficulty data;
	[SerializeField]
	UnityEngine.UI.Text label;

	public override int index {
		get {
			return PlayerInfo.difficulty;
		}
		set {
			PlayerInfo.difficulty = value;
		}
	}

	public override void SetIndex(int value) {
		if(data == null) {
			index = 0;
			return;
		}
		base.SetIndex(value);
		if(label != null) {
			label.text = data.setData[index].name;
		}
	}
}
