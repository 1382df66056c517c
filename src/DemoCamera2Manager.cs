using UnityEngine;

/// <summary>
/// Plays a camera keyframe sequence around an anchor: each keyframe is a target (in the anchor's
/// frame), a distance, a rotation (added to the anchor's), a field of view and the seconds taken
/// to reach it from the one before (the first: seconds held at it). The camera looks at the target
/// from that distance. isChangeCourt: true the change-court sequence, false the special-shot one.
/// </summary>
public class DemoCamera2Manager : MonoBehaviour
{
	private	EventCamera2_SpHitLoader	_Loader = new EventCamera2_SpHitLoader();
	private	EventCamera2Seq[]	_Seq;
	private	Vector3		_Pos;
	private	Quaternion	_Rot;
	private	bool	_IsStart = false;
	private	bool	_IsEnd = false;
	private	float	_Time;

	public void Start(Vector3 pos, Vector3 rot, bool isChangeCourt) {
		_Loader.Load(isChangeCourt ? "Parameter/EventCamera2_ChangeCourt" : "Parameter/EventCamera2_SpHit");
		_Seq = new EventCamera2Seq[_Loader.GetDataNum()];
		for (int i = 0; i < _Seq.Length; i++) {
			_Loader.Read(ref _Seq[i]);
		}
		_Pos = pos;
		_Rot = Quaternion.Euler(rot);
		_IsStart = true;
		_IsEnd = false;
		_Time = 0.0f;
		Apply();
	}

	public bool IsStart() {
		return _IsStart;
	}

	public bool IsEnd() {
		return _IsEnd;
	}

	public void Reset() {
		_IsStart = false;
		_IsEnd = false;
	}

	void Update () {
		if (!_IsStart || _IsEnd) { return; }
		_Time += Time.deltaTime;
		Apply();
	}

	// 経過時間のキー間を補間して、注視点・距離・回転・画角からカメラを置く
	private void Apply() {
		int ia, ib;
		float rate;
		if (DemoCameraManager.FindKey(_Time, _Seq.Length, k => _Seq[k].time, out ia, out ib, out rate)) {
			_IsEnd = true;
		}
		EventCamera2Seq a = _Seq[ia];
		EventCamera2Seq b = _Seq[ib];
		Vector3 tar = Vector3.Lerp(new Vector3(a.tar_x, a.tar_y, a.tar_z), new Vector3(b.tar_x, b.tar_y, b.tar_z), rate);
		Quaternion rot = _Rot * Quaternion.Slerp(Quaternion.Euler(a.rot_x, a.rot_y, a.rot_z), Quaternion.Euler(b.rot_x, b.rot_y, b.rot_z), rate);
		transform.rotation = rot;
		transform.position = _Pos + _Rot * tar - rot * Vector3.forward * Mathf.Lerp(a.dist, b.dist, rate);
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(a.fovy, b.fovy, rate);
	}
}
