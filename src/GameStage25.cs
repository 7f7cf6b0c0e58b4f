/*
 * Runs stage 25, which has three exits: the holes under the bed and under the desk lead to the bad
 * ending, and the hole behind the toilet tank leads to the true ending. One keypad on the box
 * accepts two codes: one lets OnBoxDoor open the box door over the bed key, and the other opens
 * the drawer holding the spanner. The bed key opens both bed locks, after which a bed tween
 * reveals the under-bed hole. The spanner removes both tank bolts, after which a tank tween moves
 * the tank. Tween finish callbacks registered in IInit continue each sequence and release the
 * input lock taken at its start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using GameExtention;
using Tenkey;
using Tenkey.Texture2D;
using Tenkey.Extention;
using UI;
using ActTransmission;

/// <summary>
/// Stage25
/// </summary>
public class GameStage25 : BaseGameManager
{
	/// <summary>
	/// Text-table id of the active stage, resolved once in IInit and passed to every text call in
	/// this class.
	/// </summary>
	string textleveltag;

	//中身がベッドの鍵
	IObjEvent itembedkey;
	//アイテムスパナ
	IObjEvent itemspanner;
	//アイテムのヒントメモ
	IObjEvent itemhintmemo;
	//アイテムの新聞
	IObjEvent itemnewspaper;

	//ベッド
	TweenObj tweenbed;
	//ベッドの下の穴
	IObjEvent bg_bedunderhole;
	//ベッドの錠前
	List<IObjEvent> bedlocks = new List<IObjEvent>();

	//箱
	List<IObjEvent> upboxs = new List<IObjEvent>();

	//ヒントメモ
	List<IObjEvent> uphintmemos = new List<IObjEvent>();

	//トイレのボルト
	List<TweenObj> tankbolts = new List<TweenObj>();
	//タンク
	TweenObj bgtank;

	Tenkey2DSprite tenkey;
	/// <summary>
	/// Sequences that TenkeyCheck compares against in order; each is accepted only once, guarded by
	/// its own session flag.
	/// </summary>
	List<int> bedkey_answers = new List<int>() { 8, 9, 0 };
	List<int> spanner_answers = new List<int>() { 2, 1, 5 };

	#region Initialize
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		textleveltag = SceneMerge.GetActiveSceneID("ステージ");
		itemhintmemo = GetBgObj.GetBgObjEvent("机", "ヒントメモ");
		itembedkey = GetUpScreen.GetUpObjEvent("箱", "ベッドの鍵");
		itemnewspaper = GetUpScreen.GetUpObjEvent("ベッドの下の穴", "新聞");
		itemspanner = GetUpScreen.GetUpObjEvent("箱", "スパナ");

		tenkey = GetUpScreen.GetUpObjComponent<Tenkey2DSprite>("テンキー", string.Empty);
		tenkey.Init(TenkeyCheck);
		UpObj uptenkey = GetUpScreen.GetUpObj("テンキー");
		// When the keypad closes after a correct code, its answered state and entry are reset, so
		// the other code can still be typed when it reopens.
		uptenkey.AddCloseEvent(() => {
			if (tenkey.IsAnswer)
			{
				tenkey.IsAnswer = false;
				tenkey.Reset();
				tenkey.DisplayShow();
			}
		});

		tweenbed = new TweenObj(GetBgObj.GetBgObjEvent("ベッド", "ベッド"));
		// Reaching the end of the bed's position tween calls BedTweenFinish, which continues the
		// unlock sequence.
		tweenbed.SetFinishEvent(TweenObjExtention.TweenerType.Position, BedTweenFinish);
		bg_bedunderhole = GetBgObj.GetBgObjEvent("ベッド", "ベッドの下の穴");
		bedlocks.Add(GetBgObj.GetBgObjEvent("ベッド", "鍵左"));
		bedlocks.Add(GetBgObj.GetBgObjEvent("ベッド", "鍵右"));

		Bed bed = GetObjReference.GetInstance<Bed>();
		// For this stage, the under-bed text replaces Bed's default text.
		bed.OnUnderEvent = ()=>
		{
			TextWindowShow(textleveltag, "ベッドの下_ベッド有_穴");
		};

		UpObj upnewspaper = GetUpScreen.GetUpObj("新聞(アイテム)");
		upnewspaper.SetShowEvent(() => 
		{
			TextWindowShow(textleveltag, "新聞");
		});

		upboxs.Add(GetUpScreen.GetUpObjEvent("箱", "蓋開ける"));
		upboxs.Add(GetUpScreen.GetUpObjEvent("箱", "蓋閉める"));
		upboxs.Add(GetUpScreen.GetUpObjEvent("箱", "引き出し"));
		upboxs.Add(GetUpScreen.GetUpObjEvent("箱", "テンキー"));
		UpObj upbox = GetUpScreen.GetUpObj("箱");
		// Closing the box while door view upboxs[1] is active restores upboxs[0], so the door
		// appears shut on the next visit until OnBoxDoor opens it again.
		upbox.SetCloseEvent(() => {
			if (upboxs[1].IsActive)
			{
				upboxs[0].IsActive = true;
				upboxs[1].IsActive = false;
			}
		});

		UpObj uphintmemo = GetUpScreen.GetUpObj("ヒントメモ(アイテム)");
		uphintmemos.Add(uphintmemo.GetUpObjEvent("表"));
		uphintmemos.Add(uphintmemo.GetUpObjEvent("裏"));
		uphintmemo.SetShowEvent(() =>
		{
			string statement = uphintmemos[0].IsActive ? "紙_表" : "紙_裏";
			TextWindowShow(textleveltag, statement);
		});

		UpObj upbedkey = GetUpScreen.GetUpObj("ベッドの鍵(アイテム)");
		upbedkey.SetShowEvent(() =>
		{
			TextWindowShow(textleveltag, "鍵");
		});

		UpObj upspanner = GetUpScreen.GetUpObj("スパナ(アイテム)");
		upspanner.SetShowEvent(() =>
		{
			TextWindowShow(textleveltag, "スパナ");
		});

		tankbolts.Add(new TweenObj(GetUpScreen.GetUpObjEvent("トイレタンクの左", "ネジ無し")));
		tankbolts.Add(new TweenObj(GetUpScreen.GetUpObjEvent("トイレタンクの右", "ネジ無し")));
		// Both bolt tweens share BoltTweenFinish, which counts active bolts to tell whether one or
		// both are removed.
		for (int i = 0;i < tankbolts.Count;i++)
		{
			tankbolts[i].SetFinishEvent(TweenObjExtention.TweenerType.Alpha, BoltTweenFinish);
		}
		bgtank = new TweenObj(GetBgObj.GetBgObjEvent("トイレ", "トイレタンク"));
		bgtank.SetFinishEvent(TweenObjExtention.TweenerType.Position, TankTweenFinish);
	}
	#endregion
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine (base.IFadeEnd());
	}
	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		if (!IsCleared)
		{
			GetEscapeDoor.OnTap();
		}
		else
		{
			base.EscapeDoorOpen();
		}
	}
	#region ベッドの錠前
	public void OnUpBedLockLeft()
	{
		GetUpScreen.Show("ベッドの下の左");
		TextWindowShow(textleveltag, "ベッドの錠前");
	}
	public void OnUpBedLockRight()
	{
		GetUpScreen.Show("ベッドの下の右");
		TextWindowShow(textleveltag, "ベッドの錠前");
	}

	public void OnBedLockLeft()
	{
		BedLockRelease(0);
	}
	public void OnBedLockRight()
	{
		BedLockRelease(1);
	}
	/// <summary>
	/// Without the bed key a tap does nothing; with it, the release runs as a coroutine so the fade
	/// can be awaited.
	/// </summary>
	private void BedLockRelease(int index)
	{
		if (!Session.GetBoolean("ベッドの鍵(アイテム)"))
		{
			return;
		}
		StartCoroutine(IBedLockRelease(index));
	}
	/// <summary>
	/// Closes the text window and locks input. During a 0.5 s fade it then closes every close-up
	/// and hides the chosen lock.
	/// </summary>
	private IEnumerator IBedLockRelease(int index)
	{
		GetUIManager.GetTextWindow.OnClose();
		EventLock(ToolBarType.All, true);
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture(0);
		yield return CameraFade.Trans(0.5f, 0.25f, () => {
			AudioController.Play("鍵開ける");
			GetUpScreen.AllClose(false);
			bedlocks[index].IsActive = false;
			EventLock(ToolBarType.All, true);
		});	
		yield return CoroutineCommon.Wait(0.25f);
		//ロックが余ってるか
		if (bedlocks.Count(element => element.IsActive == true) >= 1)
		{
			//ロック開けた
			yield return TextWindowShow(textleveltag, "ベッドの錠前開けた");
			yield return null;
			EventLock(ToolBarType.All, false);
		}
		else
		{
			GetItem.ItemUsed("ベッドの鍵(アイテム)");
			yield return CoroutineCommon.Wait(0.25f);
			tweenbed.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Scale);
		}
	}

	private void BedTweenFinish()
	{
		StartCoroutine(IBedTweenFinish());
	}
	private IEnumerator IBedTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.25f);
		yield return TextWindowShow(textleveltag, "ベッド動かした");
		// The under-bed hole only becomes hittable once the bed has finished moving.
		bg_bedunderhole.IsColl = true;
		yield return null;
		EventLock(ToolBarType.All, false);
	}
	#endregion

	#region ベッドの下の穴
	public void OnGetNewsPaper()
	{
		Session.SetBoolean("新聞拾った", true);
		itemnewspaper.IsActive = false;
		GetItem.ItemGet("item_st_25_news", "新聞(アイテム)");
		GetUpScreen.Show("新聞(アイテム)");
	}

	public void OnUpBedUnderHole()
	{
		GetUpScreen.Show("ベッドの下の穴");
		TextWindowShow(textleveltag, "ベッドの下_ベッド無_穴");
	}
	public void OnBedUnderHole()
	{
		EndingTrans(true);
	}
	#endregion

	#region ヒントメモ
	public void OnGetHintMemo()
	{
		itemhintmemo.IsActive = false;
		GetItem.ItemGet("item_st_25_paper_c", "ヒントメモ(アイテム)");
		GetUpScreen.Show("ヒントメモ(アイテム)");
	}
	public void OnHintMemo()
	{
		// The side toggles, and [1] is set from the new value of [0], so exactly one side is
		// active; for example, front active becomes back active.
		uphintmemos[0].IsActive = !uphintmemos[0].IsActive;
		uphintmemos[1].IsActive = !uphintmemos[0].IsActive;

		// The inventory icon follows whichever side is now shown.
		string texkey = uphintmemos[0].IsActive ? "item_st_25_paper" : "item_st_25_paper_c";
		GetItem.ItemTexChange(texkey, "ヒントメモ(アイテム)");

		string statement = uphintmemos[0].IsActive ? "紙_表" : "紙_裏";
		TextWindowShow(textleveltag, statement);
	}
	#endregion

	#region 机の下の穴
	public void OnUpDeskuUnderHole()
	{
		GetUpScreen.Show("机の下の穴");
		TextWindowShow(textleveltag, "机の下の穴");
	}
	public void OnDeskuUnderHole()
	{
		EndingTrans(true);
	}
	#endregion

	#region 壁の張り紙
	public void OnUpWallMemo()
	{
		GetUpScreen.Show("壁のメモ");
	}
	#endregion

	#region 机のヒント
	public void OnUpDeskHint()
	{
		GetUpScreen.Show("机のヒント");		
		TextWindowShow(textleveltag, "机_拡大");
	}
	#endregion

	#region 箱(テンキー)
	public void OnUpBox()
	{
		GetUpScreen.Show("箱");
		TextWindowShow(textleveltag, "箱");
	}

	public void OnUpTenkey()
	{
		GetUpScreen.Show("テンキー");
	}

	private void TenkeyCheck(List<int> pushedkeys)
	{
		// Each code works only until its session flag is set. Repeating it, or entering any other
		// sequence, gets the keypad error.
		if (pushedkeys.ListEqual(bedkey_answers) && !Session.GetBoolean("鍵正解")) 
		{
			Session.SetBoolean("鍵正解", true);
			// This flag only enables OnBoxDoor; the door opens on the next tap of the box.
			Session.SetBoolean("箱の扉開く", true);
			EventLock(ToolBarType.All, true);
			tenkey.IsAnswer = true;
			// After the keypad's success effect and a 0.5 s wait, the close-up closes and the text
			// shows; the lock is released only in the innermost Wait callback.
			tenkey.SuccessFull(() => 
			{
				CoroutineCommon.Wait(0.5f, () => 
				{
					AudioController.Play("鍵開ける");
					GetUpScreen.Close();
					TextWindowShow(textleveltag, "箱_左_開いた時");
					EventLock(ToolBarType.All, true);
					CoroutineCommon.Wait(() => 
					{
						EventLock(ToolBarType.All, false);
					});
				});
			});
		}
		else if (pushedkeys.ListEqual(spanner_answers) && !Session.GetBoolean("スパナ正解"))
		{
			Session.SetBoolean("スパナ正解", true);
			EventLock(ToolBarType.All, true);
			tenkey.IsAnswer = true;
			tenkey.SuccessFull(() => 
			{
				CoroutineCommon.Wait(0.5f, () => 
				{
					AudioController.Play("鍵開ける");
					upboxs[2].IsActive = true;
					upboxs[3].IsColl = false;		//[3]がぶつかり判定
					GetUpScreen.Close();
					TextWindowShow(textleveltag, "箱_右_開いた時");
					EventLock(ToolBarType.All, true);
					CoroutineCommon.Wait(() => 
					{
						// The door view becomes hittable again only when the spanner sequence
						// ends.
						upboxs[1].IsColl = true;
						EventLock(ToolBarType.All, false);
					});
				});
			});
		}
		else 
		{
			tenkey.TenkeyErr();
		}
	}
	public void OnBoxDoor()
	{
		// The box door stays shut until the bed-key code has been entered.
		if (!Session.GetBoolean("箱の扉開く"))
		{
			return;
		}
		upboxs[0].IsActive = false;
		upboxs[1].IsActive = true;
	}

	public void OnGetBedKey()
	{
		upboxs[0].IsColl = false;
		itembedkey.IsActive = false;
		GetItem.ItemGet("item_st_25_key", "ベッドの鍵(アイテム)");
		GetUpScreen.Show("ベッドの鍵(アイテム)");
	}

	public void OnGetSpanner()
	{
		itemspanner.IsActive = false;
		GetItem.ItemGet("item_st_25_spanner", "スパナ(アイテム)");
		GetUpScreen.Show("スパナ(アイテム)");
	}
	#endregion

	#region トイレのタンク
	public void OnUpTankLeftBolt()
	{
		GetUpScreen.Show("トイレタンクの左");
		TextWindowShow(textleveltag, "タンクの金具");
	}
	public void OnUpTankRightBolt()
	{
		GetUpScreen.Show("トイレタンクの右");
		TextWindowShow(textleveltag, "タンクの金具");
	}

	public void OnTankLeftBolt()
	{
		RemoveBolt(0, 1);
	}
	public void OnTankRightBolt()
	{
		RemoveBolt(1, 2);
	}
	/// <summary>
	/// The step is skipped when that bolt's object is already active or the spanner isn't held.
	/// Otherwise input stays locked while the alpha tween plays, and IBoltTweenFinish takes over.
	/// </summary>
	private void RemoveBolt(int index, int flag)
	{
		if (tankbolts[index].IsActive || !Session.GetBoolean("スパナ(アイテム)"))
		{
			return;
		}
		GetUIManager.GetTextWindow.OnClose();
		EventLock(ToolBarType.All, true);
		tankbolts[index].Play(TweenObjExtention.TweenerType.Alpha);
	}

	private void BoltTweenFinish()
	{
		StartCoroutine(IBoltTweenFinish());
	}
	private IEnumerator IBoltTweenFinish()
	{
		// With both bolt objects active, all close-ups close and the tank tween starts, and input
		// is held until ITankTweenFinish. After only one bolt, text shows and input is returned.
		if (tankbolts.Count(element => element.IsActive == true) == 2)
		{
			yield return CoroutineCommon.Wait(0.25f);
			GetUpScreen.AllClose(false);
			EventLock(ToolBarType.All, true);
			yield return CoroutineCommon.Wait(0.25f);
			bgtank.Play(TweenObjExtention.TweenerType.Position);
			
		}
		else
		{
			yield return CoroutineCommon.Wait(0.5f);
			yield return TextWindowShow(textleveltag, "ベッドの錠前開けた");
			yield return null;
			EventLock(ToolBarType.All, false);
		}
	}

	private void TankTweenFinish()
	{
		StartCoroutine(ITankTweenFinish());
	}
	/// <summary>
	/// Waits 0.5 s, shows the text for the moved tank and waits for it, then releases the lock kept
	/// since the bolts came out.
	/// </summary>
	private IEnumerator ITankTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowShow(textleveltag, "タンク移動後");	
		yield return null;
		EventLock(ToolBarType.All, false);
	}
	#endregion

	#region トイレタンク奥の穴
	public void OnUpWCHole()
	{
		GetUpScreen.Show("トイレの穴");
		TextWindowShow(textleveltag, "タンクの奥_穴");
	}

	public void OnWCHole()
	{
		EndingTrans(false);
	}
	#endregion

	#region Ending
	/// <summary>
	/// Locks input and sends the stage-25 clear record to the server for either ending, then fades
	/// out. Only the true ending also stores the stage clear flag in PlayerPrefs.
	/// </summary>
	private void EndingTrans(bool isbad)
	{
		GetUIManager.GetTextWindow.OnClose();
		EventLock(ToolBarType.All, true);
		PostData cleardata = new PostData("clearstage", 25);
		StartCoroutine(DataTransmission.LogToServer(false, cleardata));
		if (isbad)
		{
			StartCoroutine(IEndingFade(isbad, BadEnd));
		}
		else
		{
			string playerpref = PublicMethod.StringBuild("ステージ25", "_クリア");
			PlayerPrefs.SetInt(playerpref, 1);
			StartCoroutine(IEndingFade(isbad, TrueEnd));
		}
	}
	/// <summary>
	/// Runs as the fade callback and stores which ending was reached: 1 here and 2 in TrueEnd.
	/// </summary>
	private void BadEnd()
	{
		PlayerPrefs.SetInt("エンド", 1);
	}
	private void TrueEnd()
	{
		PlayerPrefs.SetInt("エンド", 2);
	}
	private IEnumerator IEndingFade(bool isbad, System.Action ending)
	{
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture(0);
		CameraFade.SetFadeTexture(0);
		// A 2 s transition to "ED" that fades to black for the bad ending and to white for the
		// true one, running the ending callback.
		yield return CameraFade.Trans(2.0f, "ED", 0.5f, isbad ? Color.black : Color.white,
		                              ending);
	}
	#endregion
}
