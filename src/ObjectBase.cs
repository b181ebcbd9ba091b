using Rensaren;
using UnityEngine;

/// <summary>
/// Base of every character, shot, item and option: the cached transform, the position and heading
/// in the play field, the screen border check and the angle helpers.
/// pos and angle are the local position and rotation under the parent (the play field, or a space
/// aligned with it such as a boss's bullet area); angle.z is the heading in degrees.
/// </summary>
public class ObjectBase : MonoBehaviour
{
	/// <summary>
	/// true: the heading follows the game's convention, 0 points along +Y and positive turns
	/// counter-clockwise (a direction d has the heading Atan2(d.y, d.x) - 90, as enemies aim).
	/// false: the heading is the plain Atan2 angle, 0 along +X, as boss turrets set it before
	/// Init. Every enable starts again at true, so a pooled shot does not keep a turret's setting.
	/// </summary>
	public bool isGlobal = true;

	// 作業用
	protected int loop;
	protected int tmpInt;
	protected float tmpFloat;

	private Transform _trans;

	/// <summary>
	/// Caches itself on first use, so it is ready in Awake and OnEnable of subclasses.
	/// </summary>
	protected Transform trans
	{
		get
		{
			if (_trans == null)
			{
				_trans = transform;
			}
			return _trans;
		}
	}

	/// <summary>
	/// Unique per instance, copies included.
	/// </summary>
	public long obj_number { get { return GetInstanceID(); } }

	public Vector3 pos
	{
		get { return trans.localPosition; }
		set { trans.localPosition = value; }
	}

	/// <summary>
	/// Local euler angles (0 to 360 on reading); z is the heading.
	/// </summary>
	public Vector3 angle
	{
		get { return trans.localEulerAngles; }
		set { trans.localEulerAngles = value; }
	}

	/// <summary>
	/// Unit vector of the heading in the plane: (0, 1, 0) at 0 and (-1, 0, 0) at 90 in the game's
	/// convention, (1, 0, 0) at 0 and (0, 1, 0) at 90 when isGlobal is false.
	/// </summary>
	public Vector3 forward { get { return RotateVector(isGlobal ? Vector3.up : Vector3.right, angle.z); } }

	public void SetPos(Vector3 value)
	{
		pos = value;
	}

	protected virtual void OnEnable()
	{
		isGlobal = true;
	}

	/// <summary>
	/// Outside the screen scaled by scaleBorder, pos is moved onto the border (z becomes 0).
	/// </summary>
	protected virtual void BorderCheck(float scaleBorder = 1)
	{
		Vector2 newPos;
		if (!Singleton<CameraRect>.Instance.JudgeInScreen(pos, out newPos, scaleBorder))
		{
			pos = newPos;
		}
	}

	/// <summary>
	/// Rotates vec counter-clockwise about z by angle degrees; z is kept.
	/// </summary>
	public static Vector3 RotateVector(Vector3 vec, float angle)
	{
		Vector3 result = vec;
		float rad = angle * Mathf.Deg2Rad;
		result.x = vec.x * Mathf.Cos(rad) - vec.y * Mathf.Sin(rad);
		result.y = vec.x * Mathf.Sin(rad) + vec.y * Mathf.Cos(rad);
		return result;
	}

	/// <summary>
	/// Heading of a direction, 0 to 360: up gives 0, left 90, down 180, right 270.
	/// </summary>
	public static float GetAngle(Vector3 vec)
	{
		return Mathf.Repeat(Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg - 90f, 360f);
	}

	public static float GetTargetAngle(Vector3 from, Vector3 to)
	{
		return GetAngle(to - from);
	}

	/// <summary>
	/// Unit direction in the play field's plane from one object to another, worked out from their
	/// world positions so parents do not matter.
	/// </summary>
	public static Vector3 GetTargetVector(ObjectBase from, ObjectBase to)
	{
		Vector3 vec = WorldToGamePosition(to.trans.position) - WorldToGamePosition(from.trans.position);
		vec.z = 0f;
		return vec.normalized;
	}

	/// <summary>
	/// A world point in the PlayField's space (the world itself while there is no PlayField).
	/// </summary>
	public static Vector3 WorldToGamePosition(Vector3 worldPos)
	{
		PlayField playField = Singleton<PlayField>.Instance;
		return playField != null ? playField.transform.InverseTransformPoint(worldPos) : worldPos;
	}
}
