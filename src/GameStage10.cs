/*
 * Runs a stage in which the player starts fettered. IInit looks up the scene objects and wires the
 * callbacks, and the public On… handlers respond to taps and drags. The flick lock reports its
 * entry to KeyCheck. A match sets the session flag 足枷外した, deactivates the blocking background
 * colliders and fades the fetter images, and FettersTweenFinish then shows the chain. Rubbing the
 * iron ball with 紙やすり makes the secret hole tappable, and five separate strokes finish the ball.
 * OnGetKey then reveals the hole and gives the key that EscapeDoorOpen uses. EventLock is held
 * during each animated step and released at its end.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Extention = Tenkey.Extention;

using GameExtention;
using EscapeSystem;

/// <summary>
/// Game stage10.
/// </summary>
public class GameStage10 : BaseGameManager
{
	/// <summary>
	/// The itemsecrethole.
	/// 隠し穴
	/// </summary>
	IObjEvent itemsecrethole;

	/// <summary>
	/// The itemlatter.
	/// 手紙
	/// </summary>
	IObjEvent itemlatter;

	/// <summary>
	/// The itemsndpaper.
	/// </summary>
	IObjEvent itemsndpaper;

	/// <summary>
	/// The bg_chain.
	/// </summary>
	IObjEvent bg_chain;

	/// <summary>
	/// The bg_secrethole.
	/// </summary>
	SpriteRenderer bg_secrethole;

	/// <summary>
	/// The bgcolls.
	/// 足枷装着中に触れない背景collider
	/// </summary>
	List<IObjEvent> bgcolls = new List<IObjEvent>();

	/// <summary>
	/// The anklebutton.
	/// </summary>
	UI.ButtonObj anklebutton;

	/// <summary>
	/// The tweenfetters.
	/// 足枷の画像ツイン
	/// </summary>
	List<TweenObj> tweenfetters = new List<TweenObj>();

	/// <summary>
	/// The ballsurface.
	/// </summary>
	UpObjEvent ballsurface;

	/// <summary>
	/// The upballsurface.
	/// </summary>
	UpObjEvent upballsurface;

	/// <summary>
	/// The upsandpaper.
	/// 紙やすりcoll
	/// </summary>
	UpObjEvent upsandpaper;

	/// <summary>
	/// The up_anklelock.
	/// 錠前
	/// </summary>
	IObjEvent up_anklelock;

	/// <summary>
	/// The answers.
	/// 回答
	/// </summary>
	List<int> answers = new List<int>
	{
		5,
		7,
		4
	};

	/// <summary>
	/// The upironball.
	/// </summary>
	SpriteRenderer upironball;

	/// <summary>
	/// The upanklelock.
	/// </summary>
	Tenkey.Texture2D.Tenkey2DFlick upanklelock;

	/// <summary>
	/// The uplatter.
	/// 紙のページ差し替えオブジェクト
	/// </summary>
	List<List<Transform>> uplatter = new List<List<Transform>>();

	/// <summary>
	/// Number of separate sandpaper strokes that entered the ball's hit area. It is never reset, so
	/// strokes from earlier drags still count toward the five needed.
	/// </summary>
	int swipecount;

	/// <summary>
	/// True while the drag point is inside the ball's hit area, so one continuous pass over it adds
	/// only one to swipecount.
	/// </summary>
	bool ishit;

	/// <summary>
	/// Inits this instance.
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine( base.IInit() );

		// The bottom bar's close button is reused to open the fetters close-up through UpFetters.
		anklebutton = GetUIManager.ToolBar.Bottombar.BgUpClose;
		anklebutton.SetEvent( UpFetters );

		GetUpScreen.OnShow += () =>
		{
			anklebutton.IsActive = false;
		};
		GetUpScreen.OnAllClose += () =>
		{
			// When all close-ups close, the button change is deferred through CoroutineCommon.Wait
			// rather than applied inside the handler itself.
			CoroutineCommon.Wait( () =>
			{
				anklebutton.SetActive( false, true );
			} );
		};

		itemsecrethole = GetBgObj.GetBgObjEvent( "トイレ", "隠し穴" );
		bg_secrethole = itemsecrethole.GetObjComponent<SpriteRenderer>();
		itemlatter = GetUpScreen.GetUpObjEvent( "足枷", "手紙" );
		itemsndpaper = GetUpScreen.GetUpObjEvent( "トイレ", "サンドペーパー" );

		//コルイダータグ管理
		//足枷用
		GameObject upobjfetters = GetUpScreen.GetUpObjEvent( "足枷", "通常" ).CacheGameObject;
		// Both images, 通常 and 外した, fade together in KeyCheck. Only index 0 has a finish event, so
		// FettersTweenFinish runs once per fade.
		tweenfetters.Add( new TweenObj( upobjfetters ) );
		upobjfetters = GetUpScreen.GetUpObjEvent( "足枷", "外した" ).CacheGameObject;
		tweenfetters.Add( new TweenObj( upobjfetters ) );
		tweenfetters[ 0 ].SetFinishEvent( TweenObjExtention.TweenerType.Alpha, FettersTweenFinish );

		upironball = GetUpScreen.GetUpObjComponent<SpriteRenderer>( "鉄球", "通常" );
		upanklelock = GetUpScreen.GetUpObjComponent<Tenkey.Texture2D.Tenkey2DFlick>( "錠前", string.Empty );
		// The flick lock passes its entered values to KeyCheck.
		upanklelock.Init( KeyCheck );

		Transform uplatterlt = GetUpScreen.GetUpObjEvent( "手紙(アイテム)", "左上" ).CacheTransform;
		// Each corner of the letter keeps the list of its child transforms. EdgeSwitch uses
		// entries 0 and 1 of each list as its two faces.
		uplatter.Add( MyExtention.GetAllChildren<Transform>( uplatterlt ) );
		Transform uplatterlb = GetUpScreen.GetUpObjEvent( "手紙(アイテム)", "左下" ).CacheTransform;
		uplatter.Add( MyExtention.GetAllChildren<Transform>( uplatterlb ) );
		Transform uplatterrt = GetUpScreen.GetUpObjEvent( "手紙(アイテム)", "右上" ).CacheTransform;
		uplatter.Add( MyExtention.GetAllChildren<Transform>( uplatterrt ) );
		Transform uplatterrb = GetUpScreen.GetUpObjEvent( "手紙(アイテム)", "右下" ).CacheTransform;
		uplatter.Add( MyExtention.GetAllChildren<Transform>( uplatterrb ) );

		//背景アイテム特定場所タップ用
		bgcolls.Add( GetBgObj.GetBgObjEvent( "扉", "ドア触れない" ) );
		// These background colliders are all deactivated by KeyCheck once the lock code matches.
		bgcolls.Add( GetBgObj.GetBgObjEvent( "ベッド", "ベッド触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "ベッド", "壁の穴触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "ベッド", "洋服掛け触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "机", "机触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "机", "ゴミ箱触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "机", "記事触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "机", "天窓触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "トイレ", "空気口触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "トイレ", "トイレタンク触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "トイレ", "配管触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "トイレ", "レバー触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "トイレ", "トイレ触れない" ) );
		bgcolls.Add( GetBgObj.GetBgObjEvent( "トイレ", "洗面台触れない" ) );
		bg_chain = GetBgObj.GetBgObjEvent( "扉", "鎖" );

		ballsurface = GetUpScreen.GetUpObjEvent( "足枷", "表面" );

		upballsurface = GetUpScreen.GetUpObjEvent( "鉄球", "判定" );
		upsandpaper = GetUpScreen.GetUpObjEvent( "鉄球", "サンドペーパー" );

		up_anklelock = GetUpScreen.GetUpObjEvent( "足枷", "錠前" );

		EscapeSystem.ObjReferenceInterface.Urinal upwc = GetObjReference.GetInstance<EscapeSystem.ObjReferenceInterface.Urinal>();
		// Each lid tap flips the lid, and the sandpaper can only be tapped while the lid is open.
		upwc.OnLidEvent = () =>
		{
			upwc.LidChange(!upwc.IsOpen);
			itemsndpaper.IsColl = upwc.IsOpen;
		};

		UpObj upkey = GetUpScreen.GetUpObj( "牢屋の鍵(アイテム)" );
		upkey.SetShowEvent( () =>
		{
			TextWindowShow( "ステージ11", "鍵" );
		} );
		UpObj itemup_uppaper = GetUpScreen.GetUpObj( "手紙(アイテム)" );
		itemup_uppaper.AddShowEvent( () =>
		{
			TextWindowShow( "ステージ11", "紙" );
		} );
		UpObj itemup_sandpaper = GetUpScreen.GetUpObj( "紙やすり(アイテム)" );
		itemup_sandpaper.AddShowEvent( () =>
		{
			TextWindowShow( "ステージ11", "ヤスリ" );
		} );
	}

	/// <summary>
	/// Fades the end.
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine( base.IFadeEnd() );

		// After the base fade finishes, the fetters button gets the same SetActive call as when
		// all close-ups close.
		anklebutton.SetActive( false, true );
	}

	/// <summary>
	/// Escapes the door open.
	/// </summary>
	/// <param name="isfirst">If set to <c>true</c> isfirst.</param>
	protected override void EscapeDoorOpen( bool isfirst = true )
	{
		if ( !IsCleared )
		{
			// With the key held, this tap only uses the key and marks the stage cleared. The door
			// opens on a later tap through the cleared branch.
			if ( Session.GetBoolean( "牢屋の鍵(アイテム)" ) )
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
			base.EscapeDoorOpen( true );
			// Once the door opens, the chain stops taking taps and the fetters button is hidden.
			bg_chain.IsColl = false;
			GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = false;
		}
	}

	/// <summary>
	/// Ups the fetters.
	/// </summary>
	public void UpFetters()
	{
		GetUpScreen.Show( "足枷" );
		// The flag is set in KeyCheck when the lock code matches, which switches the text.
		string action = Session.GetBoolean( "足枷外した" ) ? "足元_足無" : "足元_足有";
		TextWindowShow( "ステージ11", action );
	}

	/// <summary>
	/// Ons the latter.
	/// </summary>
	public void OnGetLatter()
	{
		itemlatter.IsActive = false;
		GetItem.ItemGet( "item_st_10_origami", "手紙(アイテム)" );
		GetUpScreen.Show( "手紙(アイテム)" );
	}

	/// <summary>
	/// Ons the latter left top.
	/// </summary>
	public void OnLatterLeftTop()
	{
		EdgeSwitch( 0 );
	}

	/// <summary>
	/// Ons the latter left bottom.
	/// </summary>
	public void OnLatterLeftBottom()
	{
		EdgeSwitch( 1 );
	}

	/// <summary>
	/// Ons the latter right top.
	/// </summary>
	public void OnLatterRightTop()
	{
		EdgeSwitch( 2 );
	}

	/// <summary>
	/// Ons the latter right bottom.
	/// </summary>
	public void OnLatterRightBottom()
	{
		EdgeSwitch( 3 );
	}

	/// <summary>
	/// 表と裏を切り替える
	/// Edges the switch.
	/// </summary>
	/// <param name="index">Index.</param>
	void EdgeSwitch( int index )
	{
		// Child 1 is set from child 0's new state, so the two always end up opposite. If child 0
		// was active, it is hidden and child 1 shown, and the reverse.
		uplatter[ index ][ 0 ].SetActive( !uplatter[ index ][ 0 ].gameObject.activeSelf );
		uplatter[ index ][ 1 ].SetActive( !uplatter[ index ][ 0 ].gameObject.activeSelf );
	}

	/// <summary>
	/// Ons the up ancle lock.
	/// </summary>
	public void OnUpAncleLock()
	{
		GetUpScreen.Show( "錠前" );

		TextWindowShow( "ステージ11", "足首" );
	}

	/// <summary>
	/// Ons the up iron ball.
	/// </summary>
	public void OnUpIronBall()
	{
		GetUpScreen.Show( "鉄球" );

		// ballsurface becomes active only when sanding is finished, which switches the message.
		string action = ballsurface.IsActive ? "鉄球_ヤスリ使用" : "鉄球";
		TextWindowShow( "ステージ11", action );
	}

	/// <summary>
	/// Ons the mark.
	/// </summary>
	public void OnMark()
	{
		TextWindowShow( "ステージ11", "壁の模様" );
	}

	void KeyCheck( List<int> keys )
	{
		// answers holds 5, 7, 4, compared through MyExtention.ListEqual. A mismatch only shows a
		// message, so the lock can be tried again.
		if ( !MyExtention.ListEqual( keys, answers ) )
		{
			GetUIManager.GetTextWindow.OnClose();
			TextWindowShow( "ステージ11", "足枷取れない" );
		}
		else
		{
			GetUIManager.GetTextWindow.OnClose();
			Session.SetBoolean( "足枷外した" );
			EventLock( UI.ToolBarType.All, true );

			up_anklelock.IsActive = false;
			itemlatter.IsActive = false;
			for ( int i = 0; i < bgcolls.Count; i++ )
			{
				bgcolls[ i ].IsActive = false;
			}

			// After 0.5 s the close-up closes and input is locked again. About 0.25 s later both
			// fetter images start their alpha tween. The lock stays on until IFettersTweenFinish
			// releases it.
			CoroutineCommon.Wait( 0.5f, () =>
			{
				GetUpScreen.Close();

				EventLock( UI.ToolBarType.All, true );

				CoroutineCommon.Wait( 0.25f, () => 
				{
					tweenfetters.ForEach( ( tweenfetter ) => 
					{
						tweenfetter.Play( TweenObjExtention.TweenerType.Alpha );
					} );
				} );
			} );
		}
	}

	void FettersTweenFinish()
	{
		StartCoroutine( IFettersTweenFinish() );
	}

	IEnumerator IFettersTweenFinish()
	{
		// Hides the first fetter image and shows the chain. It then waits for the message before
		// unlocking input.
		tweenfetters[ 0 ].IsActive = false;
		bg_chain.IsActive = true;

		yield return CoroutineCommon.Wait( 0.25f );

		yield return TextWindowShow( "ステージ11", "足枷外れた" );

		yield return null;

		EventLock( UI.ToolBarType.All, false );
	}

	/// <summary>
	/// Ons the get sand paper.
	/// </summary>
	public void OnGetSandPaper()
	{
		itemsndpaper.IsActive = false;
		GetItem.ItemGet( "item_st_10_sandpaper", "紙やすり(アイテム)" );
		GetUpScreen.Show( "紙やすり(アイテム)" );
	}

	/// <summary>
	/// Ons the iron ball down.
	/// </summary>
	public void OnIronBallDown()
	{
		//紙やすりを持っていない
		if ( !Session.GetBoolean( "紙やすり(アイテム)" ) )
		{
			return;
		}

		// Moves the sandpaper sprite to the touch point, keeping its own depth, and shows it.
		// OnIronBallDrag acts only while the sprite is active.
		Vector3 sp = InputEventTrigger.UpTapPoint;
		sp.z = upsandpaper.Position.z;
		upsandpaper.Position = sp;
		upsandpaper.IsActive = true;
	}

	/// <summary>
	/// Ons the iron ball drag.
	/// </summary>
	public void OnIronBallDrag()
	{
		if ( upsandpaper.IsActive ) 
		{
			Vector3 sp = InputEventTrigger.UpTapPoint;
			sp.z = upsandpaper.Position.z;
			upsandpaper.Position = sp;

			//紙やすりがヒットしている
			if ( upballsurface.GetColl2D.bounds.Point2DContains( InputEventTrigger.UpTapPoint ) && !ishit )
			{
				// A stroke is counted only on entering the hit area. Leaving the area clears
				// ishit, so the next entry counts again.
				AudioController.Play( "st_11_ヤスリ" );
				ishit = true;
				swipecount++;
			}
			else if ( !upballsurface.GetColl2D.bounds.Point2DContains( InputEventTrigger.UpTapPoint ) )
			{
				ishit = false;
			}

			if ( ishit )
			{
				// The value passed falls by 0.2 per stroke: one stroke gives 0.8, three give 0.4,
				// and five give 0.0, when the ball is finished.
				upironball.SetColor( 1f - 0.2f * swipecount );
				// The secret hole becomes tappable as soon as the ball has been hit once, before
				// the five strokes are done.
				itemsecrethole.IsColl = true;

				if (swipecount >= 5)
				{
					// Hiding the sandpaper stops further drag handling. The ball image is then
					// swapped for ballsurface.
					upsandpaper.IsActive = false;

					GetItem.ItemUsed( "紙やすり(アイテム)" );

					GetUIManager.GetTextWindow.OnClose();
					EventLock( UI.ToolBarType.All, true );

					upironball.SetActive( false );
					ballsurface.IsActive = true;

					StartCoroutine( IIronBallEvent() );
				}
			}
		}
	}

	/// <summary>
	/// Ons the iron ball release.
	/// </summary>
	public void OnIronBallRelease()
	{
		// swipecount is kept, so a new drag continues from the strokes already made.
		ishit = false;
		upsandpaper.IsActive = false;
	}

	IEnumerator IIronBallEvent()
	{
		// Waits, shows the finished-ball message, waits one more frame, then releases the lock
		// taken in OnIronBallDrag.
		yield return CoroutineCommon.Wait( 0.5f );

		yield return TextWindowShow( "ステージ11", "鉄球_ヤスリ使用" );

		yield return null;

		EventLock( UI.ToolBarType.All, false );
	}

	/// <summary>
	/// Ons the key.
	/// </summary>
	public void OnGetKey()
	{
		// The first tap only reveals the hole sprite and its message. The key is given on the next
		// tap, which also disables the hole's collider.
		if ( !bg_secrethole.enabled )
		{
			TextWindowShow( "ステージ11", "矢印の先_壁の穴" );
			bg_secrethole.enabled = true;
		}
		else
		{
			itemsecrethole.IsColl = false;
			GetItem.ItemGet( "item_st_1_key", "牢屋の鍵(アイテム)" );
			GetUpScreen.Show( "牢屋の鍵(アイテム)" );
		}
	}

	/// <summary>
	/// Nots the tap.
	/// </summary>
	public void NotTap()
	{
		TextWindowShow( "ステージ11", "足枷_装着時" );
	}
}
