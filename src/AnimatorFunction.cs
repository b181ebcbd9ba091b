/*
 * Forwards animation-event arguments: invokes an indexed UnityEvent, sets the animator's direction
 * float together with StageManager._direction, or starts a BGM with or without fade.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimatorFunction : MonoBehaviour
{
	[System.Serializable]
	public class OnCall : UnityEvent
	{
	}

	public OnCall[] onCall;

	[SerializeField]
	private Animator anim;

	public void CallFunction(int number)
	{
		// An index at or past the array's end, or a null array or entry, is skipped.
		if (onCall != null && onCall.Length > number && onCall[number] != null)
		{
			onCall[number].Invoke();
		}
	}

	public void CallSpeed(float speed)
	{
		if (anim != null)
		{
			StageManager._direction = speed;
			anim.SetFloat("direction", speed);
		}
	}

	public void CallBGM(int id)
	{
		SoundManager.CallBGM(id, false);
	}

	public void CallBGMFade(int id)
	{
		SoundManager.CallBGM(id, true);
	}
}
