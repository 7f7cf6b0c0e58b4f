/*
 * Runs a stage in which desk items are combined to cut the skylight bars and reveal the clear
 * object. The pencil and sharpener make a shaved pencil, which is rubbed over page three of the
 * note to set the session flag that changes that page's text. The sharpener and screwdriver give a
 * blade, and using the blade on the skylight plays an alpha tween. The tween's finish callback,
 * registered in IInit, starts IWindowCutout, which hides both bar objects, stops nearby background
 * taps and enables the clear object. A keypad controls the right drawer, while EscapeDoorOpen here
 * only forwards taps to the door.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameExtention;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using Tenkey.Texture2D;
using Tenkey.Extention;

public class GameStage21 : BaseGameManager
{
	#region Field
	IObjEvent itempencil; //鉛筆
	IObjEvent itemsharpener;//鉛筆削り
	IObjEvent itemdriver;//ドライバー

	/// <summary>
	/// Background and zoomed-desk copies of the note, hidden together when taken.
	/// </summary>
	List<IObjEvent> itemnotes = new List<IObjEvent>();
	/// <summary>
	/// Index 0 is shown before shaving and index 1 after; OnNoteDown needs index 1 active to start
	/// rubbing.
	/// </summary>
	List<IObjEvent> uppencils = new List<IObjEvent>();
	/// <summary>
	/// Exactly one page is active, chosen by notecount.
	/// </summary>
	List<IObjEvent> upnotes = new List<IObjEvent>();
	UpObjEvent upnote_pen;
	/// <summary>
	/// The drag has no pressed object, so its bounds are used to hit-test the tap point.
	/// </summary>
	Collider2D notehit;
	/// <summary>
	/// Its color is set to swipecount / swipemaxcount while rubbing.
	/// </summary>
	SpriteRenderer upnoterub;

	IObjEvent window; //天窓
	IObjEvent bgwindow;//背景の柵付き天窓
	TweenObj tweenwindow;
	Tenkey2DSprite tenkey;

	IObjEvent clearobj;

	/// <summary>
	/// Matched with ListEqual, so order matters.
	/// </summary>
	List<int> answers = new List<int>()
	{
		2,4,9,7
	}; //答え

	int notecount;
	int swipemaxcount = 10; //ノートを消す回数、マックスまでいったら終了
	int swipecount;
	/// <summary>
	/// Remembers whether the last drag point was inside the hit area, so each entry counts only
	/// once.
	/// </summary>
	bool ishit;
	#endregion

	#region Base Method
	protected override IEnumerator IInit ()
	{
		yield return StartCoroutine (base.IInit ());

		//机の中から鉛筆と削りと削りの刃、ドライバー
		itempencil = GetUpScreen.GetUpObjEvent ("机", "鉛筆");
		itemsharpener = GetUpScreen.GetUpObjEvent ("机の真ん中の引き出し", "鉛筆削り");
		itemdriver = GetUpScreen.GetUpObjEvent ("机の右の引き出し", "ドライバー");

		itemnotes.Add (GetBgObj.GetBgObjEvent ("机", "ノート"));
		itemnotes.Add (GetUpScreen.GetUpObjEvent ("机", "ノート"));

		uppencils.Add (GetUpScreen.GetUpObjEvent ("鉛筆(アイテム)", "折れてる"));
		uppencils.Add (GetUpScreen.GetUpObjEvent ("鉛筆(アイテム)", "削った"));

		upnotes.Add (GetUpScreen.GetUpObjEvent ("ノート(アイテム)", "1P"));
		upnotes.Add (GetUpScreen.GetUpObjEvent ("ノート(アイテム)", "2P"));
		upnotes.Add (GetUpScreen.GetUpObjEvent ("ノート(アイテム)", "3P"));
		upnote_pen = GetUpScreen.GetUpObjEvent ("ノート(アイテム)", "鉛筆");
		notehit = GetUpScreen.GetUpObjComponent<Collider2D> ("ノート(アイテム)", "判定");
		upnoterub = GetUpScreen.GetUpObjComponent<SpriteRenderer> ("ノート(アイテム)", "こする");

		//天窓オブジェクト
		window = GetUpScreen.GetUpObjEvent ("天窓", "鉄格子");
		// The finish callback is registered here, before OnWindow can play the tween.
		tweenwindow = new TweenObj (window);
		tweenwindow.SetFinishEvent (TweenObjExtention.TweenerType.Alpha, WindowTweenFinish);
		bgwindow = GetBgObj.GetBgObjEvent ("机", "鉄格子");
		clearobj = GetBgObj.GetBgObjEvent ("机", "クリア");
		//机の引き出し
		tenkey = GetUpScreen.GetUpObjComponent<Tenkey2DSprite> ("テンキー", string.Empty);
		tenkey.Init(TenkeyCheck);

		//引き出し開けるメゾッド
		var desk = GetObjReference.GetInstance<Desk> ();
		// The right drawer shows the keypad until it is solved, and only then opens.
		desk.OnDrawerRightEvent = () => {
			if(!tenkey.IsAnswer){
				GetUpScreen.Show("テンキー");
			}else{
				AudioController.Play("引き出し");
				GetUpScreen.Show("机の右の引き出し");

				var texttag = !itemdriver.IsActive ? "引き出し" : "何かある";
				TextWindowShow("ステージ21",texttag);
			}
		};
		//机の真ん中の引き出し
		desk.OnDrawerCenterEvent = () => {
			desk.OnUpDeskDrawerCenter();

			var texttag = !itemsharpener.IsActive ? "引き出し" : "何かある";
			TextWindowShow("ステージ21",texttag);
		};

		var itemup_driver = GetUpScreen.GetUpObj ("ドライバー(アイテム)");
		itemup_driver.AddShowEvent (() => {
			TextWindowShow("ステージ21","ドライバー");
		});

		var itemup_pencill = GetUpScreen.GetUpObj ("鉛筆(アイテム)");
		itemup_pencill.AddShowEvent (() => {
			var texttag = !uppencils [0].IsActive ? "鉛筆削った" : "鉛筆折れてる";
			TextWindowShow ("ステージ21", texttag);
		});
		var itemup_note = GetUpScreen.GetUpObj ("ノート(アイテム)");
		itemup_note.AddShowEvent (() => {
			if (upnotes [0].IsActive) {
				TextWindowShow ("ステージ21", "ノート_1p");
			} else if (upnotes [1].IsActive) {
				TextWindowShow ("ステージ21", "ノート_2p");
			} else if (upnotes [2].IsActive) {
				// The session flag set at the end of rubbing switches page three's text.
				var _tag = Session.GetBoolean("浮かび上がる") ? "ノート_3p_鉛筆使用" : "ノート_3p";
				TextWindowShow ("ステージ21", _tag);
			}
		});
		var itemup_sharpener = GetUpScreen.GetUpObj ("鉛筆削り(アイテム)");
		itemup_sharpener.AddShowEvent (() => {
			TextWindowShow ("ステージ21", "鉛筆削り");
		});

		var itemup_blade = GetUpScreen.GetUpObj ("鉛筆削りの刃(アイテム)");
		itemup_blade.AddShowEvent (() => {
			TextWindowShow ("ステージ21", "鉛筆削りの刃");
		});
	}

	protected override IEnumerator IFadeEnd ()
	{
		yield return StartCoroutine (base.IFadeEnd ());
	}

	protected override void EscapeDoorOpen (bool isfirst = true)
	{
		if (!IsCleared) {
			// With no base call, the door is never opened from here.
			GetEscapeDoor.OnTap ();
		}
	}
	#endregion

	#region Tenkey
	void TenkeyCheck(List<int> pushedkeys){
		if (pushedkeys.ListEqual (answers)) {
			//入力不可能
			EventLock(UI.ToolBarType.All,true);
			tenkey.IsAnswer = true;
			tenkey.SuccessFull(() => {
				CoroutineCommon.Wait(0.5f,() => {
					AudioController.Play("扉の鍵開ける");
					// Closes the keypad zoom view; input unlocks only in the later Wait callback.
					GetUpScreen.Close();

					EventLock(UI.ToolBarType.All,true);
					//確定ボタンを押し終わるまで
					CoroutineCommon.Wait(() => {
						EventLock(UI.ToolBarType.All,false);
					});
				});
			});
		}else{
			tenkey.TenkeyErr();
		}
	}
	#endregion

	#region Object Event
	/// <summary>
	/// ノートタッチで取得
	/// </summary>
	public void OnGetNote(){
		itemnotes.ForEach ((element) => {
			element.IsActive = false;
		});
		GetItem.ItemGet ("item_st_21_note", "ノート(アイテム)");
		GetUpScreen.Show ("ノート(アイテム)");
	}

	/// <summary>
	/// ノートタッチでページが変わります
	/// </summary>
	public void OnNoteDown(){
		// With the shaved pencil held and page three open, a press puts the pencil sprite at the
		// tap point, keeping its own z. Otherwise the press turns the page.
		if (Session.GetBoolean ("鉛筆(アイテム)") && uppencils[1].IsActive && upnotes[2].IsActive) {
			var p = InputEventTrigger.UpTapPoint;
			p.z = upnote_pen.Position.z;
			upnote_pen.Position = p;
			upnote_pen.IsActive = true;
		}
		else {
			// With three pages, notecount goes 0→1→2→0.
			notecount = notecount < upnotes.Count - 1 ? notecount + 1 : 0;
			for(int i = 0;i < upnotes.Count ;i ++){
				upnotes[i].IsActive = notecount == i;
			}
		}
	}

	/// <summary>
	/// ノートを消す度
	/// </summary>
	public void OnNoteDrag(){
		if (upnote_pen.IsActive) {
			var p = InputEventTrigger.UpTapPoint;
			p.z = upnote_pen.Position.z;
			upnote_pen.Position = p;
			//押してるオブジェクトがないので判定の範囲で調べる
			var _ishit = notehit.bounds.Point2DContains(InputEventTrigger.UpTapPoint);

			// Only entering the area counts, and leaving resets the flag. Dragging in and out ten
			// times gives swipecount 10, while staying inside counts once.
			if (_ishit && !ishit) {
				//ヒット時だけ再生
				if(!AudioController.IsPlaying("st_20_21_書く")){
					AudioController.Play ("st_20_21_書く");
				}
				ishit = true;
				swipecount ++;
			} else if (!_ishit) {
				ishit = false;
			}

			if (ishit) {
				// Sets the shade from progress: 5 entries give 5 / 10 = 0.5.
				upnoterub.SetColor ((float)swipecount / swipemaxcount);
				// At the limit the flag is set, the pencil is consumed and its view removed, and
				// the color returns to 1. Input stays locked until INoteRubEvent finishes its
				// text.
				if (swipecount >= swipemaxcount) {
					//浮かび上がるフラグを立てる
					Session.SetBoolean ("浮かび上がる",true);
					upnote_pen.IsActive = false;
					//使ったアイテム消す
					GetItem.ItemUsed ("鉛筆(アイテム)");
					GetUpScreen.RemoveUpObj ("鉛筆(アイテム)");
					//透明度初期化
					upnoterub.SetColor (1f);
					//入力不可能
					EventLock(UI.ToolBarType.All,true);
					StartCoroutine(INoteRubEvent());
				}
			}
		}
	}

	IEnumerator INoteRubEvent(){
		//イベント終了テキスト
		yield return CoroutineCommon.Wait (0.25f);
		yield return TextWindowShow ("ステージ21","ノート_3p_鉛筆使用");
		yield return null;
		//入力可能
		EventLock (UI.ToolBarType.All, false);
	}

	/// <summary>
	/// ノートに鉛筆を背景外タッチで離す時
	/// </summary>
	public void OnNoteRelease(){
		// Clears the edge flag and hides the pencil, so further drags are ignored until the next
		// press.
		ishit = false;
		upnote_pen.IsActive = false;
	}

	/// <summary>
	/// 鉛筆取る
	/// </summary>
	public void OnGetPencil(){
		itempencil.IsActive = false;
		GetItem.ItemGet ("item_st_21_pencil_01", "鉛筆(アイテム)");
		GetUpScreen.Show ("鉛筆(アイテム)");
	}

	/// <summary>
	/// 鉛筆に何かアクション
	/// </summary>
	public void OnPencil(){
		//鉛筆削り参照できへんかったら無理
		if (!Session.GetBoolean ("鉛筆削り(アイテム)")) {
			return;
		}

		StartCoroutine(IPencilShave ());
	}

	public void OnGetSharpener(){
		itemsharpener.IsActive = false;
		GetItem.ItemGet ("item_st_21_sharpener", "鉛筆削り(アイテム)");
		GetUpScreen.Show ("鉛筆削り(アイテム)");
	}
	/// <summary>
	/// 鉛筆削りに何かアクション
	/// </summary>
	public void OnSharpener(){
		//削った
		if (Session.GetBoolean ("鉛筆(アイテム)")) {
			StartCoroutine(IPencilShave ());
		}
		//刃取る
		else if(Session.GetBoolean("ドライバー(アイテム)")){
			StartCoroutine(IGetoutBlade());
		}
	}
		
	/// <summary>
	/// 鉛筆を削るメソッド
	/// </summary>
	/// <returns>The pencil shave.</returns>
	IEnumerator IPencilShave(){
		//テキスト閉じる
		GetUIManager.GetTextWindow.OnClose ();

		//フェイド開始
		EventLock (UI.ToolBarType.All, true);
		//ロードテキスト消去
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture (0);

		// The image swap and item retexture happen inside the fade callback, hidden by the fade.
		// Input is locked again there and released only after the text and one more frame.
		yield return CameraFade.Trans (0.5f, 0.25f, () => {
			AudioController.Play("st_21_鉛筆削り");

			//差し替える
			uppencils [0].IsActive = false;
			uppencils [1].IsActive = true;
			GetItem.ItemTexChange ("item_st_21_pencil_02", "鉛筆(アイテム)");
			GetUpScreen.Show ("鉛筆(アイテム)");
			GetUpScreen.SelectShow ("鉛筆(アイテム)");

			//フェイドアウトまで入力使用不可能
			EventLock (UI.ToolBarType.All, true);
		});
		yield return TextWindowShow ("ステージ21", "鉛筆削った(イベント)");
		yield return null;
		//入力可能
		EventLock (UI.ToolBarType.All, false);
	}

	/// <summary>
	/// ドライバー取る
	/// </summary>
	public void OnGetDriver(){
		itemdriver.IsActive = false;
		GetItem.ItemGet ("item_st_21_driver", "ドライバー(アイテム)");
		GetUpScreen.Show ("ドライバー(アイテム)");
	}

	public void OnDriver(){
		// The screwdriver only works while the sharpener is held, giving the same result as
		// OnSharpener's second branch.
		if (Session.GetBoolean ("鉛筆削り(アイテム)")) {
			StartCoroutine(IGetoutBlade());
		}
	}

	/// <summary>
	/// 刃をとるメソッド
	/// </summary>
	/// <returns>The getout blade.</returns>
	IEnumerator IGetoutBlade(){
		//テキスト閉じる
		GetUIManager.GetTextWindow.OnClose ();

		//フェイド開始
		EventLock (UI.ToolBarType.All, true);
		//ロードテキスト消去
		CameraFade.IsLoadingTextShow = false;
		CameraFade.SetFadeTexture (0);

		// Consumes both the sharpener and the screwdriver, and gives the blade inside the fade.
		yield return CameraFade.Trans (0.5f, 0.25f, () => {
			//鉛筆削りとドライバー消す
			GetItem.ItemUsed("鉛筆削り(アイテム)","ドライバー(アイテム)");
			GetItem.ItemGet("item_st_21_blade","鉛筆削りの刃(アイテム)");
			GetUpScreen.Show ("鉛筆削りの刃(アイテム)");
			GetUpScreen.SelectShow ("鉛筆削りの刃(アイテム)");
			//フェイドアウトまで入力使用不可能
			EventLock (UI.ToolBarType.All, true);
		});
		yield return TextWindowShow ("ステージ21", "刃を取る");
		yield return null;
		//入力可能
		EventLock (UI.ToolBarType.All, false);
	}

	#region 天窓
	public void OnUpSkylight ()
	{
		GetUpScreen.Show ("天窓");
		TextWindowShow ("ステージ21", "集光口_柵有");
	}

	public void OnWindow ()
	{
		// The skylight reacts only while the blade is held.
		if (!Session.GetBoolean ("鉛筆削りの刃(アイテム)")) {
			return;
		}

		//テキスト閉じる
		GetUIManager.GetTextWindow.OnClose ();
		//タップやめさせて
		EventLock (UI.ToolBarType.All, true);
		//刃使った
		GetItem.ItemUsed ("鉛筆削りの刃(アイテム)");
		// Input stays locked from here, since WindowTweenFinish runs when the alpha tween
		// finishes.
		tweenwindow.Play (TweenObjExtention.TweenerType.Alpha);
		//音はついし
		AudioController.Play ("st_9_21_削る");
	}

	void WindowTweenFinish ()
	{
		StartCoroutine (IWindowCutout ());
	}

	IEnumerator IWindowCutout ()
	{
		// After a 0.5 s pause both bar objects are hidden and the surrounding background objects
		// stop taking taps.
		yield return CoroutineCommon.Wait (0.5f);

		bgwindow.IsActive = false;
		window.IsActive = false;
		//天窓周りのタッチを無効
		GetBgObj.GetBgObjEvent ("机", "天窓").IsColl = false;
		GetBgObj.GetBgObjEvent ("机", "記事").IsColl = false;
		GetBgObj.GetBgObjEvent ("机", "机").IsColl = false;
		GetBgObj.GetBgObjEvent ("机", "椅子").IsColl = false;
		GetBgObj.GetBgObjEvent ("机", "ゴミ箱").IsColl = false;
		//テキストスタート
		yield return TextWindowShow ("ステージ21","集光口_柵無");
		// The toolbar is locked again after the zoom views close, and the clear object is enabled.
		GetUpScreen.AllClose (false);
		EventLock (UI.ToolBarType.All, true);
		//クリアオブジェクト有効に
		clearobj.IsActive = true;

		// GetBgObj.IsCollLock is released one frame later.
		yield return null;
		GetBgObj.IsCollLock = false;
	}
	#endregion
	#endregion
}
