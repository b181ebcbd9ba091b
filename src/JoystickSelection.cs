/*
 * On each enable, activates joystick A and shows the turn UI matching PlayerInfo.inputType: type
 * A's for InputType.TypeA and type B's for any other value.
 */
using Rensaren;
using UnityEngine;

public class JoystickSelection : Singleton<JoystickSelection>
{
	[SerializeField]
	private GameObject joyStickTypeA;

	[SerializeField]
	private GameObject joyStickTypeB;

	[SerializeField]
	private GameObject joyStickTypeZ;

	[SerializeField]
	private GameObject uiTurnTypeA;

	[SerializeField]
	private GameObject uiTurnTypeB;

	private void OnEnable()
	{
		joyStickTypeA.SetActive(value: true);
		uiTurnTypeA.SetActive(PlayerInfo.inputType == PlayerInfo.InputType.TypeA);
		uiTurnTypeB.SetActive(PlayerInfo.inputType != PlayerInfo.InputType.TypeA);
	}
}
