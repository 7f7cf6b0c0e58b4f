/*
 * Runs a stage where the key is out of reach. The player takes the tool, uses it to take the
 * plate, breaks the plate, binds it with the tape into a long rod, and uses the rod to get the
 * key. The two plate views in upplates record whether the plate is broken, and the rod's position
 * tween finish hands over the key. Animated steps lock all toolbars and their coroutines unlock
 * them at the end. The door clears once the key item is held.
 */
using UnityEngine;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using GameExtention;

public class GameStage12 : BaseGameManager
{
    IObjEvent itemkey;
    IObjEvent itemplate;
    List<IObjEvent> itemtapes = new List<IObjEvent>();
    IObjEvent itemtool;
    List<IObjEvent> upplates = new List<IObjEvent>();
    /// <summary>
    /// Played when entering a background whose tag contains "扉" while the key is still in place;
    /// OnGetKey hides it for good.
    /// </summary>
    Animation glitter;
    TweenObj tweenlongrod;
    IObjEvent bg_ironlattice;

    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        itemkey = GetUpScreen.GetUpObjEvent("鉄格子の奥", "牢屋の鍵");
        itemplate = GetUpScreen.GetUpObjEvent("椅子", "板");
        itemtool = GetUpScreen.GetUpObjEvent("机の左の引き出し", "ノミ");

        itemtapes.Add(GetBgObj.GetBgObjEvent("机", "ガムテープ"));
        itemtapes.Add(GetUpScreen.GetUpObjEvent("記事", "ガムテープ"));

        upplates.Add(GetUpScreen.GetUpObjEvent("板(アイテム)", "通常"));
        upplates.Add(GetUpScreen.GetUpObjEvent("板(アイテム)", "割れた"));

        glitter = GetBgObj.GetBgObjEventComponent<Animation>("扉", "キラキラ");

        tweenlongrod = new TweenObj(GetUpScreen.GetUpObjEvent("鉄格子の奥", "長い棒"));
        // When the rod's position tween ends, LongRodTweenFinish gives the key item.
        tweenlongrod.SetFinishEvent(TweenObjExtention.TweenerType.Position, LongRodTweenFinish);

        bg_ironlattice = GetBgObj.GetBgObjEvent("扉", "奥");

        var upkey = GetUpScreen.GetUpObj("牢屋の鍵(アイテム)");
        upkey.SetShowEvent(() => TextWindowShow("ステージ6", "鍵"));

        var uptool = GetUpScreen.GetUpObj("ノミ(アイテム)");
        uptool.AddShowEvent(() => TextWindowShow("ステージ6", "剥がす道具"));

        var upplate = GetUpScreen.GetUpObj("板(アイテム)");
        upplate.AddShowEvent(() =>
        {
            // Picks the broken-plate text once the unbroken view (index 0) has been switched off
            // by IPlateBreak.
            string key = !upplates[0].IsActive ? "割った木の板" : "剥がした木の板";
            TextWindowShow("ステージ6", key);
        });

        var uptape = GetUpScreen.GetUpObj("ガムテープ(アイテム)");
        uptape.AddShowEvent(() => TextWindowShow("ステージ6", "テープ"));

        Desk desk = GetObjReference.GetInstance<Desk>();
        // Opens the drawer view first, then picks the text by whether the tool is still inside.
        desk.OnDrawerLeftEvent = () =>
        {
            desk.OnUpDeskDrawerLeft();
            string key = !itemtool.IsActive ? "引き出し" : "引き出し_左";
            TextWindowShow("ステージ6", key);
        };
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }
    
    /// <summary>
    /// With the key held, the first call consumes it and only marks the stage cleared; later calls
    /// go to the base handler. Without the key, the tap goes to the door's own handler.
    /// </summary>
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if(!IsCleared)
        {
            if(Session.GetBoolean("牢屋の鍵(アイテム)"))
            {
                GetItem.ItemUsed("牢屋の鍵(アイテム)");
                IsCleared = true;
                AudioController.Play("扉の鍵開ける");
            }
            else
            {
                GetEscapeDoor.OnTap();
                return;
            }
        }
        else
        {
            base.EscapeDoorOpen(true);
        }
    }

    protected override void BgMovedEvent(string bgtag)
    {
        base.BgMovedEvent(bgtag);

        if(bgtag.Contains("扉") && itemkey.IsActive)
        {
            glitter.Play();
        }
    }

    public void OnUpIronLattice()
    {
        GetUpScreen.Show("鉄格子の奥");
    }

    public void OnGetTool()
    {
        itemtool.IsActive = false;

        GetItem.ItemGet("item_st_12_tool", "ノミ(アイテム)", true);
        GetUpScreen.Show("ノミ(アイテム)");
    }

    /// <summary>
    /// Taking the plate requires the tool, which is consumed; without the tool the tap does
    /// nothing.
    /// </summary>
    public void OnGetPlate()
    {
        if(!Session.GetBoolean("ノミ(アイテム)")) return;

        GetItem.ItemUsed("ノミ(アイテム)");
        itemplate.IsActive = false;

        GetItem.ItemGet("item_st_12_plate_01", "板(アイテム)", true);
        GetUpScreen.Show("板(アイテム)");
    }

    /// <summary>
    /// An unbroken plate breaks only while no tape is held, so tapping it with the tape held does
    /// nothing. A broken plate combines with the tape only if the tape is held.
    /// </summary>
    public void OnPlate()
    {
        if(upplates[0].IsActive)
        {
            if(Session.GetBoolean("ガムテープ(アイテム)")) return;

            // Turning off the collider stops repeated taps while the break animation runs.
            upplates[0].IsColl = false;
            
            GetUIManager.GetTextWindow.OnClose();
            EventLock(ToolBarType.All, true);
            StartCoroutine(IPlateBreak());
        }
        else
        {
            if(!Session.GetBoolean("ガムテープ(アイテム)")) return;
            
            ItemSynthesis();
        }
    }

    IEnumerator IPlateBreak()
    {
        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTexture(0);
        // Swaps the plate views and the item texture inside the fade transition.
        yield return CameraFade.Trans(0.5f,0.25f, () =>
        {
            upplates[0].IsActive = false;
            upplates[1].IsActive = true;

            GetItem.ItemTexChange("item_st_12_plate_02", "板(アイテム)");
        });

        yield return TextWindowShow("ステージ6", "割った木の板");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    public void OnGetTape()
    {
        itemtapes.ForEach((itemtape) => itemtape.IsActive = false);

        GetItem.ItemGet("item_st_12_tape", "ガムテープ(アイテム)", true);
        GetUpScreen.Show("ガムテープ(アイテム)");
    }

    /// <summary>
    /// Handles the case where the tape is the tapped item; it needs the plate held and already
    /// broken.
    /// </summary>
    public void OnTape()
    {
        if(!Session.GetBoolean("板(アイテム)") || !upplates[1].IsActive) return;
        
        ItemSynthesis();
    }

    void ItemSynthesis()
    {
        GetUIManager.GetTextWindow.OnClose();
        EventLock(ToolBarType.All, true);

        StartCoroutine(IItemSynthesis()); 
    }

    IEnumerator IItemSynthesis()
    {
        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTexture(0);
        // Consumes both inputs, then gives, shows and selects the long rod inside the fade
        // transition.
        yield return CameraFade.Trans(0.5f,0.25f, () =>
        {
            GetItem.ItemUsed("板(アイテム)", "ガムテープ(アイテム)");
            
            GetItem.ItemGet("item_st_12_plate_03", "長い棒(アイテム)", true);
            GetUpScreen.Show("長い棒(アイテム)");
            GetUpScreen.SelectShow("長い棒(アイテム)");
        });
        yield return CoroutineCommon.Wait(0.25f);

        yield return TextWindowShow("ステージ6", "木の板とテープ");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    /// <summary>
    /// Without the rod, the tap only shows text while the key's collider is on. With the rod, it is
    /// rendered, the key and the background lattice are disabled against further taps, the glitter
    /// is hidden, and IGetKey starts the rod tween. The lock is released in ILongRodTweenFinish.
    /// </summary>
    public void OnGetKey()
    {
        if(!Session.GetBoolean("長い棒(アイテム)"))
        {
            if(itemkey.IsColl)
            {
                TextWindowShow("ステージ6", "鉄格子_鍵有");
            }
            return;
        }

        tweenlongrod.IsRenderer = true;
        itemkey.IsColl = false;
        bg_ironlattice.IsActive = false;
        glitter.gameObject.SetActive(false);

        EventLock(ToolBarType.All, true);
        StartCoroutine(IGetKey());
    }

    IEnumerator IGetKey()
    {
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowShow("ステージ6", "鍵取る前");

        yield return CoroutineCommon.Wait(0.25f);

        tweenlongrod.Play(TweenObjExtention.TweenerType.Position, true);
    }

    void LongRodTweenFinish()
    {
        StartCoroutine(ILongRodTweenFinish());
    }

    /// <summary>
    /// Consumes the rod, removes the key from the scene and gives the key item, then shows and
    /// selects it without firing its show event.
    /// </summary>
    IEnumerator ILongRodTweenFinish()
    {
        GetItem.ItemUsed("長い棒(アイテム)");

        yield return CoroutineCommon.Wait(0.25f);

        itemkey.IsActive = false;

        GetItem.ItemGet("item_st_1_key", "牢屋の鍵(アイテム)", true);
        GetUpScreen.NoEventShow("牢屋の鍵(アイテム)");
        GetUpScreen.SelectShow("牢屋の鍵(アイテム)");

        yield return TextWindowShow("ステージ6", "鍵届いた");
        yield return null;
        EventLock(ToolBarType.All, false);
    }
}
