using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Extention = Tenkey.Extention;
using GameExtention;
using EscapeSystem;

/// <summary>
/// Game stage09.
/// </summary>
public class GameStage09 : BaseGameManager
{
	/// <summary>
	/// The itemkey.
	/// キー
	/// </summary>
	IObjEvent itemkey;

	/// <summary>
	/// The itemcoin.
	/// コインcollider
	/// </summary>
	IObjEvent itemcoin;

	/// <summary>
	/// The itempin.
	/// ピンcollider
	/// </summary>
	IObjEvent itempin;

	/// <summary>
	/// The bg trashboxs.
	/// 衝立のゴミ箱collider
	/// </summary>
	List<IObjEvent> bg_trashboxs = new List<IObjEvent>();

	/// <summary>
	/// The trashboxpoint.
	/// 衝立のゴミ箱到着位置
	/// </summary>
	Collider2D trashboxpoint;

	/// <summary>
	/// The kirakira.
	/// キーの光
	/// </summary>
	Animation kirakira;

	/// <summary>
	/// The up coins.
	/// 表アイテムのcollider
	/// </summary>
	List<IObjEvent> up_coins = new List<IObjEvent>();

	/// <summary>
	/// The trashbox_toppoint.
	/// ゴミ箱到着位置
	/// </summary>
	Vector3 trashbox_toppoint;

	/// <summary>
	/// The istrashpoint.
	/// ゴミ箱が到着したか
	/// </summary>
	bool istrashpoint;

	/// <summary>
	/// The screensize.
	/// 画面サイズ
	/// </summary>
	Vector3 screensize = new Vector3( Screen.width, Screen.height );

	/// <summary>
	/// The screws.
	/// ネジのtween
	/// </summary>
	List<TweenObj> screws = new List<TweenObj>();

	/// <summary>
	/// The isremovescrew.
	/// ネジ外したか
	/// </summary>
	bool isremovescrew;

	/// <summary>
	/// The screwflag.
	/// ネジフラグ
	/// </summary>
	int screwflag;

	/// <summary>
	/// The upgarbage.
	/// ゴミ
	/// </summary>
	IObjEvent upgarbage;

	/// <summary>
	/// The bgkeyhole.
	/// 鍵穴
	/// </summary>
	IObjEvent bgkeyhole;

	/// <summary>
	/// The up_keyholecolls.
	/// 鍵穴collider
	/// </summary>
	List<Uni2DButton> up_keyholecolls = new List<Uni2DButton>();

	/// <summary>
	/// The keyhole_hitcounts.
	/// 鍵穴叩いた数
	/// </summary>
	List<int> keyhole_hitcounts = new List<int>();

	/// <summary>
	/// The offset.
	/// 差分位置
	/// </summary>
	Vector3 offset;

	/// <summary>
	/// The istrashboxdrag.
	/// ゴミ箱ドラッグ中
	/// </summary>
	bool istrashboxdrag;

	/// <summary>
	/// The screw_index.
	/// ネジのインデックス
	/// </summary>
	int screw_index;

	/// <summary>
	/// The keyhole_tappoint.
	/// 座標
	/// </summary>
	Vector3 keyhole_tappoint;

	/// <summary>
	/// The iskeyholedrag.
	/// 鍵穴ドラッグ中
	/// </summary>
	bool iskeyholedrag;

	/// <summary>
	/// The keyhole_flag.
	/// 鍵穴番号
	/// </summary>
	int keyhole_flag;

	/// <summary>
	/// The answers.
	/// 回数
	/// </summary>
	List<int> answers = new List<int>
	{
		2,
		3,
		0,
		1
	};

	/// <summary>
	/// Inits this instance.
	/// </summary>
	protected override IEnumerator IInit()
	{
		// Base initialisation must finish first, because every lookup below goes through the
		// screens and objects it prepares.
		yield return StartCoroutine( base.IInit() );

		itemkey = GetUpScreen.GetUpObjEvent( "空気口", "牢屋の鍵" );
		// The key stays untappable until the vent lid is opened; the lid handler is what turns its
		// collider back on.
		itemkey.IsColl = false;
		itemcoin = GetUpScreen.GetUpObjEvent( "ベッドの下", "コイン" );
		itempin = GetUpScreen.GetUpObjEvent( "ベッドの下", "ピン" );
		bgkeyhole = GetBgObj.GetBgObjEvent( "扉", "鍵穴" );

		bg_trashboxs.Add( GetBgObj.GetBgObjEvent( "机", "ゴミ箱" ) );
		bg_trashboxs.Add( GetBgObj.GetBgObjEvent( "トイレ", "ゴミ箱" ) );
		upgarbage = GetUpScreen.GetUpObjEvent( "鍵穴", "ゴミ" );

		// The desk bin's start position is the highest point any bin may be dragged to, and the
		// baseline for the depth scaling in TrashBoxMove.
		trashbox_toppoint = bg_trashboxs[ 0 ].GetTransform.position;

		//アップのネジを取ったか
		GameObject screw = GetUpScreen.GetUpObjEvent( "空気口", "ネジ左上" ).CacheGameObject;
		// Screws are added in the order top-left, bottom-left, top-right, bottom-right, which must
		// match the screw_index values set by the tap handlers (0 to 3).
		screws.Add( new TweenObj( screw ) );

		screw = GetUpScreen.GetUpObjEvent( "空気口", "ネジ左下" ).CacheGameObject;
		screws.Add( new TweenObj( screw ) );

		screw = GetUpScreen.GetUpObjEvent( "空気口", "ネジ右上" ).CacheGameObject;
		screws.Add( new TweenObj( screw ) );

		screw = GetUpScreen.GetUpObjEvent( "空気口", "ネジ右下" ).CacheGameObject;
		screws.Add( new TweenObj( screw ) );

		for ( int i = 0; i < screws.Count; i++ )
		{
			// Every screw shares one finish callback, which relies on screw_index still pointing
			// at the screw that was just tapped.
			screws[ i ].SetFinishEvent( TweenObjExtention.TweenerType.Rotation, ScrewTweenFinish );
		}

		kirakira = GetBgObj.GetBgObjEventComponent<Animation>( "トイレ", "キラキラ" );
		trashboxpoint = GetBgObj.GetBgObjEventComponent<Collider2D>( "トイレ", "ゴミ箱目標位置" );

		up_coins.Add( GetUpScreen.GetUpObjEvent( "コイン(アイテム)", "表" ) );
		up_coins.Add( GetUpScreen.GetUpObjEvent( "コイン(アイテム)", "裏" ) );

		up_keyholecolls.Add( GetUpScreen.GetUpObjComponent<Uni2DButton>( "鍵穴", "上" ) );
		up_keyholecolls.Add( GetUpScreen.GetUpObjComponent<Uni2DButton>( "鍵穴", "下" ) );
		up_keyholecolls.Add( GetUpScreen.GetUpObjComponent<Uni2DButton>( "鍵穴", "左" ) );
		up_keyholecolls.Add( GetUpScreen.GetUpObjComponent<Uni2DButton>( "鍵穴", "右" ) );

		EscapeSystem.ObjReferenceInterface.AirInlet airinlet = GetObjReference.GetInstance<EscapeSystem.ObjReferenceInterface.AirInlet>();
		airinlet.OnShow = () =>
		{
			// The vent close-up opens only once the bin has been moved under it; before that only
			// a message is shown.
			if ( istrashpoint )
			{
				GetUpScreen.Show( "空気口" );
				TextWindowShow( "ステージ10", "空気口_届く" );
			}
			else
			{
				TextWindowShow( "ステージ10", "空気口_届かない" );
			}
		};
		airinlet.OnLidEvent = () =>
		{
			if ( isremovescrew )
			{
				airinlet.OpenLid();
				// The key's collider follows the lid state, so closing the lid again makes the key
				// untappable.
				itemkey.IsColl = airinlet.IsOpen;
			}
			else
			{
				TextWindowShow( "ステージ10", "空気口開かない" );
			}
		};

		UpObj upkey = GetUpScreen.GetUpObj( "牢屋の鍵(アイテム)" );
		upkey.SetShowEvent( () =>
		{
			TextWindowShow( "ステージ10", "鍵" );
		} );
		UpObj upcoin = GetUpScreen.GetUpObj( "コイン(アイテム)" );
		upcoin.AddShowEvent( () =>
		{
			// Face 0 hidden means the coin is showing its back; this matches the text chosen in
			// OnCoin.
			string action = !up_coins[ 0 ].IsActive ? "コイン_裏" : "コイン_表";
			TextWindowShow( "ステージ10", action );
		} );
		UpObj uppin = GetUpScreen.GetUpObj( "ピン(アイテム)" );
		uppin.AddShowEvent( () =>
		{
			TextWindowShow( "ステージ10", "安全ピン" );
		} );
	}

	/// <summary>
	/// Fades the end.
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine( base.IFadeEnd() );
	}

	/// <summary>
	/// Escapes the door open.
	/// </summary>
	/// <param name="isfirst">If set to <c>true</c> isfirst.</param>
	protected override void EscapeDoorOpen( bool isfirst = true )
	{
		if ( !IsCleared )
		{
			// The key opens the door only after the keyhole has been cleared, which is when
			// bgkeyhole's collider is switched off.
			if ( Session.GetBoolean( "牢屋の鍵(アイテム)" ) && !bgkeyhole.IsColl )
			{
				GetItem.ItemUsed( "牢屋の鍵(アイテム)" );
				IsCleared = true;

				AudioController.Play( "扉の鍵開ける" );
			}
			else
			{
				GetEscapeDoor.OnTap();
			}
		}
		else
		{
			base.EscapeDoorOpen();
		}
	}

	/// <summary>
	/// Bgs the moved event.
	/// </summary>
	/// <param name="bgtag">Bgtag.</param>
	protected override void BgMovedEvent( string bgtag )
	{
		base.BgMovedEvent( bgtag );

		// The key sparkle replays on each arrival at the toilet view while the key has not been
		// picked up.
		if ( bgtag.Contains( "トイレ" ) && itemkey.IsActive )
		{
			kirakira.Play();
		}
	}

	/// <summary>
	/// Ons the desk_ trash box dwon.
	/// ゴミ箱
	/// </summary>
	public void OnDesk_TrashBoxDwon()
	{
		TrashBoxDown( 0 );
	}

	/// <summary>
	/// Ons the desk_ trash box drag.
	/// </summary>
	public void OnDesk_TrashBoxDrag()
	{
		TrashBoxMove( 0 );
	}

	/// <summary>
	/// Ons the wc_ trash box dwon.
	/// </summary>
	public void OnWC_TrashBoxDwon()
	{
		TrashBoxDown( 1 );
	}

	/// <summary>
	/// Ons the wc_ trash box drag.
	/// </summary>
	public void OnWC_TrashBoxDrag()
	{
		TrashBoxMove( 1 );
	}

	/// <summary>
	/// Ons the trash box release.
	/// </summary>
	public void OnTrashBoxRelease()
	{
		istrashboxdrag = false;
	}

	/// <summary>
	/// Trashs the box down.
	/// </summary>
	/// <param name="index">Index.</param>
	void TrashBoxDown( int index )
	{
		// Only one drag can start at a time; a second press is ignored until OnTrashBoxRelease.
		if ( istrashboxdrag )
		{
			return;
		}

		istrashboxdrag = true;

		Vector3 sp = InputEventTrigger.BgTapPoint;
		// The grab offset keeps the bin from jumping so its centre sits under the finger.
		offset = bg_trashboxs[ index ].GetTransform.position - sp;
	}

	/// <summary>
	/// Trashs the box move.
	/// </summary>
	/// <param name="index">Index.</param>
	void TrashBoxMove( int index )
	{
		if ( !istrashboxdrag )
		{
			return;
		}

		Vector3 sp = InputEventTrigger.BgTapPoint;
		Vector3 pos = sp + offset;
		pos.z = bg_trashboxs[ index ].GetTransform.position.z;

		// Clamp so the bin never rises above its starting height.
		if ( pos.y >= trashbox_toppoint.y )
		{
			pos.y = trashbox_toppoint.y;
		}
		// Lower positions give a bigger scale, so the bin looks closer. For example, with the top
		// at y 1 and the bin at y -1.5, diff is 0.5 and the scale is 1.1.
		float diff = Mathf.Abs( pos.y ) - Mathf.Abs( trashbox_toppoint.y );
		float scale = ( diff / 5 ) + 1;
		Vector3 oscale = bg_trashboxs[ index ].GetTransform.localScale;
		oscale.x = scale;
		oscale.y = scale;

		// World coordinates of the screen's top-right corner; half its x is used as the boundary
		// between the two background views.
		Vector3 screenposition = GetCameraCon.GetBgCamera.ScreenToWorldPoint( screensize );
		if ( index == 0 )
		{
			// While the desk bin is dragged right past the boundary, the toilet-view copy is shown
			// at the mirrored x, so the bin appears to carry over between views.
			bg_trashboxs[ 1 ].IsActive = ( pos.x >= screenposition.x / 2 );

			if ( pos.x < screenposition.x / 2 )
			{
				bg_trashboxs[ 1 ].IsActive = false;
			}

			// Both copies share the same scale and height, so the hand-off does not visibly jump.
			Vector3 cscale = bg_trashboxs[ 1 ].GetTransform.localScale;
			cscale.x = oscale.x;
			cscale.y = oscale.y;
			Vector3 cpos = bg_trashboxs[ 1 ].GetTransform.position;
			cpos.x = -screenposition.x / 2;
			cpos.y = pos.y;

			bg_trashboxs[ 1 ].GetTransform.localScale = cscale;
			bg_trashboxs[ 1 ].GetTransform.position = cpos;
		}
		else
		{
			bg_trashboxs[ 0 ].IsActive = ( pos.x <= -screenposition.x / 2 );

			if ( pos.x > -screenposition.x / 2 )
			{
				bg_trashboxs[ 0 ].IsActive = false;
			}

			Vector3 cscale = bg_trashboxs[ 0 ].GetTransform.localScale;
			cscale.x = oscale.x;
			cscale.y = oscale.y;
			Vector3 cpos = bg_trashboxs[ 0 ].GetTransform.position;
			cpos.x = screenposition.x / 2;
			cpos.y = pos.y;

			bg_trashboxs[ 0 ].GetTransform.localScale = cscale;
			bg_trashboxs[ 0 ].GetTransform.position = cpos;

			// Reaching the target area ends the drag for good: input is locked, both bins lose
			// their colliders, and the coroutine takes over placement.
			if ( trashboxpoint.bounds.Contains( pos ) )
			{
				GetUIManager.GetTextWindow.OnClose();
				EventLock( UI.ToolBarType.All, true );

				bg_trashboxs.ForEach( ( bg_trashbox ) =>
				{
					bg_trashbox.IsColl = false;
				} );

				StartCoroutine( ITrashBoxTargetPointMove() );

				// Returning here stops the last lines from overwriting the dragged bin's position
				// while the coroutine is moving the toilet copy.
				return;
			}
		}

		bg_trashboxs[ index ].GetTransform.position = pos;
		bg_trashboxs[ index ].GetTransform.localScale = oscale;
	}

	/// <summary>
	/// Is the trash box target point move.
	/// </summary>
	/// <returns>The trash box target point move.</returns>
	IEnumerator ITrashBoxTargetPointMove()
	{
		// Real time is used so the one-second glide is not affected by Time.timeScale.
		float starttime = Time.realtimeSinceStartup;
		float diff = Time.realtimeSinceStartup - starttime;
		float interval = 1f;

		Vector3 target = trashboxpoint.transform.position;

		while ( diff <= interval )
		{
			Vector3 scale = bg_trashboxs[ 1 ].GetTransform.localScale;
			Vector3 point = bg_trashboxs[ 1 ].GetTransform.position;
			// Lerping from the current value each frame gives an ease-out rather than a constant
			// speed. The values are snapped to their exact end after the loop.
			bg_trashboxs[ 1 ].GetTransform.localScale = Vector3.Lerp( scale, Vector3.one, diff / interval );
			bg_trashboxs[ 1 ].GetTransform.position = Vector3.Lerp( point, target, diff / interval );


			diff = Time.realtimeSinceStartup - starttime;

			yield return null;
		}

		// This flag is what lets the vent close-up open in the air inlet's OnShow.
		istrashpoint = true;
		bg_trashboxs[ 0 ].IsActive = false;
		bg_trashboxs[ 1 ].GetTransform.localScale = Vector3.one;
		bg_trashboxs[ 1 ].GetTransform.position = target;

		// Input stays locked until the player has read the completion text.
		yield return TextWindowShow( "ステージ10", "ゴミ箱_移動完了" );

		EventLock( UI.ToolBarType.All, false );
	}

	/// <summary>
	/// Ons the getcoin.
	/// </summary>
	public void OnGetCoin()
	{
		itemcoin.IsActive = false;
		GetItem.ItemGet( "item_st_9_coin", "コイン(アイテム)" );
		GetUpScreen.Show( "コイン(アイテム)" );
	}

	/// <summary>
	/// Ons the coin.
	/// </summary>
	public void OnCoin()
	{
		// The two faces are always opposite: face 1 is set from face 0's new state.
		up_coins[ 0 ].IsActive = !up_coins[ 0 ].IsActive;
		up_coins[ 1 ].IsActive = !up_coins[ 0 ].IsActive;

		string action = !up_coins[ 0 ].IsActive ? "コイン_裏" : "コイン_表";

		TextWindowShow( "ステージ10", action );
	}

	/// <summary>
	/// Ons the pin.
	/// </summary>
	public void OnGetPin()
	{
		itempin.IsActive = false;
		GetItem.ItemGet( "item_st_9_pin", "ピン(アイテム)" );
		GetUpScreen.Show( "ピン(アイテム)" );
	}

	/// <summary>
	/// Ons the key.
	/// </summary>
	public void OnGetKey()
	{
		kirakira.gameObject.SetActive( false );
		itemkey.IsActive = false;

		// The key's item ID is shared with the stage that uses "ステージ11" text.
		GetItem.ItemGet( "item_st_1_key", "牢屋の鍵(アイテム)" );
		GetUpScreen.Show( "牢屋の鍵(アイテム)" );
	}

	/// <summary>
	/// Ons the screw left top.
	/// </summary>
	public void OnScrewLeftTop()
	{
		screw_index = 0;
		// Each screw sets one bit; all four together make 0xf, which ScrewTweenFinish checks.
		RemoveScrew( 0x1 );
	}

	/// <summary>
	/// Ons the screw left bottom.
	/// </summary>
	public void OnScrewLeftBottom()
	{
		screw_index = 1;
		RemoveScrew( 0x2 );
	}

	/// <summary>
	/// Ons the screw right top.
	/// </summary>
	public void OnScrewRightTop()
	{
		screw_index = 2;
		RemoveScrew( 0x4 );
	}

	/// <summary>
	/// Ons the screw right bottom.
	/// </summary>
	public void OnScrewRightBottom()
	{
		screw_index = 3;
		RemoveScrew( 0x8 );
	}

	/// <summary>
	/// Removes the screw.
	/// </summary>
	/// <param name="flag">Flag.</param>
	void RemoveScrew( int flag )
	{
		// The coin is the screwdriver; without it, tapping a screw does nothing.
		if ( !Session.GetBoolean( "コイン(アイテム)" ) )
		{
			return;
		}

		GetUIManager.GetTextWindow.OnClose();
		EventLock( UI.ToolBarType.All, true );

		screwflag |= flag;

		// The collider is turned off before the tween so the same screw cannot be tapped twice
		// while it spins.
		screws[ screw_index ].IsColl = false;
		screws[ screw_index ].Play( TweenObjExtention.TweenerType.Rotation | TweenObjExtention.TweenerType.Scale, true );
	}

	/// <summary>
	/// Screws the tween finish.
	/// </summary>
	void ScrewTweenFinish()
	{
		// The vent is marked unscrewed only when all four bits are set. Tapping the same screw
		// again only re-sets a bit that is already set.
		if ( screwflag == 0xf )
		{
			GetItem.ItemUsedToFrame( "コイン(アイテム)" );
			isremovescrew = true;

			TextWindowShow( "ステージ10", "空気口開いた" );
		}

		screws[ screw_index ].IsActive = false;

		// The unlock waits on CoroutineCommon.Wait, so input is released only after that wait
		// completes.
		CoroutineCommon.Wait( () =>
		{
			EventLock( UI.ToolBarType.All, false );
		} );
	}

	/// <summary>
	/// Ons the up key hole.
	/// </summary>
	public void OnUpKeyHole()
	{
		GetUpScreen.Show( "鍵穴" );

		TextWindowShow( "ステージ10", "鍵穴_ゴミ有" );
	}

	/// <summary>
	/// Ons the key hole down.
	/// </summary>
	public void OnKeyHoleDown()
	{
		if ( !Session.GetBoolean( "ピン(アイテム)" ) )
		{
			return;
		}

		// The pin is marked used as soon as the keyhole is pressed, and the four direction buttons
		// are enabled so the sequence can be entered.
		GetItem.ItemUsed( "ピン(アイテム)" );

		GetUIManager.GetTextWindow.OnClose();

		for ( int i = 0; i < up_keyholecolls.Count; i++ )
		{
			up_keyholecolls[ i ].IsActive = true;
		}
	}

	/// <summary>
	/// Ons the key hole drag.
	/// </summary>
	public void OnKeyHoleDrag()
	{
	}

	/// <summary>
	/// Ons the key hole arrow up.
	/// </summary>
	public void OnKeyHoleArrowUp()
	{
		KeyHoleCheck( 0 );
	}

	/// <summary>
	/// Ons the key hole arrow down.
	/// </summary>
	public void OnKeyHoleArrowDown()
	{
		KeyHoleCheck( 1 );
	}

	/// <summary>
	/// Ons the key hole arrow left.
	/// </summary>
	public void OnKeyHoleArrowLeft()
	{
		KeyHoleCheck( 2 );
	}

	/// <summary>
	/// Ons the key hole arrow right.
	/// </summary>
	public void OnKeyHoleArrowRight()
	{
		KeyHoleCheck( 3 );
	}

	void KeyHoleCheck( int index )
	{
		GetUIManager.GetTextWindow.OnClose();

		// Inputs build up until there are as many as the answer has, then the whole sequence is
		// judged at once.
		keyhole_hitcounts.Add( index );
		up_keyholecolls[ index ].Scaling();

		// The correct order is left, right, up, down, using the same index order as the buttons.
		if ( keyhole_hitcounts.Count == answers.Count )
		{
			if ( !MyExtention.ListEqual( keyhole_hitcounts, answers ) )
			{
				// A wrong sequence clears everything entered, so the player starts again from the
				// first direction.
				keyhole_hitcounts.Clear();

				TextWindowShow( "ステージ10", "ゴミ取れない" );
			}
			else
			{
				upgarbage.IsActive = false;

				for ( int i = 0; i < up_keyholecolls.Count; i++ )
				{
					up_keyholecolls[ i ].IsActive = false;
				}

				// Turning off the door keyhole's collider is the signal EscapeDoorOpen checks
				// before the key will work.
				bgkeyhole.IsColl = false;
				GetUIManager.GetTextWindow.OnClose();
				EventLock( UI.ToolBarType.All, true );

				GetItem.ItemUsed( "ピン(アイテム)" );

				StartCoroutine( IOpen() );
			}
		}
	}

	IEnumerator IOpen()
	{
		// A short pause lets the last button's scaling play before the text appears.
		yield return CoroutineCommon.Wait( 0.5f );

		yield return TextWindowShow( "ステージ10", "鍵穴_ゴミ無" );

		// The lock is applied again after closing the close-ups and released one frame later, so
		// any unlock issued while closing is overridden.
		GetUpScreen.AllClose( false );
		EventLock( UI.ToolBarType.All, true );

		yield return null;

		EventLock( UI.ToolBarType.All, false );
	}

	/// <summary>
	/// Ons the key hole release.
	/// </summary>
	public void OnKeyHoleRelease()
	{
		iskeyholedrag = false;
	}

	/// <summary>
	/// Pairs a collider with its sprite and keeps a per-object hit flag.
	/// </summary>
	[System.Serializable]
	class KeyHoleObj
	{
		public bool ishit;
		public Collider2D coll2d;
		public SpriteRenderer render;

		public KeyHoleObj( GameObject obj )
		{
			coll2d = obj.GetComponent<Collider2D>();
			render = obj.GetComponent<SpriteRenderer>();
			ishit = false;
		}

		public Bounds GetBounds
		{
			get
			{
				return coll2d.bounds;
			}
		}
	}
}
