/*
 * Runs the puzzle flow for one escape stage. A sequence of valve turns drains a tank and frees a
 * coin. The coin removes two screws from a reset-button cover. Holding that button switches the
 * door keypad into registration mode, where the keypad records a new code; otherwise the keypad
 * checks entered keys against the stored code to clear the stage. IInit looks up scene objects and
 * wires show, close and tween-finish callbacks, and the public On* methods handle input. Fields
 * such as valvecounts, screwflag and answers carry progress between handlers, Session flags gate
 * branches, and most actions lock all toolbar input with EventLock until a tween, coroutine or
 * text window finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tenkey;
using GameExtention;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using UI;
using Tenkey.Extention;
using UnityEngine.UI;

public class GameStage22 : BaseGameManager
{
	private IObjEvent itemcoin;
	/// <summary>
	/// Background and close-up copies of the clock; OnGetClock hides both together.
	/// </summary>
	private List<IObjEvent> itemclocks;
	private List<IObjEvent> upclocks;
	private TweenObj tweenclocklid;
	private List<UpObjEvent> upvalves;
	/// <summary>
	/// Turn history for the current attempt, 0 for a left turn and 1 for a right turn; it is
	/// cleared when the piping view closes or after a wrong full-length attempt.
	/// </summary>
	private List<int> valvecounts;
	/// <summary>
	/// Expected turn sequence; with ValveRote's encoding the values set in the constructor mean
	/// left, left, left, right, right, left.
	/// </summary>
	private List<int> valveanswers;
	private TweenObj tweenturbidity;
	private List<TweenObj> upscrews;
	private bool isremovescrew;
	/// <summary>
	/// Bit mask of removed screws: the left screw sets 1 and the right sets 2, so 3 means both are
	/// out, and a repeated tap on one screw cannot reach 3.
	/// </summary>
	private int screwflag;
	/// <summary>
	/// Index of the screw whose tween was last started; ScrewTweenFinish reads it to hide that
	/// screw.
	/// </summary>
	private int screw_index;
	private Tenkey.Texture2D.Tenkey2DSprite tenkey;
	private IObjEvent tenkeyobj;
	private List<IObjEvent> uprebuttons;
	private List<IObjEvent> upreinfos;
	/// <summary>
	/// Keypad code checked in normal mode; registration mode replaces its contents with the keys
	/// entered.
	/// </summary>
	private List<int> answers;
	/// <summary>
	/// Real time at which the reset button was pressed; Update measures the hold against maxcount.
	/// </summary>
	private float starttime;
	[SerializeField]
	private float maxcount;
	/// <summary>
	/// True only while a press is being timed; Update clears it once it fires, so one press enters
	/// registration mode once.
	/// </summary>
	private bool isrebutton;

	public GameStage22() : base()
	{
		itemclocks = new List<IObjEvent>();
		upclocks = new List<IObjEvent>();
		upvalves = new List<UpObjEvent>();
		valvecounts = new List<int>();
		valveanswers = new List<int>();
		valveanswers.Add(0);
		valveanswers.Add(0);
		valveanswers.Add(0);
		valveanswers.Add(1);
		valveanswers.Add(1);
		valveanswers.Add(0);
		upscrews = new List<TweenObj>();
		uprebuttons = new List<IObjEvent>();
		upreinfos = new List<IObjEvent>();
		answers = new List<int>();
		answers.Add(9);
		answers.Add(1);
		answers.Add(4);
		answers.Add(2);
		maxcount = 3;
	}

	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());
		itemcoin = GetUpScreen.GetUpObjEvent("トイレタンク", "コイン");
		itemclocks.Add(GetBgObj.GetBgObjEvent("机", "時計"));
		itemclocks.Add(GetUpScreen.GetUpObjEvent("机", "時計"));
		upclocks.Add(GetUpScreen.GetUpObjEvent("時計(アイテム)", "表"));
		upclocks.Add(GetUpScreen.GetUpObjEvent("時計(アイテム)", "裏"));
		tweenclocklid = new TweenObj(GetUpScreen.GetUpObjEvent("時計(アイテム)", "蓋"));
		// The lid's alpha tween finishing drives ClockLidTweenFinish, which hides the lid and
		// unlocks input.
		tweenclocklid.SetFinishEvent(TweenObjExtention.TweenerType.Alpha, ClockLidTweenFinish);
		upvalves.Add(GetUpScreen.GetUpObjEvent("配管", "バルブ"));
		upvalves.Add(GetUpScreen.GetUpObjEvent("配管", "左回転"));
		upvalves.Add(GetUpScreen.GetUpObjEvent("配管", "右回転"));
		tweenturbidity = new TweenObj(GetUpScreen.GetUpObjEvent("トイレタンク", "汚水"));
		tweenturbidity.SetFinishEvent(TweenObjExtention.TweenerType.Alpha, TurbidityTweenFinish);
		upscrews.Add(new TweenObj(GetUpScreen.GetUpObjEvent("リセットボタン", "ネジ左")));
		upscrews.Add(new TweenObj(GetUpScreen.GetUpObjEvent("リセットボタン", "ネジ右")));
		// Both screws share one finish callback, which relies on screw_index to know which screw
		// finished.
		for (int i = 0; i < upscrews.Count; i++)
		{
			upscrews[i].SetFinishEvent(TweenObjExtention.TweenerType.Rotation, ScrewTweenFinish);
		}
		uprebuttons.Add(GetUpScreen.GetUpObjEvent("テンキー", "カバー"));
		uprebuttons.Add(GetUpScreen.GetUpObjEvent("テンキー", "リセットボタン"));
		uprebuttons.Add(GetUpScreen.GetUpObjEvent("リセットボタン", "カバー"));
		uprebuttons.Add(GetUpScreen.GetUpObjEvent("リセットボタン", "ボタン"));
		upreinfos.Add(GetUpScreen.GetUpObjEvent("リセットボタン", "失敗"));
		upreinfos.Add(GetUpScreen.GetUpObjEvent("リセットボタン", "成功"));
		upreinfos.Add(GetUpScreen.GetUpObjEvent("テンキー", "登録完了"));
		tenkeyobj = GetBgObj.GetBgObjEvent("扉", "テンキー");
		tenkey = GetUpScreen.GetUpObjComponent<Tenkey.Texture2D.Tenkey2DSprite>("テンキー");
		tenkey.Init(TenkeyCheck);
		UpObj uppiping = GetUpScreen.GetUpObj("配管");
		// Closing the piping view discards a partial turn sequence, so the next visit starts from
		// the first turn.
		uppiping.SetCloseEvent(() =>
		{
			valvecounts.Clear();
		});
		UpObj itemup_clock = GetUpScreen.GetUpObj("時計(アイテム)");
		// Text follows the visible face; once IClockLidTweenFinish deactivates the lid, the back
		// face reports the lid-less text.
		itemup_clock.AddShowEvent(() =>
		                          {
			if (upclocks[0].IsActive)
			{
				TextWindowShow("ステージ22", "時計_表");
			}
			else if (upclocks[1].IsActive)
			{
				string text = (!tweenclocklid.IsActive) ? "時計_蓋無" : "時計_裏";
				TextWindowShow("ステージ22", text);
			}
		});
		UrinalTank urinaltank = GetObjReference.GetInstance<UrinalTank>();
		// The lid always toggles, but the dirty-water text shows only until the valve puzzle has
		// been solved.
		urinaltank.OnLidEvent = delegate
		{
			urinaltank.LidChange(!urinaltank.IsLidOpen);
			if (!Session.GetBoolean("バルブ正解"))
			{
				TextWindowShow("ステージ22", "濁った水タンクの水");
			}
		};
		UpObj itemup_coin = GetUpScreen.GetUpObj("コイン(アイテム)");
		itemup_coin.AddShowEvent(() =>
		{
			TextWindowShow("ステージ22", "コイン");
		});
	}

	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
	}

	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		// Before the stage is cleared, only the door's tap reaction runs; after clearing, the base
		// class opens the door.
		if (!IsCleared)
		{
			GetEscapeDoor.OnTap();
		}
		else
		{
			base.EscapeDoorOpen();
		}
	}

	private void TenkeyCheck(List<int> pushedkeys)
	{
		// In registration mode the entry becomes the new code instead of being checked.
		if (Session.GetBoolean("登録モード"))
		{
			// An empty entry is ignored and the previous code stays in place.
			if (pushedkeys.Count == 0)
			{
				return;
			}
			answers.Clear();
			EventLock(ToolBarType.All, true);
			for (int i = 0; i < pushedkeys.Count; i++)
			{
				answers.Add(pushedkeys[i]);
			}
			StartCoroutine(IEntryKey());
		}
		else
		{
			// On a match the door keypad stops taking taps and the stage is marked cleared; after
			// the success effect and 0.5 s, the unlock sound plays, all views close, and input
			// unlocks one wait later.
			if (MyExtention.ListEqual(pushedkeys, answers))
			{
				tenkeyobj.IsColl = false;
				EventLock(ToolBarType.All, true);
				IsCleared = true;
				tenkey.IsAnswer = true;
				tenkey.SuccessFull(() =>
					                   {
					CoroutineCommon.Wait(0.5f, () =>
					                     {
					AudioController.Play("扉の鍵開ける");
					GetUpScreen.AllClose(false);
					EventLock(ToolBarType.All, true);
					CoroutineCommon.Wait(() =>
					                     {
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
	}

	/// <summary>
	/// Completes registration: after 0.5 s the keypad is reset, the registration indicator shows
	/// for 1.5 s, both indicators are hidden, the mode flag is cleared, and input unlocks only
	/// after the text window returns.
	/// </summary>
	private IEnumerator IEntryKey()
	{
		yield return CoroutineCommon.Wait(0.5f);
		tenkey.Reset();
		upreinfos[2].IsActive = true;
		yield return CoroutineCommon.Wait(1.5f);
		upreinfos[2].IsActive = false;
		upreinfos[1].IsActive = false;
		Session.SetBoolean("登録モード", false);
		yield return TextWindowShow("ステージ22", "登録完了");
		yield return null;
		EventLock(ToolBarType.All, false);
	}

	public void OnUpTenkey()
	{
		GetUpScreen.Show("テンキー");
	}

	public void OnUpMemo()
	{
		GetUpScreen.Show("メモ");
	}

	public void OnGetClock()
	{
		itemclocks.ForEach(element =>
		                   {
			element.IsActive = false;
		});
		GetItem.ItemGet("item_st_22_clock", "時計(アイテム)");
		GetUpScreen.Show("時計(アイテム)");
	}

	/// <summary>
	/// The first tap turns the clock from front to back; a tap on the back plays the lid tween with
	/// input locked until the tween finishes.
	/// </summary>
	public void OnClock()
	{
		if (upclocks[0].IsActive)
		{
			upclocks[0].IsActive = false;
			upclocks[1].IsActive = true;
			TextWindowShow("ステージ22", "時計_裏");
		}
		else
		{
			EventLock(ToolBarType.All, true);
			tweenclocklid.Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha);
		}
	}

	private void ClockLidTweenFinish()
	{
		StartCoroutine(IClockLidTweenFinish());
	}

	private IEnumerator IClockLidTweenFinish()
	{
		// Hiding the lid first makes the show event pick the lid-less text on later visits.
		tweenclocklid.IsActive = false;
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowShow("ステージ22", "時計_蓋無");
		yield return null;
		EventLock(ToolBarType.All, false);
	}

	public void OnValveLeftTrun()
	{
		ValveRote(true);
	}

	public void OnValveRightTrun()
	{
		ValveRote(false);
	}

	private void ValveRote(bool isleft)
	{
		GetUIManager.GetTextWindow.OnClose();
		EventLock(ToolBarType.All, true);
		// The turn is recorded before the coroutine starts, so IValveRote compares a history that
		// already includes this turn.
		valvecounts.Add((!isleft) ? 1 : 0);
		StartCoroutine(IValveRote(isleft));
		AudioController.Play("valve");
	}

	private IEnumerator IValveRote(bool isleft)
	{
		// Spins the valve for half a second of real time, so a paused time scale does not stall
		// it, then snaps it back to its rest rotation.
		var time = Time.realtimeSinceStartup;
		var diff = Time.realtimeSinceStartup - time;
		while (diff <= 0.5f)
		{
			var target = Quaternion.Euler(0.0f, 0.0f, (!isleft) ? Mathf.Lerp(0, -360 + 1, diff / 0.5f) : Mathf.Lerp(0, 360 - 1, diff / 0.5f));
			upvalves[0].LocalRotation = Quaternion.Lerp(upvalves[0].LocalRotation, target, diff / 0.5f);
			diff = Time.realtimeSinceStartup - time;
			yield return null;
		}
		upvalves[0].LocalRotation = Quaternion.identity;
		var answer = false;
		// Only a full-length history is compared; for example, after three left turns the count is
		// 3 against 6, so the turn is neither accepted nor reported wrong and input unlocks for
		// the next turn.
		if (valvecounts.Count == valveanswers.Count)
		{
			answer = MyExtention.ListEqual(valvecounts, valveanswers);
		}
		if (answer)
		{
			// Success records the Session flag, shows and opens the tank, and makes the coin
			// tappable; input stays locked until the turbidity fade triggers
			// ITurbidityTweenFinish.
			Session.SetBoolean("バルブ正解", true);
			yield return CoroutineCommon.Wait(0.5f);
			GetUpScreen.NoEventShow("トイレタンク");
			GetUpScreen.SelectShow("トイレタンク");
			yield return CoroutineCommon.Wait(0.5f);
			var tank = GetObjReference.GetInstance<UrinalTank>();
			tank.LidChange(true);
			EventLock(ToolBarType.All, true);
			itemcoin.IsColl = true;
			yield return CoroutineCommon.Wait(0.5f);
			tweenturbidity.Play(TweenObjExtention.TweenerType.Alpha);
		}
		else
		{
			// A wrong full sequence shows the mistake text and clears the history so the next turn
			// starts a new attempt.
			if (valvecounts.Count == valveanswers.Count)
			{
				TextWindowShow("ステージ22", "間違えた");
				valvecounts.Clear();
			}
			yield return null;
			EventLock(ToolBarType.All, false);
		}
	}

	public void TurbidityTweenFinish()
	{
		StartCoroutine(ITurbidityTweenFinish());
	}

	/// <summary>
	/// Runs after the dirty water fades out and unlocks the input that IValveRote left locked.
	/// </summary>
	private IEnumerator ITurbidityTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowShow("ステージ22", "汚水排出");
		yield return null;
		EventLock(ToolBarType.All, false);
	}

	public void OnGetCoin()
	{
		itemcoin.IsActive = false;
		GetItem.ItemGet("item_st_9_coin", "コイン(アイテム)");
		GetUpScreen.Show("コイン(アイテム)");
	}

	public void OnLeftScrew()
	{
		screw_index = 0;
		RemoveScrew(1);
	}

	public void OnRightScrew()
	{
		screw_index = 1;
		RemoveScrew(2);
	}

	private void RemoveScrew(int flag)
	{
		// Screws can be removed only while the coin item is held.
		if (!Session.GetBoolean("コイン(アイテム)"))
		{
			return;
		}
		GetUIManager.GetTextWindow.OnClose();
		EventLock(ToolBarType.All, true);
		screwflag |= flag;
		// The tapped screw stops taking taps so its tween cannot be restarted.
		upscrews[screw_index].IsColl = false;
		upscrews[screw_index].Play(TweenObjExtention.TweenerType.Rotation | TweenObjExtention.TweenerType.Scale);
	}

	private void ScrewTweenFinish()
	{
		// When both bits are set, the coin is consumed and the cover becomes removable; for
		// example, left then right gives 1 | 2 = 3.
		if (screwflag == 3)
		{
			GetItem.ItemUsed("コイン(アイテム)");
			isremovescrew = true;
			TextWindowShow("ステージ22", "ネジ外す");
		}
		upscrews[screw_index].IsActive = false;
		CoroutineCommon.Wait(() =>
		                     {
			EventLock(ToolBarType.All, false);
		});
	}

	public void OnResetButtonCover()
	{
		// Once the screws are out, objects whose SearchTag contains "カバー" are hidden and the
		// others shown; the button becomes tappable one wait later.
		if (isremovescrew)
		{
			uprebuttons.ForEach(element =>
			                    {
				element.IsActive = !element.SearchTag.Contains("カバー");
			});
			CoroutineCommon.Wait(() =>
			                     {
				uprebuttons[3].IsColl = true;
			});
		}
		else
		{
			// Without the screws removed, the text depends on whether the keypad cover object is
			// still active.
			var text = (!uprebuttons[0].IsActive) ? "入力_下_蓋無" : "入力_下_蓋有";
			TextWindowShow("ステージ22", text);
		}
	}

	public void OnUpResetbutton()
	{
		GetUpScreen.Show("リセットボタン");
		var text = (!uprebuttons[0].IsActive) ? "入力_下_蓋無" : "入力_下_蓋有";
		TextWindowShow("ステージ22", text);
	}

	public void OnResetButtonDown()
	{
		// Presses are ignored while registration mode is already on.
		if (Session.GetBoolean("登録モード"))
		{
			return;
		}
		GetUIManager.GetTextWindow.OnClose();
		starttime = Time.realtimeSinceStartup;
		isrebutton = true;
	}

	public void OnResetButtonDrag()
	{
	}

	protected override void Update()
	{
		if (!IsInit)
		{
			return;
		}
		base.Update();
		// Fires on the first frame the hold reaches maxcount; for example, with 3 s and a press at
		// 10.0, it fires at or after 13.0, switching to registration mode, showing the success
		// indicator, closing the view, then showing text before unlocking.
		if (isrebutton && Time.realtimeSinceStartup - starttime >= maxcount)
		{
			Session.SetBoolean("登録モード", true);
			tenkey.Reset();
			isrebutton = false;
			EventLock(ToolBarType.All, true);
			upreinfos[1].IsActive = true;
			CoroutineCommon.Wait(0.5f, () =>
			                     {
				GetUpScreen.Close();
				EventLock(ToolBarType.All, true);
				CoroutineCommon.Wait(0.5f, () =>
				                     {
					TextWindowShow("ステージ22", "リセット完了");
					EventLock(ToolBarType.All, true);
					CoroutineCommon.Wait(() =>
					                     {
						EventLock(ToolBarType.All, false);
					});
				});
			});
		}
	}

	public void OnResetButtonRelease()
	{
		// A release ends timing and flashes the failure indicator for 0.1 s.
		isrebutton = false;
		starttime = 0;
		upreinfos[0].IsActive = true;
		CoroutineCommon.Wait(0.1f, () =>
		                     {
			upreinfos[0].IsActive = false;
		});
	}
}
