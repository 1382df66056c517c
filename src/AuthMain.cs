using UnityEngine;
public class AuthMain : MonoBehaviour {
	int _step;
	private static string _StartScnName_="Title";
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update (){
		// _step makes the scene load and SDK init run on the first frame only.
		if(_step==0){
			_step++;
			Application.LoadLevel(_StartScnName_);
			
			ADGUnitySDK.initADG();
			ADGUnitySDK_Icon.initADG();
		}
	
	}
	private void showAlert (string message_,string req_) {
	}
}
