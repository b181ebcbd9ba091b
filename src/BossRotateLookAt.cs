/*
 * Turns a target object to face along the line from the player to the target while tracking is on,
 * then eases it back to its rest rotation when tracking ends. The player is looked up each frame
 * until one is found. The start and pause calls take an optional comma separated gap in degrees,
 * which is added to the computed angles. Only axes with a non-zero change component follow the
 * player. Tracking blends by Time.deltaTime times speed and snaps once the Euler distance is
 * within one degree.
 */
using UnityEngine;

public class BossRotateLookAt : MonoBehaviour {

	[SerializeField] GameObject target = null;
	[SerializeField] GameObject player = null;
	[SerializeField] bool isPlay = false;
	[SerializeField] bool isSet = false;
	Vector3 resetQuaternion_eulerAngles;
	Vector3 backQuaternion_eulerAngles;
	[SerializeField] Vector3 change = new Vector3(0.0f,0.0f,0.0f);
	[SerializeField] Vector3 up = new Vector3(0.0f,1.0f,0.0f);
	[SerializeField] Vector3 gap = new Vector3(0.0f,0.0f,0.0f);
	[SerializeField] float speed = 1.0f;
	[SerializeField] bool isOverrideZero = true;
	float distance = 1.0f;
	float delta = 0.0f;

  /// <summary>
  /// Clears the serialized flags so nothing tracks before a start call, and stores the target's
  /// local rotation as the rest pose for easing back.
  /// </summary>
  void Awake(){
    isPlay=false;
    isSet=false;
		resetQuaternion_eulerAngles = target.transform.localRotation.eulerAngles;
  }

  void Update(){
		if(player == null && EnemyParameter.GetTargetPlayerChara() != null){
			player = EnemyParameter.GetTargetPlayerChara().gameObject;
		}
		if(player == null || target == null) { return; }
    if(isPlay){
      if(isSet){ isSet=false; }

      Quaternion resultQ = GetQuaternion();

				// The distance is measured between Euler triples, so 359 and 1 degrees on one axis
				// count as 358 apart and keep blending instead of snapping.
				if(Vector3.Distance(target.transform.localRotation.eulerAngles, resultQ.eulerAngles) > distance){
					target.transform.localRotation = Quaternion.Lerp(target.transform.localRotation, resultQ, Time.deltaTime * speed);
					if(Vector3.Distance(target.transform.localRotation.eulerAngles, resultQ.eulerAngles) <= distance){
						target.transform.localRotation = resultQ;
					}
				}else{
						target.transform.localRotation = resultQ;
				}

    }else{
      if(isSet){
				// Eases back for one second from the end of tracking, then snaps to the rest
				// rotation and clears isSet.
				if(delta < 1.0f){
					delta += Time.deltaTime;
					Quaternion to;
					to = target.transform.localRotation;
					to.eulerAngles = resetQuaternion_eulerAngles;
					// The blend factor is speed times deltaTime, so the target may not reach rest
					// within the second; the snap in the else branch finishes it.
					target.transform.localRotation = Quaternion.Lerp(target.transform.localRotation, to, Time.deltaTime * (speed * 1.0f));
				}else{
					isSet = false;
					Quaternion to;
					to = target.transform.localRotation;
					to.eulerAngles = resetQuaternion_eulerAngles;
					target.transform.localRotation = to;
				}
      }
    }
  }

	private Quaternion GetQuaternion() {
		// Forward points from the player toward the target.
		Quaternion resultQ = Quaternion.LookRotation(target.transform.position - player.transform.position, up);
		Vector3 e = resultQ.eulerAngles + gap;
		// A zero change component keeps the target's current angle on that axis. For example,
		// change (0,1,0) turns the target only around y.
		if(change.x == 0.0f ){ e.x = target.transform.localRotation.eulerAngles.x; }
		if(change.y == 0.0f ){ e.y = target.transform.localRotation.eulerAngles.y; }
		if(change.z == 0.0f ){ e.z = target.transform.localRotation.eulerAngles.z; }
		resultQ.eulerAngles = e;
		return resultQ;
	}

  public void BossRotateLookAtLookStart(string rotate){
    if(isPlay){ return; }
		// A gap string needs a comma; otherwise the existing gap is kept.
		if(!string.IsNullOrEmpty(rotate) && rotate.IndexOf(',') >= 0){
			UpdateRotateGap(rotate);
		}
    isPlay=true;
    isSet=true;
  }

  public void BossRotateLookAtLookPause(string rotate){
    // Switching tracking off this way doesn't set isSet or reset delta, so the target holds its
    // rotation instead of easing back.
    isPlay = !isPlay;
		if(!string.IsNullOrEmpty(rotate) && rotate.IndexOf(',') >= 0){
			UpdateRotateGap(rotate);
		}
  }

  public void BossRotateLookAtLookEnd(){
    if(!isPlay){ return; }
    isPlay=false;
    isSet=true;
		// Restarts the one second ease back timer.
		delta = 0.0f;
		backQuaternion_eulerAngles = target.transform.localRotation.eulerAngles;

		float from_x = change.x;
		float from_y = change.y;
		float from_z = change.z;
  }

	private void UpdateRotateGap(string rotate){
		// Each part is parsed on its own. For example, "10,,5" sets gap.x to 10 and gap.z to 5 and
		// leaves gap.y unchanged; a part that doesn't parse is skipped.
		string[] g = rotate.Split(',');
		float ch = 0.0f;
		int i = 0;
		if(g.Length > i && !string.IsNullOrEmpty(g[i]) && float.TryParse(g[i], out ch)){ gap.x = ch; }
		i = 1;
		if(g.Length > i && !string.IsNullOrEmpty(g[i]) && float.TryParse(g[i], out ch)){ gap.y = ch; }
		i = 2;
		if(g.Length > i && !string.IsNullOrEmpty(g[i]) && float.TryParse(g[i], out ch)){ gap.z = ch; }
	}

	void AngleChange(ref float from_x, ref float to_x){
		float x1,x2;
		if(from_x >= 0.0f){ x1=from_x; } else { x1=from_x+360.0f; }
		if(to_x >= 0.0f){ x2=to_x; } else { x2=to_x+360.0f; }
	}
}
