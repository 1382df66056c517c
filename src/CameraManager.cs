using UnityEngine;

/// <summary>
/// The match camera's settings: MatchManager moves it along x by these viewport limits each frame.
/// The pose set in the scene is the view from behind the -z half; SetupCamera turns it about the
/// court's centre when the player stands on the +z half.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public	float	_SettingMovMin = 0.3f;		// 画面X(0..1)がこれ未満で追従
	public	float	_SettingMovMax = 0.7f;		// 画面X(0..1)がこれより上で追従
	public	float	_SettingRetMin = 0.4f;		// これより上でX=0へ戻す
	public	float	_SettingRetMax = 0.6f;		// これ未満でX=0へ戻す
	public	float	_SettingMovSpd = 0.05f;		// 1フレームの移動量
	public	float	_Setting2MovMin = 0.2f;		// カメラ変更時
	public	float	_Setting2MovMax = 0.8f;
	public	float	_Setting2RetMin = 0.3f;
	public	float	_Setting2RetMax = 0.7f;
	public	float	_Setting2MovSpd = 0.08f;

	private	Vector3		_BasePos;
	private	Quaternion	_BaseRot;

	void Awake () {
		_BasePos = transform.position;
		_BaseRot = transform.rotation;
	}

	public void SetupCamera(float myPlayerZ) {
		Quaternion turn = Quaternion.Euler(0.0f, (myPlayerZ > 0.0f) ? 180.0f : 0.0f, 0.0f);
		transform.position = turn * _BasePos;
		transform.rotation = turn * _BaseRot;
	}
}
