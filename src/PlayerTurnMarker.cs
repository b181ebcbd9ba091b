using UnityEngine;

/// <summary>
/// The turn marker: while the marker button is held it stays where it was put, ahead of the ship,
/// and the ship turns to face it (ObjectPlayer sets its angle to the ship's heading toward it).
/// Quick re-taps put it further away, one step per entry of lengths.
/// It must share the play field space with the ship it follows (same parent, or aligned parents).
/// </summary>
public class PlayerTurnMarker : ObjectBase
{
	[SerializeField]
	private float[] lengths = { 3f, 6f, 9f };

	private ObjectCharacter target;

	public int lengthCount { get { return lengths.Length; } }

	/// <summary>
	/// The point the ship turns toward, in the ship's play field space.
	/// </summary>
	public Vector3 rotPos { get; private set; }

	public void SetTarget(ObjectCharacter target)
	{
		this.target = target;
	}

	/// <summary>
	/// Called every frame with the button state. On the frame it turns on, the marker is put
	/// lengths[lengthId] ahead of the ship (-1 counts as 0) and kept inside the screen.
	/// </summary>
	public void SetEnable(bool isEnable, int lengthId = 0)
	{
		if (isEnable && !gameObject.activeSelf && target != null)
		{
			pos = target.pos + target.forward * lengths[Mathf.Clamp(lengthId, 0, lengths.Length - 1)];
			BorderCheck(CameraRect.ScaleBorder.Turn);
			rotPos = pos;
			angle = target.angle;
		}
		if (gameObject.activeSelf != isEnable)
		{
			gameObject.SetActive(isEnable);
		}
	}
}
