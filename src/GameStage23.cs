/*
 * Runs the puzzle flow for another escape stage built on two keypads and item combining. The
 * drawer keypad opens the desk's centre drawer, which holds a driver. The driver and the
 * magnifying glass combine into a lens and a handle, which combine again into one item, and the
 * door keypad clears the stage. While the glass is held, pressing the map shows a magnifier image
 * that follows the finger inside a rectangle set by upranges. Each combination can start from
 * either item: each handler checks the other item's Session flag and then calls a shared combine
 * method.
 */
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

public class GameStage23 : BaseGameManager
{
	[SerializeField]
	private List<Transform> upranges;
	private List<IObjEvent> itemglass;
	private IObjEvent itemdriver;
	private UpObjEvent upmap_glass;
	private Vector3 offset;
	private Tenkey.Texture2D.Tenkey2DSprite doortenkey;
	private Tenkey.Texture2D.Tenkey2DSprite drawertenkey;
	private IObjEvent tenkeyobj;
	/// <summary>
	/// Door code 7, 9, 0 and drawer code 6, 5, 7, 0, compared element by element with the keys
	/// entered.
	/// </summary>
	private List<int> dooranswers;
	private List<int> draweranswers;

	public GameStage23() : base()
	{
		itemglass = new List<IObjEvent>();
		dooranswers = new List<int>();
		dooranswers.Add(7);
		dooranswers.Add(9);
		dooranswers.Add(0);
		draweranswers = new List<int>();
		draweranswers.Add(6);
		draweranswers.Add(5);
		draweranswers.Add(7);
		draweranswers.Add(0);
	}

	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());
		itemglass.Add(GetBgObj.GetBgObjEvent("ベッド", "虫眼鏡"));
		itemglass.Add(GetUpScreen.GetUpObjEvent("壁の穴", "虫眼鏡"));
		itemdriver = GetUpScreen.GetUpObjEvent("机の真ん中の引き出し", "ドライバー");
		upmap_glass = GetUpScreen.GetUpObjEvent("地図", "虫眼鏡");
		tenkeyobj = GetBgObj.GetBgObjEvent("扉", "テンキー");
		doortenkey = GetUpScreen.GetUpObjComponent<Tenkey.Texture2D.Tenkey2DSprite>("テンキー");
		doortenkey.Init(TenkeyCheck);
		drawertenkey = GetUpScreen.GetUpObjComponent<Tenkey.Texture2D.Tenkey2DSprite>("引き出しテンキー");
		drawertenkey.Init(DrawerTenkeyCheck);
		var desk = GetObjReference.GetInstance<Desk>();
		// The drawer stays behind its keypad until that keypad's IsAnswer is set; after that, the
		// drawer opens, and the text depends on whether the driver is still inside.
		desk.OnDrawerCenterEvent = () =>
		{
			if (!drawertenkey.IsAnswer)
			{
				GetUpScreen.Show("引き出しテンキー");
			}
			else
			{
				AudioController.Play("引き出し");
				GetUpScreen.Show("机の真ん中の引き出し");
				string text = (!itemdriver.IsActive) ? "引き出し" : "何かある";
				TextWindowShow("ステージ23", text);
			}
		};
		var wallhole = GetObjReference.GetInstance<WallHoll>();
		// Text depends on whether the background glass has been picked up yet.
		wallhole.OnShow = () =>
		{
			string text = (!itemglass[0].IsActive) ? "穴" : "何かある。";
			TextWindowShow("ステージ23", text);
		};
		UpObj itemup_glass = GetUpScreen.GetUpObj("虫眼鏡(アイテム)");
		itemup_glass.AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "虫眼鏡");
		});
		UpObj itemup_lens = GetUpScreen.GetUpObj("レンズ(アイテム)");
		itemup_lens.AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "レンズ");
		});
		UpObj itemup_handle = GetUpScreen.GetUpObj("取手(アイテム)");
		itemup_handle.AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "取手");
		});
		UpObj itemup_driver = GetUpScreen.GetUpObj("ドライバー(アイテム)");
		itemup_driver.AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "ドライバー");
		});
		UpObj itemup_expansion = GetUpScreen.GetUpObj("取手拡大(アイテム)");
		itemup_expansion.AddShowEvent(() =>
		{
			TextWindowShow("ステージ23", "レンズと取手");
		});
	}

	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine(base.IFadeEnd());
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

	private void TenkeyCheck(List<int> pushedkeys)
	{
		// Same clear sequence as the drawer keypad's, but it also disables the door keypad's
		// collider and marks the stage cleared.
		if (MyExtention.ListEqual(pushedkeys, dooranswers))
		{
			tenkeyobj.IsColl = false;
			EventLock(ToolBarType.All, true);
			IsCleared = true;
			doortenkey.IsAnswer = true;
			doortenkey.SuccessFull(() =>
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
			doortenkey.TenkeyErr();
		}
	}

	public void OnUpTenkey()
	{
		GetUpScreen.Show("テンキー");
	}

	public void OnUpMap()
	{
		GetUpScreen.Show("地図");
		TextWindowShow("ステージ23", "地図");
	}

	/// <summary>
	/// The magnifier appears only while the glass item is held; it takes the tap's x and y but
	/// keeps its own z, so its depth ordering does not change.
	/// </summary>
	public void OnMapDown()
	{
		if (!Session.GetBoolean("虫眼鏡(アイテム)"))
		{
			return;
		}
		GetUIManager.GetTextWindow.OnClose();
		Vector3 point = InputEventTrigger.UpTapPoint;
		point.z = upmap_glass.Position.z;
		upmap_glass.Position = point;
		upmap_glass.IsActive = true;
	}

	public void OnMapDrag()
	{
		if (upmap_glass.IsActive)
		{
			Vector3 point = InputEventTrigger.UpTapPoint;
			point.z = upmap_glass.Position.z;
			upmap_glass.Position = point;
			// Clamps each axis to the upranges box; for example, with corner x values of -2 and 2,
			// a drag to x = 3 leaves the magnifier at x = 2.
			if (point.x >= upranges[1].position.x)
			{
				point.x = upranges[1].position.x;
			}
			else if (point.x <= upranges[0].position.x)
			{
				point.x = upranges[0].position.x;
			}
			if (point.y >= upranges[1].position.y)
			{
				point.y = upranges[1].position.y;
			}
			else if (point.y <= upranges[0].position.y)
			{
				point.y = upranges[0].position.y;
			}
			upmap_glass.Position = point;
		}
	}

	public void OnMapRelease()
	{
		upmap_glass.IsActive = false;
	}

	public void OnGetGlass()
	{
		itemglass.ForEach(element =>
		                  {
			element.IsActive = false;
		});
		GetItem.ItemGet("item_st_23_magnifying_glass", "虫眼鏡(アイテム)");
		GetUpScreen.Show("虫眼鏡(アイテム)");
	}

	public void OnGlass()
	{
		if (!Session.GetBoolean("ドライバー(アイテム)"))
		{
			return;
		}
		GlassBreak();
	}

	/// <summary>
	/// Consumes the glass and the driver, grants the lens and the handle, shows the breakdown view,
	/// and removes both consumed items' views.
	/// </summary>
	private void GlassBreak()
	{
		GetItem.ItemUsed("虫眼鏡(アイテム)", "ドライバー(アイテム)");
		GetItem.ItemGet("item_st_23_lens", "レンズ(アイテム)");
		GetItem.ItemGet("item_st_23_handle", "取手(アイテム)");
		GetUpScreen.Show(false, "虫眼鏡分解");
		GetUpScreen.RemoveUpObj("虫眼鏡(アイテム)", "ドライバー(アイテム)");
	}

	public void OnGetDriver()
	{
		itemdriver.IsActive = false;
		GetItem.ItemGet("item_st_21_driver", "ドライバー(アイテム)");
		GetUpScreen.Show("ドライバー(アイテム)");
	}

	public void OnDriver()
	{
		if (!Session.GetBoolean("虫眼鏡(アイテム)"))
		{
			return;
		}
		GlassBreak();
	}

	public void OnLens()
	{
		if (!Session.GetBoolean("取手(アイテム)"))
		{
			return;
		}
		HandleExpansion();
	}

	public void OnHandle()
	{
		if (!Session.GetBoolean("レンズ(アイテム)"))
		{
			return;
		}
		HandleExpansion();
	}

	/// <summary>
	/// Consumes the lens and the handle, grants the combined item, and shows and selects it.
	/// </summary>
	private void HandleExpansion()
	{
		GetItem.ItemUsed("レンズ(アイテム)", "取手(アイテム)");
		GetItem.ItemGet("item_st_23_expansion", "取手拡大(アイテム)");
		GetUpScreen.Show("取手拡大(アイテム)");
		GetUpScreen.SelectShow("取手拡大(アイテム)");
	}

	private void DrawerTenkeyCheck(List<int> pushedkeys)
	{
		if (MyExtention.ListEqual(pushedkeys, draweranswers))
		{
			EventLock(ToolBarType.All, true);
			// Setting IsAnswer is what lets the desk's drawer event open the drawer instead of
			// showing this keypad again.
			drawertenkey.IsAnswer = true;
			drawertenkey.SuccessFull(() =>
			                         {
				CoroutineCommon.Wait(0.5f, () =>
				                     {
					GetUpScreen.Close();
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
			drawertenkey.TenkeyErr();
		}
	}
}
