/*
 * Row of graphics in which the selected index gets colorSelect and the others get colorNotSelect.
 * SetIndex clamps the value into 0 to Length-1 and recolours the row. MoveIndexL and MoveIndexR
 * wrap, so with three images, moving left from 0 gives 2. OnEnable reapplies the stored index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleMenuSettingBase : MonoBehaviour {
	[SerializeField]
	protected Graphic[] selectImage;
	[SerializeField]
	protected Color colorSelect = Color.white;
	[SerializeField]
	protected Color colorNotSelect = Color.gray;
	int _index;

	public virtual int index {
		get {
			return _index;
		}
		set {
			_index = value;
		}
	}

	protected virtual void OnEnable() {
		SetIndex(index);
	}

	public virtual void SetIndex(int value) {
		index = Mathf.Clamp(value, 0, selectImage.Length - 1);
		if(selectImage != null) {
			for(int i = 0; i < selectImage.Length; ++i) {
				selectImage[i].color = i == index ? colorSelect : colorNotSelect;
			}
		}
	}

	public virtual void MoveIndexL() {
		int nextIndex = index;
		nextIndex--;
		if(nextIndex < 0) {
			nextIndex = selectImage.Length - 1;
		}
		SetIndex(nextIndex);
	}

	public virtual void MoveIndexR() {
		int nextIndex = index;
		nextIndex++;
		if(nextIndex >= selectImage.Length) {
			nextIndex = 0;
		}
		SetIndex(nextIndex);
	}
}
