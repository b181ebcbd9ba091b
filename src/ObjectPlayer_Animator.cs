/*
 * Animator state hooks that hand a player's death and respawn between the Animator and the Player1
 * or Player2 above it; the serialized thisState picks which hook a state runs. Leaving Explosion
 * takes one life and calls Comeback. Entering Comeback stops play, and leaving it resumes play and
 * clears the outline. Each hook tries Player1 first and falls back to Player2.
 */
using UnityEngine;
public class ObjectPlayer_Animator : StateMachineBehaviour
{
	public enum State
	{
		Default,
		Comeback,
		Explosion
	}

	[SerializeField]
	private State thisState;

	// 指定したステートに切り替わった時に呼ばれる
	override public void OnStateEnter( Animator animator , AnimatorStateInfo stateInfo , int layerIndex )
	{
		switch( thisState )
		{
		case State.Comeback:
			Player1 player1 = animator.GetComponentInParent<Player1>();
			if( player1 == null )
			{
				Player2 player2 = animator.GetComponentInParent<Player2>();
				player2.isPlay = false;
			}
			else
			{
				player1.isPlay = false;
			}
			break;
		default:
			break;
		}
	}
	// 指定したステートから切り替わるときに呼ばれる
	override public void OnStateExit( Animator animator , AnimatorStateInfo stateInfo , int layerIndex )
	{
		switch( thisState )
		{
		case State.Explosion:
			// Example: with rest at 0 the decrement leaves -1, so Comeback opens the game-over UI
			// instead of respawning.
			Player1 player1 = animator.GetComponentInParent<Player1>();
			if( player1 == null )
			{
				Player2 player2 = animator.GetComponentInParent<Player2>();
				player2.rest--;
				player2.Comeback();
			}
			else
			{
				player1.rest--;
				player1.Comeback();
			}
			break;
		case State.Comeback:
			Player1 comeback_player1 = animator.GetComponentInParent<Player1>();
			if( comeback_player1 == null )
			{
				Player2 player2 = animator.GetComponentInParent<Player2>();
				player2.isPlay = true;
				player2.enableOutline = false;
			}
			else
			{
				comeback_player1.isPlay = true;
				comeback_player1.enableOutline = false;
			}
			break;
		default:
			break;
		}
	}
}
