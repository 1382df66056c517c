/*
 * Runs the character select screen as a small state machine driven by Update: START moves to
 * SELECT_1P, then Next moves to SELECT_2P for the CPU opponent, and finally to NEXT, which changes
 * scene. In Tournament mode, Next goes straight from SELECT_1P to NEXT with a random opponent.
 * Awake turns the saved release bitmasks into lists of selectable character and costume IDs and
 * builds the icon carousels. The current pick is always read back from the active SpringPanel's
 * target x, so the scroll buttons only move the panel.
 */
using UnityEngine;

public class S_CharaSelect : MonoBehaviour
{
	public SpringPanel	springPanel;
	public SpringPanel	springPanel_CPU;
	public GameObject	objLButton, objRButton;

	public CreateElements	objCharaIcon;
	public CreateElements	objCharaIcon_CPU;
	public int		numChara;				//選択可能なキャラ数
	public int[]		noChara;			//キャラ番号
	public CharaModelDraw[]	modelChara;	//キャラモデル
	public StatusGauge[]	gaugeStatus = new StatusGauge[4];		//ステータスゲージ

	public int		numCostume;				//選択可能なコスチューム数
	public int[]		noCostume;			//コスチューム番号
	/// <summary>
	/// This is an index into noCostume, not a costume ID; SelCostume converts it.
	/// </summary>
	public int		selCostume;				//選択コスチューム番号

	public int		sel1PChara;
	/// <summary>
	/// sel1PCos and sel2PCos store costume indexes, so each side keeps its own costume when
	/// switching between SELECT_1P and SELECT_2P.
	/// </summary>
	public int		sel1PCos;
	public int		sel2PCos;

	public readonly float	ICON_INTERVAL = 200.0f;

	public UISprite		spWindow, spName, spNowSelect, spCursor;
	public UIButton		buttonCostume;

	//カスタムプロパティ
	public int SelCostume
	{
		get{ 
			// modelChara is indexed by this costume ID, so there is one model object per costume.
			return noCostume[ selCostume ];
		}
	}

	//選択キャラ番号を返す
	public int GetSelectChara()
	{
		bool bPlayer = (state == STATE.SELECT_1P);
		int sel_num = bPlayer ? numChara : (int)GameDefine.CharaID.CharaMax;
		float	panelx = bPlayer ? springPanel.target.x : springPanel_CPU.target.x;
		// Moving x half an interval away from zero makes the truncating cast round to the nearest
		// icon. For example, target x = -400 becomes -500, then 500/200 = 2.5, truncated to 2.
		if( panelx > 0.0f ){
			panelx += ICON_INTERVAL/2.0f;
		}else{
			panelx -= ICON_INTERVAL/2.0f;
		}

		// A positive x gives a negative quotient. For example, x = 200 becomes 300, giving -1.5,
		// truncated to -1, which wraps to sel_num - 1 below.
		int	no = (int)((-panelx) / ICON_INTERVAL) % sel_num;

		if( no < 0 ){
			no = sel_num + no;
		}
		// The CPU carousel lists every character in ID order, so its index is already the ID.
		return bPlayer ? noChara[ no ] : no;
	}

	//モデル変更
	void UpdateModel()
	{
		int	noSelChara = GetSelectChara();
		modelChara[ SelCostume ].ChangeModel( noSelChara );
		spName.spriteName = "chara_name" + noSelChara.ToString("D2");
		spName.MakePixelPerfect();
	}

	//ステータス変更
	void UpdateStatus()
	{
		int	noSelChara = GetSelectChara();
		gaugeStatus[0].SetValue( DT_Charactor.Power[noSelChara] );
		gaugeStatus[1].SetValue( DT_Charactor.Spin[noSelChara] );
		gaugeStatus[2].SetValue( DT_Charactor.Move[noSelChara] );
		gaugeStatus[3].SetValue( DT_Charactor.Control[noSelChara] );
	}
	
	enum STATE{
		START,
		SELECT_1P,
		SELECT_2P,
		NEXT,
	}
	private STATE state;
	 /// <summary>
	 /// Set true on entering SELECT_1P so that the CPU panel is hidden only on the first frame of
	 /// that state.
	 /// </summary>
	 private  bool			b1st = true;

	//初期化
	public void Awake()
	{
		// A zero release mask triggers SaveLoad.Load() before the mask is read.
		if( SaveLoad.savedata.byCharaRelease == 0 ){
			SaveLoad.Load();
		}
		//キャラ番号を読み出す
		int	tmp = SaveLoad.savedata.byCharaRelease;
		noChara = new int[(int)GameDefine.CharaID.CharaMax];
		for( int i=0; i<(int)GameDefine.CharaID.CharaMax; i++ ){
			noChara[ i ] = 0;
			noChara[ i ] = -1;	//未選択
		}
		// Each set bit i of the mask appends ID i. For example, mask 0b1011 gives noChara =
		// [0,1,3,-1,...] and numChara = 3, with -1 filling the unused slots.
		int	num = 0;
		for( int i=0; i<(int)GameDefine.CharaID.CharaMax; i++ ){
			if( (tmp & 1) != 0 ){
				noChara[ num ] = i;
				num++;
			}
			tmp >>= 1;
		}
		numChara = num;

		// With exactly two characters, four icons are created, the last two repeating the first
		// two.
		bool bRival = (numChara == 2);
		if( !bRival ){
			objCharaIcon.numElm = numChara;
		}else{
			objCharaIcon.numElm = (numChara + 2);
		}
		objCharaIcon.intervalX = ICON_INTERVAL;
		objCharaIcon.Create();
		GameObject[] goIcon = objCharaIcon.GetElements();
		for( int i=0; i<(int)GameDefine.CharaID.CharaMax; i++ ){
			// The first -1 marks the end of the unlocked IDs.
			if( noChara[i] == -1 ) break;
			goIcon[ i ].GetComponent<CharactorIcon>().noChara = noChara[ i ];
		}
		if( bRival ){
			goIcon[ 2 ].GetComponent<CharactorIcon>().noChara = noChara[ 0 ];
			goIcon[ 3 ].GetComponent<CharactorIcon>().noChara = noChara[ 1 ];
		}

		//こちら側の順番はCharacterのIDと同じ
		if( PLYENV.noMode != PLYENV.Mode.Tournament ){
			objCharaIcon_CPU.numElm = (int)GameDefine.CharaID.CharaMax;
			objCharaIcon_CPU.intervalX = ICON_INTERVAL;
			objCharaIcon_CPU.Create();
			GameObject[] goIcon_CPU = objCharaIcon_CPU.GetElements();
			for( int i=0; i<(int)GameDefine.CharaID.CharaMax; i++ ){
				goIcon_CPU[ i ].GetComponent<CharactorIcon>().noChara = i;
			}
		}

		//コスチューム番号を読み出す
		tmp = SaveLoad.savedata.byCostumeRelease;
		// Shifting left and setting bit 0 always unlocks costume 0. For example, a saved mask of
		// 0b10 becomes 0b101, giving noCostume = [0,2].
		tmp <<= 1;
		tmp |= 1;
		noCostume = new int[(int)GameDefine.CostumeID.CostumeMax];
		for( int i=0; i<(int)GameDefine.CostumeID.CostumeMax; i++ ){
			noCostume[ i ] = 0;
			noCostume[ i ] = -1;	//未選択
		}
		num = 0;
		for( int i=0; i<(int)GameDefine.CostumeID.CostumeMax; i++ ){
			if( (tmp & 1) != 0 ){
				noCostume[ num ] = i;
				num++;
			}
			tmp >>= 1;
		}
		numCostume = num;
		// With only the default costume there is nothing to cycle, so the button is disabled.
		if( numCostume == 1 ){
			buttonCostume.isEnabled = false;
		}
	}

	//BACKキー
	public void TouchBack()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.CANCEL, 1.0f, false );
		// Saves the CPU costume index and restores the player's before swapping panels and sprites
		// back to the player look.
		if( state == STATE.SELECT_2P ){
			sel2PCos = selCostume;
			springPanel.gameObject.SetActive( true );
			springPanel_CPU.gameObject.SetActive( false );
			modelChara [SelCostume].gameObject.SetActive( false );
			selCostume = sel1PCos;
			modelChara [SelCostume].gameObject.SetActive( true );
			spWindow.spriteName = "frame_player";
			spNowSelect.spriteName = "select_player";
			spCursor.spriteName = "choice_cursor_player";
			state = STATE.SELECT_1P;
		}else{
			MonoBehaviourSingleton<SceneManager>.I.ChangeScene( "MainMenu", true );
		}
	}
	//コスチュームボタン
	public void TouchCostume()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.SLIDE01, 1.0f, false );
		// Cycles selCostume through 0..numCostume-1, hiding the old model and showing the new one.
		if( numCostume <= 1 ){
			return;
		}
		modelChara [SelCostume].gameObject.SetActive( false );
		selCostume++;
		if( selCostume >= numCostume ){
			selCostume = 0;
		}
		modelChara [SelCostume].gameObject.SetActive( true );
		UpdateModel();
	}
	//左ボタン
	public void TouchLButton()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.SLIDE01, 1.0f, false );
		if( state == STATE.SELECT_1P ){
			// Moving the target right lowers the index that GetSelectChara derives.
			springPanel.target += Vector3.right * ICON_INTERVAL;
			springPanel.enabled = true;
		}else{
			springPanel_CPU.target += Vector3.right * ICON_INTERVAL;
			springPanel_CPU.enabled = true;
		}
	}
	//右ボタン
	public void TouchRButton()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.SLIDE01, 1.0f, false );
		if( state == STATE.SELECT_1P ){
			springPanel.target += Vector3.right * -ICON_INTERVAL;
			springPanel.enabled = true;
		}else{
			springPanel_CPU.target += Vector3.right * -ICON_INTERVAL;
			springPanel_CPU.enabled = true;
		}
	}
	//NEXTボタン
	public void TouchNext()
	{
		MonoBehaviourSingleton<SoundManager>.I.PlaySE( SNDID.SE.SHOT, 1.0f, false );
		int noSelChara = GetSelectChara();
		MonoBehaviourSingleton<SoundManager>.I.PlayCharaVoice( noSelChara, SNDID.CHR_VOICE.CHOOSE, 1.0f, true );
		// Tournament skips the CPU selection, and the opponent, its costume and the court come
		// from GameDefine.
		if( PLYENV.noMode == PLYENV.Mode.Tournament ){
			PLYENV.noChara_1p = noSelChara;
			PLYENV.noCostume_1p = SelCostume;

			PLYENV.noChara_2p = GameDefine.GetRandomCharaID( PLYENV.noChara_1p );
			PLYENV.noCostume_2p = GameDefine.GetRandomUnlockCostumeID();
			PLYENV.noCourt = GameDefine.GetRandomUnlockCourtID();
			state = STATE.NEXT;
		}else if( state == STATE.SELECT_1P ){
			sel1PChara = noSelChara;
			sel1PCos = selCostume;
			springPanel.gameObject.SetActive( false );
			springPanel_CPU.gameObject.SetActive( true );
			modelChara [SelCostume].gameObject.SetActive( false );
			selCostume = sel2PCos;
			modelChara [SelCostume].gameObject.SetActive( true );
			spWindow.spriteName = "frame_com";
			spNowSelect.spriteName = "select_com";
			spCursor.spriteName = "choice_cursor_com";
			state = STATE.SELECT_2P;
		}else if( state == STATE.SELECT_2P ){
			PLYENV.noChara_1p = sel1PChara;
			// sel1PCos holds an index, so it is mapped through noCostume here, while SelCostume is
			// already an ID.
			PLYENV.noCostume_1p = noCostume[ sel1PCos ];
			PLYENV.noChara_2p = noSelChara;
			PLYENV.noCostume_2p = SelCostume;
			state = STATE.NEXT;
		}
	}

	public void StartScroll()
	{
		objLButton.SetActive( false );
		objRButton.SetActive( false );
	}
	public void EndScroll()
	{
		objLButton.SetActive( true );
		objRButton.SetActive( true );
	}
	void Update()
	{
		switch( state ){
		case STATE.START:
			state = STATE.SELECT_1P;
			b1st = true;
			break;
		case STATE.SELECT_1P:
			// UpdateModel and UpdateStatus run every frame, so the model, name sprite and gauges
			// follow the panel while it scrolls.
			if( b1st && springPanel_CPU != null) springPanel_CPU.gameObject.SetActive( false );
			b1st = false;
			UpdateModel();
			UpdateStatus();
			break;
		case STATE.SELECT_2P:
			UpdateModel();
			UpdateStatus();
			break;
		case STATE.NEXT:
			// Free and Rally go on to court selection, and all other modes go directly to Match.
			// Tournament first fixes the match length and uses the saved CPU strength.
			switch( PLYENV.noMode ){
			case PLYENV.Mode.Free:
			case PLYENV.Mode.Rally:
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene( "CourtSelect", true );
				break;
			case PLYENV.Mode.Tournament:
				PLYENV.settingClass = SaveLoad.settings.noCPUStrength;
				PLYENV.noGame = 2;
				PLYENV.noSet = 1;
				PLYENV.noWinSet = 1;
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene( "Match", true );
				break;
			default:
				MonoBehaviourSingleton<SceneManager>.I.ChangeScene( "Match", true );
				break;
			}
			break;
		}
	}

	//選択キャラ位置移動
	void MoveSelect( int noSelChara )
	{
		// Moves the carousel the shorter way around the ring. For example, with numChara = 5,
		// going from 1 to 4 takes 3 steps right or 2 left, so it goes left, adding 400 to target
		// x. Ties go right only in SELECT_2P.
		int selNo = GetSelectNo();

		//右回りで動く
		int tmpNo = selNo;
		int rightSub = 0;
		for( int i=0; i<numChara; i++ ){
			if( tmpNo == noSelChara )
				break;
			tmpNo = (tmpNo + 1) % numChara;
			rightSub++;
		}

		//左回りで動く
		tmpNo = selNo;
		int leftSub = 0;
		for( int i=0; i<numChara; i++ ){
			if( tmpNo == noSelChara )
				break;
			tmpNo--;
			if( tmpNo < 0 ){
				tmpNo = numChara - 1;
			}
			leftSub++;
		}

		//少ないほうを動く
		bool bRight = (rightSub < leftSub) || (rightSub == leftSub && state == STATE.SELECT_2P);
		if( bRight ){
			springPanel.target += Vector3.left * (ICON_INTERVAL * (float)rightSub);
		}else{
			springPanel.target -= Vector3.left * (ICON_INTERVAL * (float)leftSub);
		}
		springPanel.enabled = true;
	}
	int GetSelectNo()
	{
		float	panelx;
		bool bPlayer = (state == STATE.SELECT_1P);
		panelx = bPlayer ? springPanel.target.x : springPanel_CPU.target.x;
		
		if( panelx > 0.0f ){
			panelx += ICON_INTERVAL/2.0f;
		}else{
			panelx -= ICON_INTERVAL/2.0f;
		}

		// Uses the same rounding as GetSelectChara but always wraps by numChara and returns the
		// index, not the ID.
		int	no = (int)((-panelx) / ICON_INTERVAL) % numChara;

		if( no < 0 ){
			no = numChara + no;
		}

		return no;
	}
}
