/*
 * Recolors a set of UI Text elements when the pointer enters this object and restores their colors
 * when it leaves. Awake records each text's starting color for Exit to put back; Enter and Exit
 * are public, so other code can trigger them without pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderEX : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
	public Text[] updateImg;

	public Color EnterColor;

	private Color[] ExitColor;

	private void Awake()
	{
		if (updateImg != null)
		{
			ExitColor = new Color[updateImg.Length];
			for (int i = 0; i < updateImg.Length; i++)
			{
				ExitColor[i] = updateImg[i].color;
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Enter();
	}

	public void Enter()
	{
		if (updateImg == null)
		{
			return;
		}
		for (int i = 0; i < updateImg.Length; i++)
		{
			updateImg[i].color = EnterColor;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Exit();
	}

	public void Exit()
	{
		if (updateImg == null)
		{
			return;
		}
		for (int i = 0; i < updateImg.Length; i++)
		{
			updateImg[i].color = ExitColor[i];
		}
	}
}
