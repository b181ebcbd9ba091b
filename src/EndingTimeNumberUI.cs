using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage time on the ending screen as minutes and two-digit seconds, drawn with digit sprites.
/// </summary>
public class EndingTimeNumberUI : MonoBehaviour
{
	[SerializeField]
	private Image[] minutes;
	[SerializeField]
	private Image[] seconds;

	/// <summary>
	/// time in seconds; more minutes than the digits can show reads as all nines and 59 seconds.
	/// </summary>
	public void SetTime(float time, Sprite[] numberSprite)
	{
		int total = Mathf.Max(0, Mathf.FloorToInt(time));
		int sec = total % 60;
		if (SceneEndingManager.SetNumberSprite(total / 60, minutes, numberSprite, true))
		{
			sec = 59;
		}
		SceneEndingManager.SetNumberSprite(sec, seconds, numberSprite, true, true);
	}
}
