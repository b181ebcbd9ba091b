/*
 * Shows only the model object for the aircraft selected by player 1 or player 2. Select runs in
 * both Awake and Start. It does nothing when that player's instance is missing or PlayerUI.isPlay
 * returns false (checked with true for player 2 and false for player 1). Otherwise it hides all
 * three models, then activates the one that matches PlayerInfo's selection for that player.
 */
using UnityEngine;
using Rensaren;

/// <summary>
/// 選択した機体に応じて表示を切り替える
/// </summary>
public class StageEntrySelectPlayer : MonoBehaviour
{
	public bool isPlayer2;
	public GameObject apache;
	public GameObject comanche;
	public GameObject hokum;

	public void Awake()
	{
		Select();
	}

	public void Start()
	{
		Select();
	}

	public void Select()
	{
		PlayerInfo.selectIDs select = PlayerInfo.selectIDs.NONE;

		if (isPlayer2)
		{
			if (ObjectPlayer<Player2>.instance == null || !Singleton<PlayerUI>.Instance.isPlay(true))
			{
				return;
			}

			select = PlayerInfo.playChara_p2;
		}
		else
		{
			if (ObjectPlayer<Player1>.instance == null || !Singleton<PlayerUI>.Instance.isPlay(false))
			{
				return;
			}

			select = PlayerInfo.playChara_p1;
		}

		// Each model slot is null-checked, so unassigned slots are skipped rather than throwing.
		if (apache != null)
		{
			apache.SetActive(false);
		}

		if (comanche != null)
		{
			comanche.SetActive(false);
		}

		if (hokum != null)
		{
			hokum.SetActive(false);
		}

		switch (select)
		{
			// NONE or any other value leaves all three models hidden.
			default:
				return;
			case PlayerInfo.selectIDs.apache:
				if (apache != null)
				{
					apache.SetActive(true);
				}
				return;
			case PlayerInfo.selectIDs.comanche:
				if (comanche != null)
				{
					comanche.SetActive(true);
				}
				return;
			case PlayerInfo.selectIDs.hokum:
				if (hokum != null)
				{
					hokum.SetActive(true);
				}
				return;
		}
	}
}
