/*
 * Pins each player object onto a holder transform so it moves with that holder, then hands it
 * back. FixedPlayerOn reparents Player1 to fixedMoveObject and Player2 to fixedMoveObject2, or to
 * fixedMoveObject when the second holder is unset. It snaps each player to the holder's origin and
 * sets the player's isPlay to false. FixedPlayerOff restores the saved parents and sets isPlay
 * back to true. The player and originParent fields carry state from On to Off, so Off only undoes
 * what On captured.
 */
using UnityEngine;
using Rensaren;

public class StageEntryFixedPlayer : MonoBehaviour
{
	[SerializeField]
	[Header("移動を行う用のオブジェクト")]
	private Transform fixedMoveObject;
	[SerializeField]
	private Transform fixedMoveObject2;

	private GameObject player;
	private GameObject player2;
	private Transform originParent;
	private Transform originParent2;

	private bool isPlay { get; set; }

	// 停止処理
	public void FixedPlayerOn()
	{
		if (fixedMoveObject2 == null)
		{
			fixedMoveObject2 = fixedMoveObject;
		}

		// Only a player that is not already held is captured, so calling On twice keeps the first
		// saved parent instead of saving the holder as the parent.
		if (player == null && ObjectPlayer<Player1>.instance != null)
		{
			player = ObjectPlayer<Player1>.instance.gameObject;
			originParent = player.transform.parent;			// 元の親オブジェクトを保存しておく
			player.transform.SetParent(fixedMoveObject);
			// Zeroing local position and rotation after reparenting puts the player exactly on the
			// holder's pivot.
			player.transform.localPosition = Vector3.zero;
			player.transform.localEulerAngles = Vector3.zero;
			ObjectPlayer<Player1>.instance.isPlay = false;
		}

		if (player2 == null && ObjectPlayer<Player2>.instance != null)
		{
			player2 = ObjectPlayer<Player2>.instance.gameObject;
			originParent2 = player2.transform.parent;			// 元の親オブジェクトを保存しておく
			player2.transform.SetParent(fixedMoveObject2);
			player2.transform.localPosition = Vector3.zero;
			player2.transform.localEulerAngles = Vector3.zero;
			ObjectPlayer<Player2>.instance.isPlay = false;
		}

		isPlay = true;
	}

	// 再開処理
	public void FixedPlayerOff()
	{
		// If the player instance is gone, the stored references stay set.
		if (player != null && ObjectPlayer<Player1>.instance != null)
		{
			player.transform.SetParent(originParent);			// 元の親に戻す
			// Clearing these lets a later On call capture the player again.
			player = null;
			originParent = null;
			ObjectPlayer<Player1>.instance.isPlay = true;
		}

		if (player2 != null && ObjectPlayer<Player2>.instance != null)
		{
			player2.transform.SetParent(originParent2);			// 元の親に戻す
			player2 = null;
			originParent2 = null;
			ObjectPlayer<Player2>.instance.isPlay = true;
		}

		isPlay = false;
	}
}
