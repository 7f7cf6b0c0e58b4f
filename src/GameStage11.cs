/*
 * Runs this stage's puzzle flow on top of BaseGameManager. IInit caches scene objects, wires the
 * wash basin callbacks and sets the text for each item view, and the public On* handlers then
 * react to taps by changing inventory items and session flags. Session booleans hold the shared
 * state: the ink and clothes item flags decide what the drain callback does, "水インク" records that
 * the basin water has been tinted, and "服着た" together with the active key-shaped wire view gates
 * the door. Each animated step locks all toolbars with EventLock, and the coroutine or
 * tween-finish handler it starts unlocks them at its end.
 */
using UnityEngine;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using System.Collections;
using System.Collections.Generic;
using UI;
using GameExtention;

public class GameStage11 : BaseGameManager
{
    IObjEvent itemwire;
    IObjEvent itemclothes;
    /// <summary>
    /// Holds the background and up-screen ink objects so that picking up the ink hides both at
    /// once.
    /// </summary>
    List<IObjEvent> iteminks = new List<IObjEvent>();
    /// <summary>
    /// Index 0 is the plain wire view and index 1 the key-shaped one; IWireEvent flips them, and
    /// the door check and wire text read which one is active.
    /// </summary>
    List<IObjEvent> upwires = new List<IObjEvent>();
    /// <summary>
    /// Index 0 is the plain clothes view and index 1 the dyed one; IInit registers a finish
    /// callback only on index 0, so that tween's end continues the dyeing sequence.
    /// </summary>
    List<TweenObj> upclothes = new List<TweenObj>();
    WashBasin washbasin;
    
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
        
        itemwire = GetUpScreen.GetUpObjEvent("ゴミ箱", "ワイヤー");
        itemclothes = GetBgObj.GetBgObjEvent("ベッド", "服");

        iteminks.Add(GetBgObj.GetBgObjEvent("机", "インク"));
        iteminks.Add(GetUpScreen.GetUpObjEvent("机", "インク"));

        upwires.Add(GetUpScreen.GetUpObjEvent("ワイヤー(アイテム)", "通常"));
        upwires.Add(GetUpScreen.GetUpObjEvent("ワイヤー(アイテム)", "鍵"));

        upclothes.Add(new TweenObj(GetUpScreen.GetUpObjEvent("服(アイテム)", "通常")));
        upclothes.Add(new TweenObj(GetUpScreen.GetUpObjEvent("服(アイテム)", "色付き")));
        upclothes[0].SetFinishEvent(TweenObjExtention.TweenerType.Alpha, ClothesTweenFinish);

        washbasin = GetObjReference.GetInstance<WashBasin>();
        // When neither ink nor clothes is held, the tint flag is cleared and the water drained.
        // With a full basin, held ink takes priority: it is consumed, the tint flag is set and
        // IWaterinInk animates the color. Clothes are dyed only if the water is already tinted.
        washbasin.OnDrainOutletEvent = () =>
        {
            if(!Session.GetBoolean("インク(アイテム)") && !Session.GetBoolean("服(アイテム)"))
            {
                Session.SetBoolean("水インク", false);
                washbasin.DrainWater();
            }
            
            if(washbasin.IsFullWater)
            {
                if(Session.GetBoolean("インク(アイテム)"))
                {
                    GetItem.ItemUsedToFrame("インク(アイテム)");
                    Session.SetBoolean("水インク", true);
                    GetUIManager.GetTextWindow.OnClose();
                    EventLock(ToolBarType.All, true);
                    StartCoroutine(IWaterinInk());
                }
                else if(Session.GetBoolean("服(アイテム)") && Session.GetBoolean("水インク"))
                {
                    ClothesinWater();
                }
            }
        };
        // Untinted water has its color reset before filling, with alpha 0 while the basin is not
        // full and 1 when it is. Tinted water keeps its ink color, and PutWater runs in both
        // cases.
        washbasin.OnFaucetEvent = () =>
        {
            if(!Session.GetBoolean("水インク"))
            {
                washbasin.GetWater.ColorChange(new Color(176 / 255f, 206 / 255f, 225 / 255f, !washbasin.IsFullWater ? 0 : 1));
            }

            washbasin.PutWater();
        };

        var itemup_wire = GetUpScreen.GetUpObj("ワイヤー(アイテム)");
        itemup_wire.AddShowEvent(() =>
        {
            // Shows the key text once the plain wire view (index 0) has been switched off by
            // IWireEvent.
            string key = !upwires[0].IsActive ? "針金_鍵" : "針金";
            TextWindowShow("ステージ12", key);
        });

        var itemup_clothes = GetUpScreen.GetUpObj("服(アイテム)");
        itemup_clothes.AddShowEvent(() =>
        {
            // IClothesTweenFinish sets IsColl on the dyed view only at its end, so the dyed text
            // appears only after the dye animation has finished.
            string key = upclothes[1].IsColl ? "服_染める" : "服";
            TextWindowShow("ステージ12", key);
        });

        var itemup_ink = GetUpScreen.GetUpObj("インク(アイテム)");
        itemup_ink.AddShowEvent(() => TextWindowShow("ステージ12", "インク"));
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }
    
    /// <summary>
    /// Before clearing, the door needs the wire item held with its key-shaped view active, and then
    /// also the "服着た" flag. The first call that passes only marks the stage cleared and plays the
    /// unlock sound; later calls go to the base handler. Without the key-shaped wire, the tap goes
    /// to the door's own handler.
    /// </summary>
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if(!IsCleared)
        {
            if(Session.GetBoolean("ワイヤー(アイテム)") && upwires[1].IsActive)
            {
                if(!Session.GetBoolean("服着た"))
                {
                    TextWindowShow("ステージ12", "服を着ていない");
                    return;
                }
                else
                {
                    TextWindowShow("ステージ12", "出るとき");
                    GetItem.ItemUsed("ワイヤー(アイテム)");
                    IsCleared = true;
                    AudioController.Play("扉の鍵開ける");
                }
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

    public void OnGetInk()
    {
        iteminks.ForEach((itemink) => itemink.IsActive = false);

        GetItem.ItemGet("item_st_11_ink", "インク(アイテム)", true);
        GetUpScreen.Show("インク(アイテム)");
    }

    public void OnGetWire()
    {
        itemwire.IsActive = false;

        GetItem.ItemGet("item_st_11_wire_01", "ワイヤー(アイテム)", true);
        GetUpScreen.Show("ワイヤー(アイテム)");
    }

    /// <summary>
    /// Swaps the item texture at once. The view swap itself happens inside IWireEvent's fade, which
    /// also releases the lock taken here.
    /// </summary>
    public void OnWire()
    {
        GetUIManager.GetTextWindow.OnClose();

        GetItem.ItemTexChange("item_st_11_wire_02", "ワイヤー(アイテム)");
        
        EventLock(ToolBarType.All, true);
        StartCoroutine(IWireEvent());
    }

    IEnumerator IWireEvent()
    {
        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTexture(0);
        // The callback runs inside the fade transition, so the switch from the plain to the
        // key-shaped wire view takes place during the fade.
        yield return CameraFade.Trans(0.5f,0.25f, () =>
        {
            upwires[0].IsActive = false;
            upwires[1].IsActive = true;
        });
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowShow("ステージ12", "針金_鍵");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    public void OnGetClothes()
    {
        itemclothes.IsActive = false;

        GetItem.ItemGet("item_st_11_clothes_01", "服(アイテム)", true);
        GetUpScreen.Show("服(アイテム)");
    }

    public void OnClothes()
    {
        GetUIManager.GetTextWindow.OnClose();
        GetItem.ItemUsed("服(アイテム)");
        // This flag gates the door (the clothes description follows the dyed clothes instead), so it
        // must be set before the coroutine runs.
        Session.SetBoolean("服着た");

        EventLock(ToolBarType.All, true);
        StartCoroutine(IOnClothes());
    }

    /// <summary>
    /// Closes every up screen inside the fade and then shows the dressing text; the lock taken in
    /// OnClothes is released only after that text coroutine completes.
    /// </summary>
    IEnumerator IOnClothes()
    {
        yield return CameraFade.Trans(0.5f, () =>
        {
            GetUpScreen.AllClose(false);
            EventLock(ToolBarType.All, true);
        });
        yield return TextWindowShow("ステージ12", "服を着る");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    /// <summary>
    /// Swaps to the dyed texture first. IClothesinWater then shows the clothes view without its
    /// show event and fades the views, and IClothesTweenFinish releases the lock.
    /// </summary>
    void ClothesinWater()
    {
        GetUIManager.GetTextWindow.OnClose();
        EventLock(ToolBarType.All, true);
        GetItem.ItemTexChange("item_st_11_clothes_02", "服(アイテム)");
        StartCoroutine(IClothesinWater());
    }

    IEnumerator IClothesinWater()
    {
        yield return CoroutineCommon.Wait(0.25f);

        GetUpScreen.NoEventShow("服(アイテム)");

        yield return CoroutineCommon.Wait(0.5f);

        // Both alpha tweens start together, and only the finish of index 0 continues through
        // ClothesTweenFinish.
        upclothes.ForEach((upclothe) => upclothe.Play(TweenObjExtention.TweenerType.Alpha, true));
    }

    IEnumerator IWaterinInk()
    {
        yield return CoroutineCommon.Wait(0.25f);

        // Animates the basin water to the ink color and waits for it to end before the text
        // appears.
        yield return washbasin.GetWater.ColorChange(1, new Color().ColorFrom256RGB(40, 35, 65));

        yield return CoroutineCommon.Wait(0.25f);

        yield return TextWindowShow("ステージ12", "濁った水");

        yield return null;

        EventLock(ToolBarType.All, false);
    }

    void ClothesTweenFinish()
    {
        StartCoroutine(IClothesTweenFinish());
    }

    IEnumerator IClothesTweenFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        
        yield return TextWindowShow("ステージ12", "服_染める");
        yield return null;
        EventLock(ToolBarType.All, false);
        // Setting IsColl last makes the clothes show event choose the dyed text from now on.
        upclothes[1].IsColl = true;
    }

    public void OnMob()
    {
        TextWindowShow("ステージ12", "看守");
    }
}
