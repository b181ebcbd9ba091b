using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage number on the ending screen, drawn with digit sprites.
/// </summary>
public class EndingStageNumberUI : MonoBehaviour
{
	[SerializeField]
	private Image[] numbers;

	public void SetNumber(int value, Sprite[] numberSprite)
	{
		SceneEndingManager.SetNumberSprite(value, numbers, numberSprite, true);
	}
}
