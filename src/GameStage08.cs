/*
 * Runs a stage with a radio and an iron lattice. The battery is taken from the chair and placed
 * into the radio. After that, the Tenkey2DRotation knob set to the positions in answers switches
 * the radio noise loop to the radio loop and shows the note. The lattice then opens with the can
 * lid, which needs both the lid item and radioknob.IsAnswer. The two lattice fade tweens play
 * together, and the finish event registered on ironlattices[0] sets IsCleared and turns off the
 * background colliders.
 */
using UnityEngine;
using EscapeSystem;
using Tenkey.Texture2D;
using Tenkey.Extention;

using Tenkey;


using System;
using System.Collections;
using System.Collections.Generic;
using GameExtention;
//ステージ8のコントローラー
public class GameStage08 : BaseGameManager
{
    #region//変数定義------------------------------------------------------

    #region//ステージのオブジェクト

    IObjEvent itembattery = null;
    List<IObjEvent> cannings = null;
    /// <summary>
    /// Knob puzzle whose result KnobCheck judges; its IsAnswer flag also gates OnIronLattice.
    /// </summary>
    Tenkey2DRotation radioknob = null;
    /// <summary>
    /// Index 0 is the battery on the chair and index 1 the battery inside the radio. KnobCheck is
    /// ignored until index 1 is active.
    /// </summary>
    List<IObjEvent> batterys = null;
    /// <summary>
    /// Index 0 wraps the up-screen open lattice and index 1 the background one; only index 0 has a
    /// finish event, so the completion runs once even though both tweens play.
    /// </summary>
    List<TweenObj> ironlattices = null;
    IObjEvent note = null, bg_radio = null, bg_clear = null, bg_escapedoor = null, bg_ironlattice = null;
    #endregion
    #region//扉のオブジェクト以外

    /// <summary>
    /// Knob positions that must match, set in the constructor to 0,2,4.
    /// </summary>
    List<int> answers;
    bool isironlatticetap = false;
    #endregion
    #endregion
    public GameStage08()
    {
        cannings = new List<IObjEvent>();
        batterys = new List<IObjEvent>();
        ironlattices = new List<TweenObj>();
        answers = new List<int>() { 0, 2, 4 };
    }
    #region//ステージ8方法------------------------------------------------
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
        itembattery = GetBgObj.GetBgObjEvent("机", "電池");
        bg_radio = GetBgObj.GetBgObjEvent("扉", "ラジオ");
        bg_clear = GetBgObj.GetBgObjEvent("扉", "クリア");
        bg_escapedoor = GetBgObj.GetBgObjEvent("扉", "脱出ドア");
        bg_ironlattice = GetBgObj.GetBgObjEvent("扉", "鉄格子(通常)");
        cannings.Add(GetUpScreen.GetUpObjEvent("缶詰", "蓋有り"));
        cannings.Add(GetUpScreen.GetUpObjEvent("缶詰", "蓋無し"));
        cannings.Add(GetUpScreen.GetUpObjEvent("ゴミ箱", "缶詰(蓋有り)"));
        cannings.Add(GetUpScreen.GetUpObjEvent("ゴミ箱", "缶詰(蓋無し)"));
        GameObject up_ironlattices = GetUpScreen.GetUpObjEvent("鉄格子", "開").CacheGameObject;
        GameObject bg_ironlattices = GetBgObj.GetBgObjEvent("扉", "鉄格子(開)").CacheGameObject;
        ironlattices.Add(new TweenObj(up_ironlattices));
        ironlattices.Add(new TweenObj(bg_ironlattices));
        // Needs ironlattices[0] to exist, so the two Add calls must come first.
        ironlattices[0].SetFinishEvent(TweenObjExtention.TweenerType.Alpha, IronLatticeTweenFinish);
        note = GetBgObj.GetBgObjEvent("扉", "音符");
        radioknob = GetUpScreen.GetUpObjComponent<Tenkey2DRotation>("ラジオのつまみ", string.Empty);
        radioknob.Init(new Tenkey.Extention.PushedKeyCheck(KnobCheck));
        batterys.Add(GetUpScreen.GetUpObjEvent("椅子", "電池"));
        batterys.Add(GetUpScreen.GetUpObjEvent("ラジオの裏", "電池"));
        UpObj upbattery = GetUpScreen.GetUpObj("電池(アイテム)");
        upbattery.AddShowEvent(() => { TextWindowShow("ステージ9", "電池"); });
        UpObj upcanninglid = GetUpScreen.GetUpObj("缶詰の蓋(アイテム)");
        upcanninglid.AddShowEvent(() => { TextWindowShow("ステージ9", "缶詰の蓋"); });
        // Started here and stopped in IRadioPlay when the knob answer matches.
        AudioController.Play("st_8_radionoiz_loop");
    }
    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }
    /// <summary>
    /// Unlike most stages, there is no base call here; a tap before clearing only runs the
    /// door's tap event.
    /// </summary>
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if (!IsCleared)
        {
            GetEscapeDoor.OnTap();
        }
    }
    protected override void BgMovedEvent(string bgtag)
    {
        base.BgMovedEvent(bgtag);
    }
    #region//缶詰
    public void OnUpCanning()
    {
        GetUpScreen.Show("缶詰");
        TextWindowShow("ステージ9", "缶詰");
    }
    public void OnGetCanningLid()
    {
        // Shows only the entries whose SearchTag does not contain the lidded tag, which swaps both
        // can views to their lidless state.
        cannings.ForEach((canning) => { canning.IsActive = !canning.SearchTag.Contains("蓋有り"); });
        GetItem.ItemGet("item_st_8_lid", "缶詰の蓋(アイテム)", true);
        GetUpScreen.Show("缶詰の蓋(アイテム)");
    }
    #endregion
    #region//電池
    public void OnGetBattery()
    {
        // Hides the battery in the background and in the chair view.
        itembattery.IsActive = false;
        batterys[0].IsActive = false;
        GetItem.ItemGet("item_st_8_battery", "電池(アイテム)", true);
        GetUpScreen.Show("電池(アイテム)");
    }
    #endregion
    #region//鉄格子
    public void OnUpIronLattice()
    {
        if (!IsCleared)
            GetUpScreen.Show("鉄格子");
    }
    /// <summary>
    /// Gated in two steps. Without the lid, the rusted-lattice text appears only before clearing.
    /// With the lid but the radio not yet answered, the hint text appears and the lid is kept.
    /// Otherwise the lid is consumed, input is locked and both alpha tweens start.
    /// </summary>
    public void OnIronLattice()
    {
        if (!Session.GetBoolean("缶詰の蓋(アイテム)", false))
        {
            if (!IsCleared)
                TextWindowShow("ステージ9", "鉄格子の柵だ。ひどく錆びている。");
            return;
        }if(!radioknob.IsAnswer)
        {
            TextWindowShow("ステージ9", "鉄格子_ラジオOFF_蓋使用");
            return;
        }
        AudioController.Play("st_9_21_削る");

        GetItem.ItemUsed(new string[] { "缶詰の蓋(アイテム)" });
        EventLock(UI.ToolBarType.All, true);
        ironlattices.ForEach((ironlattice) =>
        {
            ironlattice.Play(TweenObjExtention.TweenerType.Alpha, true);
        });
    }
    void IronLatticeTweenFinish()
    {
        StartCoroutine(IIronLatticeTweenFinish());
    }
    /// <summary>
    /// Leaves the toolbar locked while it turns on the clear object, releases the background
    /// collision lock and disables the radio, door and lattice colliders.
    /// </summary>
    IEnumerator IIronLatticeTweenFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        GetUpScreen.AllClose(false);
        EventLock(UI.ToolBarType.All, true);
        isironlatticetap = true;
        yield return CoroutineCommon.Wait(0.25f);
        yield return TextWindowShow("ステージ9", "鉄格子_柵無");
        EventLock(UI.ToolBarType.All, true);
        GetBgObj.IsCollLock = false;
        IsCleared = true;
        bg_clear.IsActive = true;
        bg_radio.IsColl = false;
        bg_escapedoor.IsColl = false;
        bg_ironlattice.IsColl = false;
    }
    #endregion
    #region//ラジオ
    public void OnUpRadio()
    {
        GetUpScreen.Show("ラジオ");
        TextWindowShow("ステージ9", "ラジオアップ");
    }
    public void OnUpRadioBack()
    {
        GetUpScreen.Show("ラジオの裏");
        TextWindowShow("ステージ9", "電池穴");
    }
    /// <summary>
    /// Activates batterys[1] before calling radioknob.Check, because KnobCheck returns early while
    /// that battery is inactive.
    /// </summary>
    public void OnRadioBatteryBox()
    {
        #region//除去
        if (!Session.GetBoolean("電池(アイテム)", false))
            return;
        #endregion
        GetItem.ItemUsed(new string[] { "電池(アイテム)" });
        batterys[1].IsActive = true;
        radioknob.Check();
    }
    public void OnUpRadioKnob()
    {
        GetUpScreen.Show("ラジオのつまみ");
        TextWindowShow("ステージ9", "ダイヤル");
    }

    /// <summary>
    /// On a match the knob is set to refuse further taps and is marked answered, and IRadioPlay
    /// runs. A mismatch leaves everything unchanged.
    /// </summary>
    void KnobCheck(List<int> knobcounts)
    {
        if (!batterys[1].IsActive)
        {
            return;
        }
        if (MyExtention.ListEqual(knobcounts, answers))
        {
            GetUIManager.GetTextWindow.OnClose();
            EventLock(UI.ToolBarType.All, true);
            radioknob.IsNontap = true;
            radioknob.IsAnswer = true;
            StartCoroutine(IRadioPlay());
        }
    }
    /// <summary>
    /// Closes the views, shows the note, replaces the noise loop with the radio loop and unlocks
    /// the toolbar after the text window finishes.
    /// </summary>
    IEnumerator IRadioPlay()
    {
        yield return CoroutineCommon.Wait(0.5f);
        GetUpScreen.AllClose(false);
        EventLock(UI.ToolBarType.All, true);
        yield return CoroutineCommon.Wait(0.25f);
        note.IsActive = true;
        yield return CoroutineCommon.Wait(0.25f);
        AudioController.Stop("st_8_radionoiz_loop", 0.05f);
        AudioController.Play("st_8_radio_loop");
        yield return TextWindowShow("ステージ9", "ラジオ_ON");
        yield return null;
        EventLock(UI.ToolBarType.All, false);
    }
    #endregion
    #endregion
}
