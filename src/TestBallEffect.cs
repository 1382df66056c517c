/*
 * Attaches a spawned effect prefab as a child and plays it through an EffectPlayManager. Pressing
 * E starts a motion that bounces the object along z between 0 and 25, or stops it and resets it to
 * the origin.
 */
using UnityEngine;

public class TestBallEffect : MonoBehaviour {

	public GameObject _PrefabEffect;
	
	private EffectPlayManager _EffPlyMng;
	
	private bool _IsMove;
	private Vector3 _Vector = new Vector3(0, 0, 1);
	public float _Velocity = 22f;
	
	void Awake()
	{
		GameObject goEffect = (GameObject)(Instantiate(_PrefabEffect));
		goEffect.transform.parent = this.gameObject.transform;

		_EffPlyMng = new EffectPlayManager();
		_EffPlyMng.Create(goEffect);
	}
		
	// Use this for initialization
	void Start () {
		_EffPlyMng.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown(KeyCode.E))
		{
			if(_IsMove)
			{
				this.gameObject.transform.position = new Vector3(0, 0, 0);
				_IsMove = false;
			}else{
				_IsMove = true;
			}
		}
		
		if(_IsMove)
		{
			this.gameObject.transform.position+=_Vector * _Velocity * Time.deltaTime;
			// Past an end it snaps to that end and turns back, e.g. moving at +22 beyond 25 it is
			// set to 25 and continues at -22.
			if(this.gameObject.transform.position.z < 0 || this.gameObject.transform.position.z > 25){
				if(_Velocity > 0){
					this.gameObject.transform.position = new Vector3(0, 0, 25);
				}else{
					this.gameObject.transform.position = new Vector3(0, 0, 0);
				}
				_Velocity *= -1;
			}
		}
	}
}
