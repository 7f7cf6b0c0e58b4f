/*
 * Runs stage 24. The player takes shoes from the bed and a box from the shoes' close-up, collects
 * three mirror pieces, and uses a piece on the shoe. Typing a time-based code on the box keypad
 * yields the cell key, and that key clears the exit door. IInit must finish before any handler
 * runs, because it caches every object and list that the handlers index into. Close-up show events
 * pick their text from whichever state objects are active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tenkey;
using Tenkey.Texture2D;
using Tenkey.Extention;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using UI;

/// <summary>
/// Stage24
/// </summary>
public class GameStage24 : BaseGameManager
{
	//アイテムの靴
	IObjEvent itemshoes;
	//アイテムの箱
	IObjEvent itembox;

	//鏡のパーツ
	List<IObjEvent> mirrordebris1 = new List<IObjEvent>();
	List<IObjEvent> mirrordebris2 = new List<IObjEvent>();
	List<IObjEvent> mirrordebris3 = new List<IObjEvent>();
	/// <summary>
	/// Bit set of mirror pieces taken, with 1, 2 and 4 for pieces 1 to 3. For example, taking 1
	/// then 3 gives 5, and taking 2 after that gives 7, which means all three are taken.
	/// </summary>
	int debriflag;
	//壊れた鏡
	IObjEvent bgmirrordebris;

	//靴が入ったUPimg
	List<IObjEvent> upshoes = new List<IObjEvent>();
	//箱のUPimg
	List<IObjEvent> upboxs = new List<IObjEvent>();

	Tenkey2DFlick tenkey;
	List<int> boxanswers = new List<int>();

	#region Initialize
	protected override IEnumerator IInit()
	{
		// Waits for base initialization to finish before the lookups below use GetBgObj and
		// GetUpScreen.
		yield return StartCoroutine(base.IInit());

		itemshoes = GetBgObj.GetBgObjEvent("ベッド", "靴");
		itembox = GetUpScreen.GetUpObjEvent("靴(アイテム)", "箱");
		bgmirrordebris = GetBgObj.GetBgObjEvent("机", "鏡割った");
		mirrordebris1.Add(GetUpScreen.GetUpObjEvent("机", "破片1"));
		mirrordebris1.Add(GetUpScreen.GetUpObjEvent("鏡", "破片1"));
		mirrordebris2.Add(GetUpScreen.GetUpObjEvent("机", "破片2"));
		mirrordebris2.Add(GetUpScreen.GetUpObjEvent("鏡", "破片2"));
		mirrordebris3.Add(GetUpScreen.GetUpObjEvent("机", "破片3"));
		mirrordebris3.Add(GetUpScreen.GetUpObjEvent("鏡", "破片3"));
		upshoes.Add(GetUpScreen.GetUpObjEvent("靴(アイテム)", "表"));
		upshoes.Add(GetUpScreen.GetUpObjEvent("靴(アイテム)", "裏"));
		upshoes.Add(GetUpScreen.GetUpObjEvent("靴(アイテム)", "底"));
		upboxs.Add(GetUpScreen.GetUpObjEvent("箱(アイテム)", "本体"));
		upboxs.Add(GetUpScreen.GetUpObjEvent("箱(アイテム)", "開ける"));
		tenkey = GetUpScreen.GetUpObjComponent<Tenkey2DFlick>("箱(アイテム)", string.Empty);
		// Every digit sequence submitted on the box keypad goes to BoxTenkeyCheck.
		tenkey.Init(BoxTenkeyCheck);

		UpObj itemup_key = GetUpScreen.GetUpObj("牢屋の鍵(アイテム)");
		itemup_key.SetShowEvent(() => {
			TextWindowShow("ステージ24", "鍵");
		});

		UpObj itemup_mirrordebris = GetUpScreen.GetUpObj("鏡の破片(アイテム)");
		itemup_mirrordebris.AddShowEvent(() => {
			TextWindowShow("ステージ24", "ガラスの破片");
		});

		UpObj itemup_shoes = GetUpScreen.GetUpObj("靴(アイテム)");
		itemup_shoes.AddShowEvent(() => {
			// The text follows the shoe's view state. With upshoes[0] active, one text is shown.
			// With upshoes[1] active, upshoes[2] chooses between two texts. In any other state
			// nothing is shown.
			if (upshoes[0].IsActive)
			{
				TextWindowShow("ステージ24", "靴_表");
			}
			else if (upshoes[1].IsActive)
			{
				string statement = upshoes[2].IsActive ? "靴_裏_めくれ" : "靴_表";
				TextWindowShow("ステージ24", statement);
			}
		});

		UpObj itemup_box = GetUpScreen.GetUpObj("箱(アイテム)");
		itemup_box.AddShowEvent(() => {
			string statement = upboxs[1].IsActive ? "箱_開く" : "箱";
			TextWindowShow("ステージ24", statement);
		});

		UpObj upmirror = GetUpScreen.GetUpObj("鏡");
		upmirror.AddShowEvent(() => {
			// bgmirrordebris only becomes active once debriflag reaches 7, so the second text
			// appears only after all three pieces are taken.
			string statement = bgmirrordebris.IsActive ? "鏡_破片3枚取った後" : "鏡";
			TextWindowShow("ステージ24", statement);
		});
	}
	#endregion
	protected override IEnumerator IFadeEnd()
	{
		yield return StartCoroutine (base.IFadeEnd());
	}
	protected override void EscapeDoorOpen(bool isfirst = true)
	{
		// Before the stage is cleared, holding the cell key spends it and sets IsCleared without
		// opening the door, so the next call goes to base.EscapeDoorOpen. Without the key, the
		// door's own tap response runs.
		if (!IsCleared)
		{
			if (Session.GetBoolean("牢屋の鍵(アイテム)"))
			{
				GetItem.ItemUsed("牢屋の鍵(アイテム)");
				IsCleared = true;
				AudioController.Play("扉の鍵開ける");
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
	#region 靴
	public void OnGetShoes()
	{
		itemshoes.IsActive = false;
		GetItem.ItemGet("item_st_24_shoes", "靴(アイテム)");
		GetUpScreen.Show("靴(アイテム)");
	}

	public void OnShoes()
	{
		// Each tap advances the shoe view from upshoes[0] to upshoes[1]. On upshoes[1], holding a
		// mirror piece spends it and activates upshoes[2]. Otherwise a tap changes nothing.
		if (upshoes[0].IsActive)
		{
			upshoes[0].IsActive = false;
			upshoes[1].IsActive = true;
		}
		else if (upshoes[1].IsActive)
		{
			if (Session.GetBoolean("鏡の破片(アイテム)"))
			{
				GetItem.ItemUsed("鏡の破片(アイテム)");
				GetUpScreen.RemoveUpObj("鏡の破片(アイテム)");
				upshoes[2].IsActive = true;
			}
		}
	}
	#endregion

	#region 箱
	public void OnGetBox()
	{
		itembox.IsActive = false;
		GetItem.ItemGet("item_st_24_box", "箱(アイテム)");
		GetUpScreen.Show("箱(アイテム)");
	}

	public void OnGetKey()
	{
		// The box is spent and its close-up removed before the key is granted and shown.
		GetItem.ItemUsed("箱(アイテム)");
		GetUpScreen.RemoveUpObj("箱(アイテム)");
		GetItem.ItemGet("item_st_1_key", "牢屋の鍵(アイテム)");
		GetUpScreen.Show("牢屋の鍵(アイテム)");
	}
	#endregion

	#region 鏡
	public void OnUpMirror()
	{
		GetUpScreen.Show("鏡");
	}
	public void OnGetMirrorDebris1()
	{
		// Only piece 1 grants the mirror-piece item; pieces 2 and 3 just hide their objects and
		// set their bits.
		debriflag |= 1;
		mirrordebris1.ForEach(element => element.IsActive = false);
		GetItem.ItemGet("item_st_24_debris", "鏡の破片(アイテム)");
		GetUpScreen.Show("鏡の破片(アイテム)");
		
		if (debriflag == 7)
		{
			bgmirrordebris.IsActive = true;
		}
	}

	public void OnMirrorDebris()
	{
		// Both the shoe item and the upshoes[1] view are required; if either is missing, the piece
		// is kept and nothing changes.
		if (!Session.GetBoolean("靴(アイテム)") || !upshoes[1].IsActive)
		{
			return;
		}
		GetItem.ItemUsed("鏡の破片(アイテム)");
		upshoes[2].IsActive = true;
		GetUpScreen.Show("靴(アイテム)");
		GetUpScreen.RemoveUpObj("鏡の破片(アイテム)");
	}

	public void OnGetMirrorDebris2()
	{
		debriflag |= 2;
		mirrordebris2.ForEach(element => element.IsActive = false);
		if (debriflag == 7)
		{
			bgmirrordebris.IsActive = true;
		}
	}

	public void OnGetMirrorDebris3()
	{
		debriflag |= 4;
		mirrordebris3.ForEach(element => element.IsActive = false);
		if (debriflag == 7)
		{
			bgmirrordebris.IsActive = true;
		}
	}

	#endregion
	private void BoxTenkeyCheck(List<int> pushedkeys)
	{
		// The answer is the status time plus 50 minutes, with colons removed. For example at 11:40
		// it is "12:30", so 1,2,3,0 must be typed in that order.
		string checkday = GetUIManager.GetStatus.GetAddTime(50).Replace(":", string.Empty);
		// The pressed digits are joined into one string, so for example 1,2,3,0 becomes "1230" and
		// is compared with the colon-free time.
		string checkkey = pushedkeys.Join();
		if (checkkey == checkday)
		{
			// Input stays locked and the keypad is marked answered until IOpenBox finishes; any
			// mismatch only shows the keypad error.
			EventLock(ToolBarType.All, true);
			tenkey.IsAnswer = true;
			StartCoroutine(IOpenBox());
		}
		else
		{
			tenkey.TenkeyErr();
		}
	}
	/// <summary>
	/// Plays the unlock sound, then after 0.5 s swaps the closed box view for the open one.
	/// </summary>
	private IEnumerator IOpenBox()
	{
		AudioController.Play("鍵開ける");
		yield return CoroutineCommon.Wait(0.5f);
		upboxs[0].IsActive = false;
		upboxs[1].IsActive = true;
		//箱の状態
		yield return CoroutineCommon.Wait(0.25f);
		// The routine waits for the text window, then one more frame, before it releases the lock
		// taken in BoxTenkeyCheck.
		yield return TextWindowShow("ステージ24", "箱_開く");	
		yield return null;
		EventLock(ToolBarType.All, false);
	}
}
