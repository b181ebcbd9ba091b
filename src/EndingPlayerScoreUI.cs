using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's panel on the ending screen: enemies shot down and score of a stage, drawn with
/// digit sprites, right-aligned.
/// </summary>
public class EndingPlayerScoreUI : MonoBehaviour
{
	[SerializeField]
	private Image[] shotDown;
	[SerializeField]
	private Image[] score;

	public bool isView
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public void SetValueShotDown(int value, Sprite[] numberSprite)
	{
		SceneEndingManager.SetNumberSprite(value, shotDown, numberSprite, true);
	}

	public void SetValueScore(int value, Sprite[] numberSprite)
	{
		SceneEndingManager.SetNumberSprite(value, score, numberSprite, true);
	}
}
