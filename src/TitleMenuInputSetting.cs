/*
 * Two-choice selector that keeps its index as PlayerInfo.inputType: 0 is TypeA and 1 is TypeB. Any
 * other value, whether read or written, falls back to TypeA.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleMenuInputSetting : TitleMenuSettingBase {
	
	public override int index {
		get {
			switch(PlayerInfo.inputType) {
			case PlayerInfo.InputType.TypeA:
				return 0;
			case PlayerInfo.InputType.TypeB:
				return 1;
			}
			return 0;
		}
		set {
			switch(value) {
			case 0:
				PlayerInfo.inputType = PlayerInfo.InputType.TypeA;
				break;
			case 1:
				PlayerInfo.inputType = PlayerInfo.InputType.TypeB;
				break;
			default:
				PlayerInfo.inputType = PlayerInfo.InputType.TypeA;
				break;
			}
		}
	}
}
