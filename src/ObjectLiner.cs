/*
 * Moves this object toward a target over a set time. OnEnable records the start position and time,
 * and Update blends toward the target's current position, either linearly or through the curve.
 * Once the fraction reaches 1, the object snaps to the target, fires the completion event and
 * disables itself; a time of zero or less snaps at once without the event. Example: time 2 and 1 s
 * elapsed gives 0.5, which is halfway on Constant.
 */
using UnityEngine;

[RequireComponent(typeof(AddEventDelegate))]
public class ObjectLiner : MonoBehaviour {

	public AnimationTyoe type;
	[SerializeField]
	Transform target_obj;
	[SerializeField]
	float time;
	[SerializeField]
	AnimationCurve curve;
	[SerializeField]
	AddEventDelegate completed_event;

	float starttime;
	Vector3 start;
	Transform this_obj;

	public enum AnimationTyoe
	{
		Constant,
		Curve,
	}


	void OnEnable()
	{
		this_obj = transform;

		if (time <= 0) {
			this_obj.position = target_obj.position;
			enabled = false;
			return;
		}

		if (completed_event == null) {
			completed_event = GetComponent<AddEventDelegate> ();
		}

		starttime = Time.timeSinceLevelLoad;
		start = this_obj.position;
	}

	void Update () {

		// Uses scaled time since the level loaded, so it slows with Time.timeScale.
		float playtime = Time.timeSinceLevelLoad - starttime;
		float evaluatetime = playtime / time;

		if (evaluatetime >= 1) {
			this_obj.position = target_obj.position;
			if (completed_event != null) {
				completed_event.StartEvent ();
			}
			enabled = false;
			return;
		}


		if (type == AnimationTyoe.Constant) {
			this_obj.position = Vector3.Lerp (start, target_obj.position, evaluatetime);
		} 
		else if (type == AnimationTyoe.Curve) {
			float curveValue = curve.Evaluate(evaluatetime);
			this_obj.position = Vector3.Lerp(start, target_obj.position, curveValue);
		}

	}


	void OnDrawGizmosSelected ()
	{
		if (this_obj == null)
			return;

		Gizmos.DrawSphere (target_obj.position, 0.1f);
		Gizmos.DrawSphere (start, 0.1f);
		Gizmos.DrawLine (start, target_obj.position);
	}
}
