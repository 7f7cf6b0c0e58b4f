/*
 * Runs a stage in which a color keypad unlocks the desk's center drawer, the pencil found there
 * goes into the compass, and the compass draws three circles on the memo. IInit looks up every
 * scene object the handlers use, binds each keypad to its check method, and hooks the desk's
 * center-drawer event and the zoom views' show events. Without the pencil, tapping the compass
 * moves compasscount up to 3 and back to 0, which sets the arm angle. With the pencil in, OnMemo
 * uses that count to pick which circle to draw, and once all three are active the memo switches
 * images.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem.ObjReferenceInterface;
using GameExtention;
using EscapeSystem;
using Tenkey.Texture2D;

public class GameStage20 : BaseGameManager
{
	#region Field
	/// <summary>
	/// Background and zoomed-desk copies of the compass; OnGetCompass hides every entry together so
	/// the item vanishes from both views.
	/// </summary>
	List<IObjEvent> itemcompasss = new List<IObjEvent> ();
	IObjEvent itempencil;

	/// <summary>
	/// Read by index: CompassinPen hides 0 and shows 1, and OnCompass rotates 2 and 3, so the Add
	/// order in IInit fixes these meanings.
	/// </summary>
	List<UpObjEvent> upcompasss = new List<UpObjEvent>();
	/// <summary>
	/// Kept between 0 and 3 by OnCompass; OnMemo draws the circle at index compasscount - 1.
	/// </summary>
	int compasscount;
	List<SpriteGroupTweenAlpha> tweenlines = new List<SpriteGroupTweenAlpha>();

	List<IObjEvent> upmemos = new List<IObjEvent>();

	Tenkey2DSprite doortenkey;
	Tenkey2DColor drawertenkey;
	IObjEvent tenkeyobj;

	/// <summary>
	/// Compared with ListEqual, so the drawer keypad needs these digits in this order.
	/// </summary>
	List<int> draweranswers = new List<int> ()
	{
		4, 2, 5
	};
	/// <summary>
	/// DoorTenkeyCheck only checks that each of these digits was pressed somewhere, ignoring order
	/// and extra keys.
	/// </summary>
	List<int> dooranswers = new List<int> ()
	{
		1, 2, 7, 8
	};

	/// <summary>
	/// 回す時に最大回数に達したか。
	/// </summary>
	bool compass_tapmax;
	#endregion

	#region Base Method
	protected override IEnumerator IInit ()
	{
		yield return StartCoroutine (base.IInit ());

		//机の非表示アイテムと、机の引き出しにある非表示アイテム
		itemcompasss.Add (GetBgObj.GetBgObjEvent ("机", "コンパス"));
		itemcompasss.Add (GetUpScreen.GetUpObjEvent ("机", "コンパス"));
		itempencil = GetUpScreen.GetUpObjEvent ("机の真ん中の引き出し", "鉛筆");

		//拡大画像の参照
		upcompasss.Add(GetUpScreen.GetUpObjEvent ("コンパス(アイテム)","鉛筆無し"));
		upcompasss.Add(GetUpScreen.GetUpObjEvent ("コンパス(アイテム)","鉛筆有り"));
		upcompasss.Add(GetUpScreen.GetUpObjEvent ("コンパス(アイテム)","左"));
		upcompasss.Add(GetUpScreen.GetUpObjEvent ("コンパス(アイテム)","右"));

		tweenlines.Add (GetUpScreen.GetUpObjComponent<SpriteGroupTweenAlpha> ("メモ", "円(小)"));
		tweenlines.Add (GetUpScreen.GetUpObjComponent<SpriteGroupTweenAlpha> ("メモ", "円(中)"));
		tweenlines.Add (GetUpScreen.GetUpObjComponent<SpriteGroupTweenAlpha> ("メモ", "円(大)"));

		upmemos.Add (GetUpScreen.GetUpObjEvent ("記事", "メモ"));
		upmemos.Add (GetUpScreen.GetUpObjEvent ("記事", "答え"));

		//扉ｍテンキー初期化
		tenkeyobj = GetBgObj.GetBgObjEvent ("扉", "テンキー");
		doortenkey = GetUpScreen.GetUpObjComponent<Tenkey2DSprite> ("テンキー", string.Empty);
		doortenkey.Init(DoorTenkeyCheck);

		//机の引き出しテンキー初期化
		drawertenkey = GetUpScreen.GetUpObjComponent<Tenkey2DColor> ("テンキー(色)", string.Empty);
		drawertenkey.Init(DrawerTenkeyCheck);

		//机を参照して真ん中の引き出しへのイベントを発生させる
		var desk = GetObjReference.GetInstance<Desk> ();
		// Until the drawer keypad is solved, opening the drawer shows that keypad instead;
		// afterwards the text depends on whether the pencil is still in the drawer.
		desk.OnDrawerCenterEvent = () => {

			//正解してたら引き出し見れるけど、してなかったらテンキーの拡大
			if(!drawertenkey.IsAnswer){
				GetUpScreen.Show("テンキー(色)");
			}else{
				AudioController.Play("引き出し");
				GetUpScreen.Show("机の真ん中の引き出し");

				//テキスト表示
				var texttag = !itempencil.IsActive ? "引き出し" : "何かある";
				TextWindowShow("ステージ20",texttag);
			}
			return;
		};

		//拡大コンパスをタッチでの表示更新も追加
		var itemup_compass = GetUpScreen.GetUpObj ("コンパス(アイテム)");
		itemup_compass.AddShowEvent (() => {
			// A hidden upcompasss[0] means the pencil is already in, which picks the text.
			var _texttag = !upcompasss[0].IsActive ? "コンパスと鉛筆" : "コンパスのみ";
			TextWindowShow("ステージ20",_texttag);
			return;
		});
		var itemup_pencil = GetUpScreen.GetUpObj ("鉛筆(アイテム)");
		itemup_pencil.AddShowEvent (() => {
			TextWindowShow("ステージ20","鉛筆");
			return;
		});
	}

	protected override IEnumerator IFadeEnd ()
	{
		yield return StartCoroutine (base.IFadeEnd ());
	}

	protected override void EscapeDoorOpen (bool isfirst = true)
	{
		// Before the door code is solved the tap goes to the door's own OnTap; only after clearing
		// does the base opening run.
		if (!IsCleared) {
			GetEscapeDoor.OnTap ();
		} else {
			base.EscapeDoorOpen ();
		}
	}
	#endregion

	#region Tenkey
	void DoorTenkeyCheck(List<int> pushedkeys){
		//正解不正解
		var check = false;

		// Each required digit is searched for in pushedkeys, and the first one missing stops the
		// loop with check false. Example: [8,7,2,1] or [1,2,7,8,3] passes, but [1,2,7] fails at 8.
		for (int i = 0; i < dooranswers.Count; i++) {
			var _check = false;
			for (int j = 0; j < pushedkeys.Count; j++) {
				if(dooranswers[i] == pushedkeys[j]){
					_check = true;
					break;
				}
			}
			if(!_check){
				check = false;
				break;
			}else{
				check = true;
			}
		}

		if (check) {
			//当たり判定無しに
			tenkeyobj.IsColl = false;
			//入力不可能
			EventLock(UI.ToolBarType.All,true);

			IsCleared = true;
			doortenkey.IsAnswer = true;
			doortenkey.SuccessFull(() => {

				// Input stays locked through the success animation and the 0.5 s wait, and is
				// unlocked only inside the final Wait callback.
				CoroutineCommon.Wait(0.5f,() => {
					AudioController.Play("鍵開ける");
					GetUpScreen.AllClose(false);
					EventLock(UI.ToolBarType.All,true);

					CoroutineCommon.Wait(() => {
						EventLock(UI.ToolBarType.All,false);
					});
				});
			});
		}else{
			doortenkey.TenkeyErr();
		}

	}

	public void OnUpTenkey ()
	{
		GetUpScreen.Show ("テンキー");
	}

	void DrawerTenkeyCheck(List<int> pushedkeys){
		// Needs an exact, ordered match, unlike the door check.
		if (pushedkeys.ListEqual (draweranswers)) {
			EventLock(UI.ToolBarType.All,true);

			drawertenkey.IsAnswer = true;

			CoroutineCommon.Wait(0.5f,() => {
				AudioController.Play("鍵開ける");
				// Returns to the desk view so the opened drawer can be chosen.
				GetUpScreen.Show("机");
				GetUpScreen.SelectShow("机");

				CoroutineCommon.Wait(() => {
					EventLock(UI.ToolBarType.All,false);
				});
			});
		}
	}
	#endregion

	#region Object Event
	public void OnGetPencil(){
		itempencil.IsActive = false;
		GetItem.ItemGet ("item_st_20_pencil", "鉛筆(アイテム)");
		GetUpScreen.Show ("鉛筆(アイテム)");
	}

	public void onPencil(){
		// The pencil only does something while the compass is held, and then it is put into the
		// compass.
		if (!Session.GetBoolean ("コンパス(アイテム)")) {
			return;
		}
		GetUpScreen.Show ("コンパス(アイテム)");
		CompassinPen ();
	}

	public void OnGetCompass(){
		itemcompasss.ForEach ((element) => {
			element.IsActive = false;
		});
		GetItem.ItemGet ("item_st_20_compass_a","コンパス(アイテム)");
		GetUpScreen.Show ("コンパス(アイテム)");
	}

	public void OnTool(){
		TextWindowShow ("共通","テキスト");
	}

	/// <summary>
	/// 両端をタップして回すオブジェクトへのイベント
	/// </summary>
	public void OnCompass(){
		// Holding the pencil turns a compass tap into insertion instead of rotation.
		if (Session.GetBoolean ("鉛筆(アイテム)")) {
			CompassinPen();
		}else{
			//回数増減
			if(!compass_tapmax){
				// Counting from 0, taps give 1, 2, 3, where the max flag is set, then 2, 1, 0,
				// where it clears, so the count bounces between 0 and 3.
				compasscount ++;
			}else{
				compasscount --;
			}

			//最大回数以上で最大を完了
			if(compasscount >= 3){
				compass_tapmax = true;
				//最小回数以下で最小を完了
			}else if(compasscount <= 0){
				compass_tapmax = false;
			}

			//コンパスの角度を変更
			upcompasss[2].LocalRotation = Quaternion.Euler(0f, 0f, -10 * compasscount);
			upcompasss[3].LocalRotation = Quaternion.Euler(0f, 0f, 10 * compasscount);
		}
	}

	/// <summary>
	/// コンパスに鉛筆を刺した時の共通化メゾット
	/// </summary>
	void CompassinPen(){
		//差し替える
		upcompasss [0].IsActive = false;
		// Also consumes the pencil, retextures the compass item and removes the pencil's zoom
		// view.
		upcompasss [1].IsActive = true;

		//使ったアイテム消す
		GetItem.ItemUsed ("鉛筆(アイテム)");
		GetItem.ItemTexChange ("item_st_20_compass_b", "コンパス(アイテム)");
		GetUpScreen.RemoveUpObj ("鉛筆(アイテム)");

		//言葉紹介
		TextWindowShow("ステージ20","コンパスと鉛筆");
	}

	public void OnUpMemo(){
		GetUpScreen.Show ("メモ");
	}

	/// <summary>
	/// 特定のオブジェクトの上でmoveした時
	/// </summary>
	public void OnMemo(){
		//コンパスを使ってる時だけ
		if (Session.GetBoolean ("コンパス(アイテム)") && upcompasss[1].IsActive) {
			//持ってるテキスト閉じる
			GetUIManager.GetTextWindow.OnClose ();
			// Only the circle for the current spread is drawn, and each one at most once; a count
			// of 0 draws nothing.
			if (compasscount == 1 && !tweenlines[0].IsActive) {
				StartCoroutine (ICircleEvent (0,"ステージ20","コンパス_小_円"));
			} else if (compasscount == 2 && !tweenlines[1].IsActive) {
				StartCoroutine (ICircleEvent (1,"ステージ20", "コンパス_中_円"));
			} else if (compasscount == 3 && !tweenlines[2].IsActive) {
				StartCoroutine (ICircleEvent (2,"ステージ20", "コンパス_大_円"));
			}
		}
		// ICircleEvent marks its line active before its first yield, so the third circle makes
		// this count reach 3 in the same call.
		var _count = tweenlines.Count (element => element.IsActive);
		if (_count >= 3) {
			//文字描写
			upmemos [0].IsActive = false;
			upmemos [1].IsActive = true;
		}
	}

	/// <summary>
	/// Locks input, fades the line in, waits, shows text, then waits one more frame before
	/// unlocking.
	/// </summary>
	IEnumerator ICircleEvent(int index,string leveltag,string texttag){
		AudioController.Play ("st_20_21_書く");
		EventLock (UI.ToolBarType.All, true);
		tweenlines[index].IsActive = true;
		yield return tweenlines[index].Play (1f, 0f, 1f);
		yield return CoroutineCommon.Wait (0.25f);
		yield return TextWindowShow (leveltag, texttag);
		yield return null;
		EventLock (UI.ToolBarType.All, false);
	}	
	#endregion

	#region OnTool
	public void OnTool1(){
		TextWindowShow ("ステージ20", "ハサミ");
	}

	public void OnTool2(){
		TextWindowShow("ステージ20","分度器");
	}

	public void OnTool3(){
		TextWindowShow("ステージ20", "ボール");
	}
	#endregion
}
