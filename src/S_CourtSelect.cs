/*
 * Court selection screen. Awake lists the unlocked courts from the save bits and creates one icon
 * per court, or four icons when only two courts exist. The left and right buttons slide a spring
 * panel by one icon interval. Every frame, the panel position is mapped back to a court, whose
 * model and stat sprites are then shown. TouchNext stores that court and the saved match settings,
 * then starts the match.
 */
using UnityEngine;

public class S_CourtSelect : MonoBehaviour
{
	//コントローラー
	public SpringPanel				springPanel;

	//リスナーのリスト-------------------------
	public GameObject				objLButton;
	public GameObject				objRButton;

	//リソース登録------------------------------
	public CreateElements			objCourtIcon;
	/// <summary>
	/// Court IDs in bit order of byCourtRelease, packed to the front, with -1 filling the unused
	/// slots.
	/// </summary>
	public int[]						noCourt;	//解放してるコートの番号

	//その他------------------------------------
	public CharaModelDraw			modelCourt;				//コートモデル
	public UISprite					spCourtName;
	public UISprite					spCourtSpeed;
	public UISprite					spCourtBound;

	//定数
	public		int numCourt=2;		//現在選べるコートの数
	public 	readonly float			ICON_INTERVAL=200f;		//アイコン間隔

	//選択中のcourtを取得
	public int GetSelectCourt()
	{
		//(y + ICON_INTERVAL/2) / COURT_INTERVAL % numCourt
		float y=springPanel.target.x;
		if(y>0)
		{
			y=y+ICON_INTERVAL/2;
		}
		else
		{
			y=y-ICON_INTERVAL/2;
		}
		// Rounds the panel offset to the nearest icon and wraps it. With x=-250, y becomes -350
		// and the index is 1. With x=250 and three courts, the division gives -1, which wraps to
		// 2. numCourt must not be zero, or the integer modulo throws.
		int court=(int)((-y) / ICON_INTERVAL) % numCourt;
		// C# % keeps the sign of the dividend, so scrolling right gives negative remainders.
		if(court < 0)
		{
			court=numCourt+court; //マイナスなのでこれで良し
		}
		return noCourt[court];
	}

	// Use this for initialization
	public void Awake()
	{
		int release=SaveLoad.savedata.byCourtRelease;
		noCourt=new int[(int)GameDefine.CourtID.CourtMax];
		for(int i=0; i<(int)GameDefine.CourtID.CourtMax; i++)
		{
			noCourt[i]=0;
			noCourt[i]=-1;
		}
		int cnt=0;
		// Bit i set means court i is unlocked; for example, release 0b1011 gives noCourt
		// {0,1,3,-1,...} and cnt=3.
		for(int i=0; i<(int)GameDefine.CourtID.CourtMax; i++)
		{
			if((release & 0x0001)!=0)
			{	//存在してる時
				noCourt[cnt]=i;
				cnt++;
			}
			release >>= 1;
		}
		numCourt=cnt;
		bool isCourtToCourt=(numCourt==2);
		//使用するコートは２個以上でないとならないので2回回して確保
		if(!isCourtToCourt)
		{	//3個以上ある時
			objCourtIcon.numElm=numCourt;
		}
		else
		{	//2個しかない時
			// With two courts, four icons are created and the pair is repeated, as in 0,1,0,1.
			objCourtIcon.numElm=numCourt+2;
		}
		objCourtIcon.intervalX=ICON_INTERVAL;
		objCourtIcon.Create();
		GameObject[] go=objCourtIcon.GetElements();

		//作成後、IDのセットを行う
		for(int i=0; i<(int)GameDefine.CourtID.CourtMax && noCourt[i]!=-1; i++)
		{
			go[i].GetComponent<CourtIcon>().noCourt=noCourt[i];
		}
		if(isCourtToCourt)
		{
			go[2].GetComponent<CourtIcon>().noCourt=noCourt[0];
			go[3].GetComponent<CourtIcon>().noCourt=noCourt[1];
		}
	}

	//戻るボタンを押した時
	public void TouchBack()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CANCEL);
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("CharacterSelectFreePlay");

	}


	public void TouchLButton()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SLIDE01);
		springPanel.target += Vector3.right*ICON_INTERVAL;
		springPanel.enabled=true;
	}
	//右ボタンを押した時
	public void TouchRButton()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SLIDE01);
		springPanel.target += Vector3.right*-ICON_INTERVAL;
		springPanel.enabled=true;
	}

	//次へボタンを押した時
	public void TouchNext()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		//選択されたコートを保存
		PLYENV.noCourt=GetSelectCourt();

		//設定読み込み
		PLYENV.settingClass=SaveLoad.settings.noCPUStrength;
		PLYENV.noGame=SaveLoad.settings.noGame;
		PLYENV.noWinSet=SaveLoad.settings.noWinSet;
		// For example, two sets to win gives three sets in total.
		PLYENV.noSet=PLYENV.noWinSet*2-1;
		//マッチ開始
		MonoBehaviourSingleton<SoundManager>.I.StopAllBGM(0);
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("Match");

	}

	void Update()
	{
		// Re-reads the selection every frame, so the model and sprites follow the panel while it
		// slides; court 3 shows the sprite court_name03.
		int court=GetSelectCourt();
		modelCourt.ChangeModel(court);
		spCourtName.spriteName="court_name"+court.ToString("D2");
		spCourtName.MakePixelPerfect();

		spCourtSpeed.spriteName=string.Format("ball_speed_num{0:D2}",DT_Court.speed[court]);
		spCourtSpeed.MakePixelPerfect();

		spCourtBound.spriteName=string.Format("bound_num{0:D2}",DT_Court.bound[court]);
		spCourtBound.MakePixelPerfect();
	}
}
