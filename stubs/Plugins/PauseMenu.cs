// Stand-in for Standard Assets' menu kit PauseMenu: MenuOff turns its menu off.
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	public bool isOn;

	public void MenuOff()
	{
		isOn = false;
	}
}
