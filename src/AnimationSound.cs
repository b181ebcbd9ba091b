/*
 * Plays the soundList entry at the given index: through SoundManager's SE or boss-SE call when a
 * SoundManager instance exists, and otherwise on the entry's own AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationSound : MonoBehaviour
{
	[System.Serializable]
	public struct Sound
	{
		public string callSE;

		public SoundType type;

		public AudioSource source;
	}

	[System.Serializable]
	public enum SoundType
	{
		SE,
		BOSS_SE
	}

	public List<Sound> soundList = new List<Sound>();

	public void CallSE(int id)
	{
		if (Rensaren.Singleton<SoundManager>.Instance != null)
		{
			if (soundList[id].type == SoundType.SE)
			{
				SoundManager.CallSE(soundList[id].callSE);
			}
			else
			{
				SoundManager.CallBossSE(soundList[id].callSE);
			}
		}
		else
		{
			soundList[id].source.Play();
		}
	}
}
