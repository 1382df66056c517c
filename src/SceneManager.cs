/*
 * Changes scenes behind a fade. Update fades in while in START until FadeManager reports it has
 * finished, then waits in WAIT. In NEXT it loads the queued scene once the fade-out is done and
 * goes back to START. ChangeScene acts only in WAIT unless forced, and without a fade it loads the
 * scene at once. Real elapsed seconds are also added to the saved play time, with the count
 * restarted when the app resumes.
 */
using UnityEngine;

/// <summary>
/// シーン遷移
/// フェードが入る。フェードの実測は別のスクリプトで
/// </summary>
public class SceneManager : MonoBehaviourSingleton<SceneManager> {

	string nameNowScene = string.Empty;
	string nameNextScene = string.Empty;
	
	public string NowScene
	{
		get { return nameNowScene; }
	}
	bool isStart1st = true;
	
	// フェードステート
	private enum STATE{
		START,
		WAIT,
		NEXT,
	};
	STATE state = STATE.START;
	
	int timeStart;
	
	protected override void Awake()
	{
		bool isSettedInstance = (MonoBehaviourSingleton<SceneManager>.I == null);
		base.Awake();
		if (isSettedInstance)
		{
			DontDestroyOnLoad(this);
		}

	}

	public void ChangeScene(string scenename,bool isFade=true,bool isForce=false)
	{
		// A request made during any fade is dropped, so repeated calls cannot queue several loads.
		if(!isForce && state!=STATE.WAIT){
			return ;
		}
		
		if(isFade){
			state= STATE.NEXT;
			nameNextScene=scenename;
			FadeManager.I.Out(0.3f);
		}else{
			Application.LoadLevel(scenename);
			nameNowScene=scenename;
		}
		
	}
	
	// ---------------------------------------------------

	public void Update()
	{
		switch(state){
			
		case STATE.START:

			if(isStart1st){
				FadeManager.I.In(0.3f);
				isStart1st=false;
			}
			
			if(FadeManager.I.isFinish()){
				state = STATE.WAIT;
			}
			break;
		
		case STATE.WAIT:
			// 何もしない
			break;
			
		case STATE.NEXT:
			// フェード完了
			if(FadeManager.I.isFinish()){
				Application.LoadLevel(nameNextScene);
				nameNowScene=nameNextScene;
				state = STATE.START;
				
				isStart1st=true;
			}
			break;
		}
	}

	// ---------------------------------------------------
	// サスペンドによるプレイ時間補正
	
	void Start()
	{
		timeStart = (int)Time.realtimeSinceStartup;
		FadeManager.I.In(0.3f);
	}
	void OnApplicationPause ( bool pause  ){
		if (pause)
		{
			UpdateTime();
		} else {
			timeStart = (int)Time.realtimeSinceStartup;
		}
	}
	
	public void UpdateTime(){
		// Whole seconds are truncated separately, e.g. a start of 10.9 and a current time of 13.2
		// give 13 - 10 = 3.
		int time = (int)Time.realtimeSinceStartup - timeStart;
		SaveLoad.savedata.totalPlayTime+=time;
		timeStart = (int)Time.realtimeSinceStartup;
	}
}
