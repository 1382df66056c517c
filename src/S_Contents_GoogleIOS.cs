/*
 * Sells and restores content items through the Unibiller store and records each purchase in the
 * save data. Start subscribes to the Unibiller events and calls Initialise once per process,
 * tracked in static flags. The touch handlers act only in SELECT and drive a state machine. Update
 * advances that state machine when the DialogManager dialog closes, and the store callbacks
 * advance it when a store operation ends. goBlocker is shown while a store operation is pending.
 * Content numbers, which are icon positions under rootContents, map to store item indices through
 * ToIndex and ToNo. BuyContents sets the unlock bits and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Unibill.Impl;
using System;

public class S_Contents_GoogleIOS : MonoBehaviour
{
	public UILabel					labelTP;
	public CreateElements		rootContents;			//コンテンツアイコンのルート
	/// <summary>
	/// Content icon objects, fetched lazily from rootContents by GetSelectContent or BuyContents;
	/// the array position of an icon is its content number.
	/// </summary>
	GameObject[]						goContets;
	/// <summary>
	/// Purchase and restore flow: Update polls the dialog in the WAIT_DIALOG_*, CHECK_RESTORE and
	/// ALLREADY_PURCHASE states, while the Unibiller callbacks move the state on from WAIT_END_BUY
	/// and WAIT_END_RESTORE.
	/// </summary>
	enum STATE
	{
		INIT,
		SELECT,
		WAIT_START_BUY,
		WAIT_END_BUY,
		WAIT_DIALOG_BUY,
		CHECK_RESTORE,
		WAIT_END_RESTORE,
		WAIT_DIALOG_RESTORE,
		ALLREADY_PURCHASE,
		WAIT_DIALOG_RESTORE2,
	}
	STATE			state;
	public UIButton btnBuy;
	public GameObject goBlocker;
	/// <summary>
	/// Filled in Start only when Initialise has been called in this process, and indexed through
	/// ToIndex, so content numbers 6 to 9 never reach it.
	/// </summary>
	PurchasableItem[] items;

	/// <summary>
	/// Static, so the result of onBillerReady survives a reload of this scene and Start does not
	/// initialise the biller again.
	/// </summary>
	static bool		isReady;
	static bool		_isInitUnibiller;

	/// <summary>
	/// Content number captured by callBuy, so that onPurchased and WAIT_DIALOG_RESTORE2 credit the
	/// content that was selected when the purchase began; -1 means none.
	/// </summary>
	int _noSel = -1;
	#region publicメソッド

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	void Update()
	{
		switch (state)
		{
			case STATE.INIT:
				break;
			case STATE.SELECT:
				int sel=GetSelectContent();
				// With no selection sel is -1, and ToIndex returns -1 unchanged, so isBuyable is
				// false and the button stays disabled.
				btnBuy.isEnabled=(!PLYENV.isReleased(sel)) && isBuyable(sel);
				break;
			case STATE.WAIT_START_BUY:
				break;
			case STATE.WAIT_END_BUY:
				break;
			case STATE.WAIT_DIALOG_BUY:
				if(MonoBehaviourSingleton<DialogManager>.I.DialogSatate==Dialog_ID.NONE)
					state=STATE.SELECT;
				break;
			case STATE.CHECK_RESTORE:
				// Waits for the restore confirmation dialog to close; YES raises the blocker and
				// starts Restore, and any other button returns to SELECT.
				if(MonoBehaviourSingleton<DialogManager>.I.DialogSatate==Dialog_ID.NONE)
				{
					if(MonoBehaviourSingleton<DialogManager>.I.PrevButton==Dialog_Button.YES)
					{
						state=STATE.WAIT_END_RESTORE;
						goBlocker.SetActive(true);
						Restore();
					}
					else
					{
						state=STATE.SELECT;
					}
				}
				break;
			case STATE.WAIT_END_RESTORE:
				break;
			case STATE.WAIT_DIALOG_RESTORE:
				if(MonoBehaviourSingleton<DialogManager>.I.DialogSatate==Dialog_ID.NONE)
				{
					// Credits every store item whose purchase count is non-zero; ToNo turns the
					// item index back into a content number, so index 6 credits content 10.
					for(int i=0; i<items.Length; i++)
					{
						if(Unibiller.GetPurchaseCount(items[i])!=0)
						{
							BuyContents(ToNo(i));
						}
					}
					state=STATE.SELECT;
				}
				if(MonoBehaviourSingleton<DialogManager>.I.DialogSatate==Dialog_ID.NONE)
					state=STATE.SELECT;
				break;
			case STATE.ALLREADY_PURCHASE:
				// Entered from callBuy when the item is already owned; once that dialog closes,
				// the restore success dialog is shown.
				if(MonoBehaviourSingleton<DialogManager>.I.DialogSatate==Dialog_ID.NONE)
				{
					state=STATE.WAIT_DIALOG_RESTORE2;
					MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.SUCCESS_RESTORE,string.Empty);
				}
				break;
			case STATE.WAIT_DIALOG_RESTORE2:
				if(MonoBehaviourSingleton<DialogManager>.I.DialogSatate==Dialog_ID.NONE)
				{
					// Credits the content chosen in callBuy and lowers the blocker raised in
					// TouchBuy.
					BuyContents(_noSel);
					state=STATE.SELECT;
					goBlocker.SetActive(false);
				}
				break;
			default:
				break;
		}
	}

	/*
	 * おすすめタッチ
	 */
	public void TouchRecommend()
	{
		Debug.Log("TouchRecommend");
		if(state!=STATE.SELECT)
			return;
		GF.ShowAppController();
	}



	/*
	 * 戻るボタンをタッチされた時
	 */
	public void TouchBack()
	{
		if(state!=STATE.SELECT)
			return;
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CANCEL);
		// Detaches this component's handlers from the static Unibiller events before the scene
		// changes.
		Release();
		MonoBehaviourSingleton<SceneManager>.I.ChangeScene("MainMenu");
	}


	/*
	 * 購入ボタンをタッチされた時
	 */
	public void TouchBuy()
	{
		Debug.Log("TouchBuy: ");
		if(state!=STATE.SELECT)
			return;
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		// Buying needs both network reachability and a successful biller start; otherwise only the
		// failure dialog appears and the state stays SELECT.
		if(!isEnabledNetwork() || !isReady)
		{
			Debug.Log("TouchBuy: DialogShow");
			MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.FALED_BUY,string.Empty);
		}
		else
		{
			if(state==STATE.WAIT_START_BUY)
				return;
			state=STATE.WAIT_START_BUY;
			goBlocker.SetActive(true);
			// goBlocker stays active through the 0.5 second wait before callBuy runs.
			StartCoroutine("waitStartBuy");
		}
	}
	
	
	IEnumerator waitStartBuy()
	{
		Debug.Log("TouchBuy: PlaySE");
		yield return new WaitForSeconds(0.5f);
		callBuy();
	}
	
	void callBuy()
	{
		Debug.Log("callBuy: _noSel="+_noSel+",GetSelectContent()="+GetSelectContent());
		// The selection is read again at purchase time and kept for the completion callbacks.
		_noSel=GetSelectContent();
		if(_noSel==-1)
		{
			goBlocker.SetActive(false);
			return;
		}
		state=STATE.WAIT_END_BUY;
		int idx=ToIndex(_noSel);
		// Content numbers 6 to 9 have no store item, so no purchase is started for them.
		if(idx==-1)
			return;
		//すでに購入済み
		if(Unibiller.GetPurchaseCount(items[idx]) != 0)
		{
			MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.ALLREADY_PURCHASE,string.Empty);
			state=STATE.ALLREADY_PURCHASE;
			return;
		}
		//購入開始
		Unibiller.initiatePurchase(items[idx],string.Empty);
	}


	/*
	 * 復元ボタンをタッチされた時
	 */
	public void TouchRestore()
	{
		if(state!=STATE.SELECT)
			return;
		MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.SHOT);
		if(!isEnabledNetwork() || !isReady)
		{
			MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.FALED_BUY,string.Empty);
		}
		else
		{
			// The YES or NO answer to this dialog is read in Update's CHECK_RESTORE case.
			MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.CHECK_RESTORE,string.Empty);
			state=STATE.CHECK_RESTORE;
		}
	}
	#endregion
	#region privateメソッド

	/*
	 * 初期化
	 */
	public void Start() 
	{
		labelTP.text=SaveLoad.savedata.numPoint.ToString();

		// Without the inventory resource the object is deactivated and no events are subscribed.
		if (Resources.Load("unibillInventory.json") == null)
		{
			//There is no settings
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
			gameObject.SetActive(false);
			return;
		}
		
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;

		Unibiller.onDownloadProgressedEvent += (item,progress)=>{	//Download Progresss
			Debug.Log(item.name+" "+progress);
		};
		Unibiller.onDownloadFailedEvent += (arg1, arg2) => //Download Failed
		{
			Debug.LogError(arg2);
		};
		Unibiller.onDownloadCompletedEventString += (obj, dir) => 	//Download Completed
		{
			Debug.Log("Completed download: " + obj.name);
			var info = new DirectoryInfo(dir);
			foreach (var file in info.GetFiles())
			{
				Debug.Log(file.Name);
				// Only files ending in txt and smaller than 10000 bytes have their text logged.
				if (!file.Name.EndsWith("txt") || file.Length >= 10000)
					continue;
				
				Debug.Log(Util.ReadAllText(file.FullName));
			}
		};
		
		// The blocker raised here stays up until onBillerReady sets SELECT; without a network
		// connection the screen opens directly in SELECT, and isReady stays false.
		if(!isReady && isEnabledNetwork())
		{
			//new初期化
			goBlocker.SetActive(true);
			Debug.Log("★InitStart!");
			Unibiller.Initialise();
			_isInitUnibiller=true;
		}
		else
		{
			//old
			state=STATE.SELECT;
		}
		// When Initialise has never been called, items stays null.
		if(_isInitUnibiller)
		{
			items=Unibiller.AllPurchasableItems;
			for(int i=0; i<items.Length; i++)
			{
				Debug.Log("Start: i="+i+",GetPurchaseCount="+Unibiller.GetPurchaseCount(items[i]));
			}
		}
		Debug.Log("★S_Contents_GoogleIOS.Start: items.Length="+(items==null ? 0 : items.Length));
	}
	/*
	 * ネットワーク可かどうか
	 */
	bool isEnabledNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	
	/*
	 * 選択されたコンテンツ取得
	 */
	public int GetSelectContent()
	{
		// The active toggle in group 1 is matched against goContets by object; for example, if the
		// third icon is active, the result is 2.
		UIToggle ut=UIToggle.GetActiveToggle(1);
		if(ut==null)
			return -1;
		if(goContets==null || goContets.Length==0)
		{
			goContets=rootContents.GetElements();
		}
		for(int i=0; i<goContets.Length; i++)
		{
			if(goContets[i]==ut.gameObject)
			{
				return i;
			}
		}
		state=STATE.SELECT;
		return -1;
	}


	/*
	 * 購入処理
	 * ※復旧でも同じ
	 */
	public void BuyContents(int cn)
	{
		// Precondition: cn must index into goContets, so -1 cannot be passed.
		if(goContets==null)
		{
			goContets=rootContents.GetElements();
		}
		goContets[cn].GetComponent<Content_GoogleIOS>().SetBuy();
		Debug.Log("Buycontents");
		Debug.Log("idx :"+cn);

		// Bit cn records the purchase; for example, cn=15 ORs in 1<<15. The &31 keeps the shift
		// count between 0 and 31.
		SaveLoad.savedata.byContentsBuy |= (1<<(cn&31));

		// The category bit index comes from ContentsToOther. Content numbers 0 to 5 set a
		// character bit, 6 to 13 set a court bit, and 14 and above set a costume bit.
		int idx=DT_Contents.ContentsToOther[cn];

		if(cn < 6)
		{
			SaveLoad.savedata.byCharaRelease |= (1<<(idx&31));
		}
		else if(cn < 10)
		{
			SaveLoad.savedata.byCourtRelease |= (1<<(idx&31));
		}
		else if(cn < 14)
		{
			SaveLoad.savedata.byCourtRelease |= (1<<(idx&31));
		}
		else
		{
			SaveLoad.savedata.byCostumeRelease |= (1<<(idx&31));
		}
		// Every call writes the save data, including each call made in a restore loop.
		SaveLoad.Save();
	}
	
	//購入成功を表示
	public void ShowSuccessBuy()
	{
	}
	
	//復元成功を表示
	public void ShowSuccessRestore()
	{
		MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.SUCCESS_RESTORE,string.Empty);
	}

	/// <summary>
	/// On failure the errors are logged, but the blocker is still lowered and the state set to
	/// SELECT; TouchBuy and TouchRestore then show the failure dialog because isReady is false.
	/// </summary>
	void onBillerReady(UnibillState state_) 
	{
		Debug.Log("onBillerReady: state="+state_);

		isReady=(state_==UnibillState.SUCCESS);
		if(isReady)
		{
			Unibiller.clearTransactions();
		}
		else
		{
			for (int i = 0; i < Unibiller.Errors.Length; i++)
			{
				Debug.Log("Error" + i + " : " + Unibiller.Errors[i].ToString());
			}
		}
		goBlocker.SetActive(false);
		state=STATE.SELECT;
	}
	
	void onTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
		Debug.Log("state :"+state);
		// Only a restore started from this screen (WAIT_END_RESTORE) or one arriving in INIT is
		// handled; in any other state the event is ignored.
		if(state==STATE.WAIT_END_RESTORE || state==STATE.INIT)
		{
			if(success)
			{
				if(state==STATE.INIT)
				{
					state=STATE.SELECT;
				}
				else
				{
					state=STATE.WAIT_DIALOG_RESTORE;
					ShowSuccessRestore();
				}
				// Re-syncs every content flag with the store's purchase counts.
				UpdatePurchase();
			}
			else
			{
				if(state==STATE.INIT)
				{
					state=STATE.SELECT;
				}
				else
				{
					state=STATE.WAIT_DIALOG_BUY;
					MonoBehaviourSingleton<DialogManager>.I.DialogShow(Dialog_ID.FALED_BUY,string.Empty);
				}
			}
			goBlocker.SetActive(false);
		}
	}
	
	void onPurchased(PurchaseEvent e) 
	{
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log("Receipt: " + e.Receipt);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
		
		// A completed purchase is credited only while a buy from this screen is pending.
		// ShowSuccessBuy shows nothing, so WAIT_DIALOG_BUY returns to SELECT as soon as no dialog
		// is open.
		if(state==STATE.WAIT_END_BUY)
		{
			BuyContents(_noSel);
			state=STATE.WAIT_DIALOG_BUY;
			goBlocker.SetActive(false);
			ShowSuccessBuy();
		}
	}
	void onCancelled(PurchasableItem item) 
	{
		Debug.Log("Purchase cancelled: " + item.Id);
		// Cancelling lowers the blocker and returns to SELECT without crediting anything.
		state=STATE.SELECT;
		goBlocker.SetActive(false);
	}
	
	void onFailed(PurchasableItem item) 
	{
		Debug.Log("Purchase failed: " + item.Id);
		state=STATE.SELECT;

		UnibillError[] err=Unibiller.Errors;
		for(int i = 0; i < err.Length; i++)
		{
			Debug.Log("+++PurchaseError" + i + " : " + Unibiller.Errors[i].ToString()+"+++");
		}
		goBlocker.SetActive(false);
	}

	void onPurchaseRefunded(PurchasableItem item)
	{
		Debug.Log("onPurchaseRefunded");
	}
	
	//面数(cn)から、購入可能なフラグを取得（購入可能ならtrue)
	bool isBuyable(int cn)
	{
		// False for content numbers 6 to 9 and for -1.
		return (ToIndex(cn)!=-1);
	}

	//面数noContentから配列に格納されている場所を取得(復元に対応する)
	int ToIndex(int cn)
	{
		if(cn < 6)
		{
			return cn;
		}
		else if(cn < 10)
		{
			return -1;
		}
		else
		{
			return cn - 4;
		}
	}

	//配列に格納されている場所から面数noContentを取得(復元に対応する)
	int ToNo(int idx)
	{
		if(idx < 6)
		{
			return idx;
		}
		else
		{
			return idx + 4;
		}
	}

	//復旧
	void Restore()
	{
		// The result arrives in onTransactionsRestored.
		Unibiller.clearTransactions();
		Unibiller.restoreTransactions();
	}

	void Release()
	{
		Unibiller.onBillerReady -= onBillerReady;
		Unibiller.onTransactionsRestored -= onTransactionsRestored;
		Unibiller.onPurchaseCancelled -= onCancelled;
		Unibiller.onPurchaseFailed -= onFailed;
		Unibiller.onPurchaseCompleteEvent -= onPurchased;
		
		Unibiller.onDownloadProgressedEvent -= (item,progress)=>{	//Download Progresss
			Debug.Log(item.name+" "+progress);
		};
		Unibiller.onDownloadFailedEvent -= (arg1, arg2) => //Download Failed
		{
			Debug.LogError(arg2);
		};
		Unibiller.onDownloadCompletedEventString -= (obj, dir) => 	//Download Completed
		{
			Debug.Log("Completed download: " + obj.name);
			var info = new DirectoryInfo(dir);
			foreach (var file in info.GetFiles())
			{
				Debug.Log(file.Name);
				if (!file.Name.EndsWith("txt") || file.Length >= 10000)
					continue;
				
				Debug.Log(Util.ReadAllText(file.FullName));
			}
		};
	}


	/*
	 * 価格取得
	 */
	public string GetPrice(int cn)
	{
		// The same fixed string is returned for every cn.
		return "￥"+_Price_;
	}

	static int		_Price_=100;
	#endregion

	#region 購入及び復元後の処理

	/// <summary>
	/// Requires items to be filled. Each purchased content is credited again. For content that is
	/// not purchased, the buy bit is cleared, and the release bit is also cleared when the saved
	/// points are below that content's point cost. The icons are then refreshed.
	/// </summary>
	void UpdatePurchase()
	{
		for(int i=0; i<DT_Contents.ContentsToOther.Length; i++)
		{
			int idx=ToIndex(i);
			Debug.Log("★cn="+i+",idx="+idx);
			if(idx==-1)
				continue;
			if(Unibiller.GetPurchaseCount(items[idx])!=0)
			{
				Debug.Log(i+" 復元");
				BuyContents(i);
			}
			else
			{	//ポイント不足なら戻す
				Debug.Log(i+" フラグ解除");
				// For example, i=12 clears only bit 12 of byContentsBuy.
				SaveLoad.savedata.byContentsBuy &= ~(1 << (i & 31));
				
				int nowPoint = SaveLoad.savedata.numPoint;
				int idxPoint = DT_Contents.ContentsToOther[i];
				if(i<6)
				{
					if(nowPoint < Chara_Release.Point[idxPoint])
					{
						SaveLoad.savedata.byCharaRelease &= ~(1 << (idxPoint & 31));
						SaveLoad.SetContentsRelease(DT_Contents.CharaToContens[idxPoint], 0);
						Debug.Log("フラグ解除OK");
					}
				}
				else if(i<10)
				{
					continue;
				}
				else
				{
					if(i<14)
					{
						if(nowPoint < DT_Court.Point[idxPoint])
						{
							SaveLoad.savedata.byCourtRelease &= ~(1 << (idxPoint & 31));
							SaveLoad.SetContentsRelease(DT_Contents.CourtToContens[idxPoint], 0);
							Debug.Log("フラグ解除OK");
						}
					}
					else
					{
						if(nowPoint < DT_Costume.Point[idxPoint])
						{							
							SaveLoad.savedata.byCostumeRelease &= ~(1 << (idxPoint & 31));
							SaveLoad.SetContentsRelease(DT_Contents.CostumeToContents[idxPoint], 0);
							Debug.Log("フラグ解除OK");
						}
					}
				}
			}
		}
		refreshContents();
	}

	void ResetPurchase()
	{
	}

	void refreshContents()
	{
		rootContents.GetComponent<ContentsRoot_GoogleIOS>().Refresh();
	}
	#endregion
}
