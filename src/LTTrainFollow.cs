using UnityEngine;

/// <summary>
/// A train car: follows the LTweenOffset in front along the same spline, interval units behind it,
/// facing along the track.
/// </summary>
public class LTTrainFollow : MonoBehaviour
{
	[SerializeField]
	private LTweenOffset target;
	[SerializeField]
	private float interval = 1f;

	private void LateUpdate()
	{
		// distance is 0 until the target has built its spline.
		if (target == null || target.distance <= 0f)
		{
			return;
		}
		Vector3 pos;
		Vector3 forward;
		target.GetTransValue(target.offset - interval / target.distance, out pos, out forward);
		if (target.isLocal)
		{
			transform.localPosition = pos;
		}
		else
		{
			transform.position = pos;
		}
		transform.forward = forward;
	}
}
