using UnityEngine;

/// <summary>
/// Plays a camera keyframe sequence (position, rotation, field of view); a keyframe's time is the
/// seconds taken to reach it from the one before (the first: seconds held at it).
/// isMatchStart: true the match-start sequence, false the result one. inv turns the sequence half a turn
/// about the court's centre, for the player on the -z half.
/// </summary>
public class DemoCameraManager : MonoBehaviour
{
	private	EventCameraSeq01_StartLoader	_Loader = new EventCameraSeq01_StartLoader();
	private	EventCameraSeq[]	_Seq;
	private	bool	_IsInv;
	private	bool	_IsPlay = false;
	private	bool	_IsEnd = false;
	private	float	_Time;

	public void Start(bool inv, bool isMatchStart) {
		_Loader.Load(isMatchStart ? "Parameter/EventCameraSeq01_Start" : "Parameter/EventCameraSeq02_End");
		_Seq = new EventCameraSeq[_Loader.GetDataNum()];
		for (int i = 0; i < _Seq.Length; i++) {
			_Loader.Read(ref _Seq[i]);
		}
		_IsInv = inv;
		_IsPlay = true;
		_IsEnd = false;
		_Time = 0.0f;
		Apply();
	}

	public bool IsEnd() {
		return _IsEnd;
	}

	void Update () {
		if (!_IsPlay) { return; }
		_Time += Time.deltaTime;
		Apply();
	}

	// 経過時間 time のキー間（a→b、割合 rate）を探す。最後のキーを過ぎたら true
	public static bool FindKey(float time, int num, System.Func<int, float> keyTime, out int a, out int b, out float rate) {
		int i = 0;
		float t = time - keyTime(0);
		while (i + 1 < num && t > keyTime(i + 1)) {
			t -= keyTime(++i);
		}
		a = i;
		b = Mathf.Min(i + 1, num - 1);
		rate = (keyTime(b) > 0.0f) ? Mathf.Clamp01(t / keyTime(b)) : 0.0f;
		return i + 1 >= num && t >= 0.0f;
	}

	// 経過時間のキー間を補間して、位置・回転・画角を設定する
	private void Apply() {
		int ia, ib;
		float rate;
		if (FindKey(_Time, _Seq.Length, k => _Seq[k].time, out ia, out ib, out rate)) {
			_IsPlay = false;
			_IsEnd = true;
		}
		EventCameraSeq a = _Seq[ia];
		EventCameraSeq b = _Seq[ib];
		Quaternion turn = Quaternion.Euler(0.0f, _IsInv ? 180.0f : 0.0f, 0.0f);
		transform.position = turn * Vector3.Lerp(new Vector3(a.pos_x, a.pos_y, a.pos_z), new Vector3(b.pos_x, b.pos_y, b.pos_z), rate);
		transform.rotation = turn * Quaternion.Slerp(Quaternion.Euler(a.rot_x, a.rot_y, a.rot_z), Quaternion.Euler(b.rot_x, b.rot_y, b.rot_z), rate);
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(a.fovy, b.fovy, rate);
	}
}
