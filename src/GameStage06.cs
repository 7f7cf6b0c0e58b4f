/*
 * Runs a stage in which items are collected, two of them are combined, and the result opens the
 * escape door. IInit fills every object list and registers the show events, so the handlers and
 * Update depend on it having finished; Update does nothing until IsInit is set. The shard item
 * turns the cloth into its alternate state, and the rope and stone are merged by IItemSynthesis.
 * Showing the skylight while holding the merged rope places a rope in the background, and dragging
 * that rope down to its lower bound grants the key. EscapeDoorOpen then uses the key to set
 * IsCleared.
 */
using UnityEngine;
using EscapeSystem;
using ObjReferenceInterface = EscapeSystem.ObjReferenceInterface;
using System;

using System.Collections;
using System.Collections.Generic;
//ステージ6のコントローラー
public class GameStage06 : BaseGameManager
{
    #region//変数定義------------------------------------------------------

    #region//ステージのオブジェクト
    /// <summary>
    /// Enabled when the rope is placed in the background and disabled again once the rope reaches
    /// its lower bound.
    /// </summary>
    [SerializeField] Collider2D maskcoll2d;
    /// <summary>
    /// Index 0 is the cloth and index 1 its replacement; OnCloth hides index 0 and shows index 1 in
    /// both lists.
    /// </summary>
    List<IObjEvent> bgcloths = new List<IObjEvent>();
    List<IObjEvent> upcloths = new List<IObjEvent>();
    /// <summary>
    /// Pickup objects; each is hidden by its matching OnGet handler.
    /// </summary>
    IObjEvent itemdebris = null, itemrope = null, itemstone = null;
    /// <summary>
    /// Index 0 is the plain rope and index 1 the combined rope; the skylight check and the rope
    /// item's text both read index 1.
    /// </summary>
    List<IObjEvent> upropes = new List<IObjEvent>();
    IObjEvent bgrope = null;
    /// <summary>
    /// Children of the bound object in child order: the direction from index 0 to index 1 is the
    /// drag direction, and index 1 is the stopping point.
    /// </summary>
    List<Transform> targetposs = new List<Transform>();
    #endregion
    #region//扉のオブジェクト以外

    #region//アイテム操作
    bool isarticle = false;
    #endregion

    #region//ロープ
    /// <summary>
    /// Set by OnRopeDown and cleared by OnRopeRelease; while it is true, Update moves the rope each
    /// frame. tappoint holds the last pointer position that was accepted as a drag step.
    /// </summary>
    bool isbgropedown = false;
    Vector3 targetdir = Vector3.zero, tappoint;
    #endregion
    #endregion
    #endregion

    #region//ステージ6方法------------------------------------------------
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
        itemdebris = GetUpScreen.GetUpObjEvent("ゴミ箱", "破片");
        itemrope = GetUpScreen.GetUpObjEvent("ベッド", "ロープ");
        itemstone = GetUpScreen.GetUpObjEvent("壁の穴", "石");
        bgcloths.Add(GetBgObj.GetBgObjEvent("ベッド", "布"));
        bgcloths.Add(GetBgObj.GetBgObjEvent("ベッド", "穴"));
        upcloths.Add(GetUpScreen.GetUpObjEvent("ベッド", "布"));
        upcloths.Add(GetUpScreen.GetUpObjEvent("ベッド", "ロープ"));
        bgrope = GetBgObj.GetBgObjEvent("机", "ロープ");
        upropes.Add(GetUpScreen.GetUpObjEvent("ロープ(アイテム)", "本体"));
        upropes.Add(GetUpScreen.GetUpObjEvent("ロープ(アイテム)", "石付き"));
        //天窓開けた時のイベント
        ObjReferenceInterface.Skylight skylight = GetObjReference.GetInstance<ObjReferenceInterface.Skylight>();

        // The rope is used only when the combined variant is active and the rope item is still
        // held, so showing the skylight with the plain rope does nothing.
        skylight.OnShow = () =>
        {
            if (upropes[1].IsActive && Session.GetBoolean("ロープ(アイテム)", false))
            {
                GetUIManager.GetTextWindow.OnClose();
                EventLock(UI.ToolBarType.All, true);
                StartCoroutine(IRopeUse());
            }

        };
        Transform bgroptarget = GetBgObj.GetBgObjEvent("机", "ロープ上下限").CacheTransform;


        // At least two children are required, because targetposs[0] and targetposs[1] are indexed
        // directly below.
        for (int i = 0; i < bgroptarget.childCount; i++)
        {
            targetposs.Add(bgroptarget.GetChild(i));

        }
        // For example, children at (0,1,0) and (0,-1,0) give (0,-2,0), which normalizes to
        // (0,-1,0), so the rope moves straight down.
        targetdir = targetposs[1].position - targetposs[0].position;
        targetdir.Normalize();
        UpObj upkey = GetUpScreen.GetUpObj("牢屋の鍵(アイテム)");
        upkey.SetShowEvent(() => TextWindowShow("ステージ7", "鍵"));
        UpObj updebris = GetUpScreen.GetUpObj("破片(アイテム)");
        updebris.AddShowEvent(() => TextWindowShow("ステージ7", "ガラス"));
        UpObj uprope = GetUpScreen.GetUpObj("ロープ(アイテム)");
        uprope.AddShowEvent(() =>
        {
            string str = !upropes[1].IsActive ? "ロープ" : "レンガとロープ";
            TextWindowShow("ステージ7", str);
        });
        UpObj upstone = GetUpScreen.GetUpObj("石(アイテム)");
        upstone.AddShowEvent(() => TextWindowShow("ステージ7", "レンガ"));
        ObjReferenceInterface.TrashBox trashbox = GetObjReference.GetInstance<ObjReferenceInterface.TrashBox>();

        trashbox.OnShow = () =>
        {
            string str = !itemdebris.IsActive ? "ゴミ箱" : "何かある";
            TextWindowShow("ステージ7", str);
        };
    }
    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());

    }
    /// <summary>
    /// Before clearing, a tap with the key only consumes it and plays the unlock sound, then
    /// returns; the base door opening runs on the next tap. Without the key, the door's own tap
    /// event runs.
    /// </summary>
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if (!IsCleared)
        {
            if (Session.GetBoolean("牢屋の鍵(アイテム)", false))
            {
                GetItem.ItemUsed(new string[] { "牢屋の鍵(アイテム)" });
                IsCleared = true;
                AudioController.Play("扉の鍵開ける");
            }
            else GetEscapeDoor.OnTap();
            return;
        }
        base.EscapeDoorOpen();

    }
    #region//ゴミ箱
    public void OnGetDebris()
    {
        itemdebris.IsActive = false;
        GetItem.ItemGet("item_st_6_glass", "破片(アイテム)", true);
        GetUpScreen.Show("破片(アイテム)");
    }
    /// <summary>
    /// Does nothing unless the shard item is held, and consumes the shard.
    /// </summary>
    public void OnCloth()
    {
        #region//除去
        if (!Session.GetBoolean("破片(アイテム)", false))
            return;
        #endregion
        GetUIManager.GetTextWindow.OnClose();
        GetItem.ItemUsed(new string[] { "破片(アイテム)" });
        bgcloths[0].IsActive = false;
        bgcloths[1].IsActive = true;
        upcloths[0].IsActive = false;
        upcloths[1].IsActive = true;
    }
    #endregion
    #region//ロープ
    public void OnGetRope()
    {
        itemrope.IsActive = false;
        GetItem.ItemGet("item_st_6_rope_01", "ロープ(アイテム)", true);
        GetUpScreen.Show("ロープ(アイテム)");
    }
    #endregion
    #region//石
    public void OnGetStone()
    {
        itemstone.IsActive = false;
        GetItem.ItemGet("item_st_6_stone", "石(アイテム)", true);
        GetUpScreen.Show("石(アイテム)");
    }
    #endregion
    #region//ロープと石を組み合わせ
    /// <summary>
    /// OnRope and OnStone each require the other item, so the merge starts from whichever of the
    /// two is used on the other.
    /// </summary>
    public void OnRope()
    {
        #region//除去
        if (!Session.GetBoolean("石(アイテム)", false))
            return;
        #endregion
        ItemSynthesis();
    }
    public void OnStone()
    {
        #region//除去
        if (!Session.GetBoolean("ロープ(アイテム)", false))
            return;
        #endregion
        ItemSynthesis();
    }
    void ItemSynthesis()
    {
        GetUIManager.GetTextWindow.OnClose();
        StartCoroutine(IItemSynthesis());
    }
    /// <summary>
    /// Input is locked for the whole sequence. Inside the fade callback the stone is consumed, the
    /// rope item's texture is swapped and the combined rope variant is activated, and input is
    /// released only after the text window finishes.
    /// </summary>
    IEnumerator IItemSynthesis()
    {
        EventLock(UI.ToolBarType.All, true);
        //暗転解放
        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTexture(0);
        yield return CameraFade.Trans(0.5f, 0.25f, () =>
        {
            GetItem.ItemUsed(new string[] { "石(アイテム)" });
            GetItem.ItemTexChange("item_st_6_rope_02", "ロープ(アイテム)");
            upropes[0].IsActive = false;
            upropes[1].IsActive = true;
            GetUpScreen.NoEventShow("ロープ(アイテム)");
            GetUpScreen.RemoveUpObj(new string[] { "石(アイテム)" });
        });
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowShow("ステージ7", "レンガとロープ");
        yield return null;
        EventLock(UI.ToolBarType.All, false);
    }

    #endregion
    #region//牢屋の鍵
    void OnGetKey()
    {
        GetItem.ItemGet("item_st_1_key", "牢屋の鍵(アイテム)", true);
        GetUpScreen.NoEventShow("牢屋の鍵(アイテム)");
    }
    #endregion
    #region//天窓
    /// <summary>
    /// Consumes the rope, then enables the mask collider and the background rope so that RopeDrag
    /// can start; the skylight handler has already locked the toolbar, and this coroutine unlocks
    /// it.
    /// </summary>
    IEnumerator IRopeUse()
    {
        GetItem.ItemUsed(new string[] { "ロープ(アイテム)" });
        maskcoll2d.enabled = true;
        bgrope.IsActive = true;
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowShow("ステージ7", "ロープ_外に使用");
        yield return null;
        EventLock(UI.ToolBarType.All, false);

    }
    /// <summary>
    /// The pointer position at press time becomes the reference for the first drag step.
    /// </summary>
    public void OnRopeDown()
    {

        if (isbgropedown)
            return;
        isbgropedown = true;
        tappoint = InputEventTrigger.BgTapPoint;
    }
    public void OnRopeDrag()
    {

    }
    /// <summary>
    /// A step is taken only when the pointer has moved within about 25.8 degrees of targetdir (dot
    /// product of at least 0.9). The rope then advances targetdir times deltaTime, so at 60 fps it
    /// moves about 0.017 units per frame. Because tappoint is updated only on an accepted step,
    /// later directions are measured from that point.
    /// </summary>
    void RopeDrag()
    {
        bool isdone = false;
        Vector3 pos = bgrope.GetTransform.position;
        Vector3 dir = InputEventTrigger.BgTapPoint - tappoint;
        dir.Normalize();
        if (Vector3.Dot(dir, targetdir) >= 0.9f)
        {
            tappoint = InputEventTrigger.BgTapPoint;
            pos += targetdir * Time.deltaTime;
        }
        // pos.x is held at the lower bound's x value, and reaching the bound's y value ends the
        // drag.
        if (pos.x <= targetposs[1].position.x)
            pos.x = targetposs[1].position.x;
        if (pos.y <= targetposs[1].position.y)
        {
            isdone = true;
            pos.y = targetposs[1].position.y;
        }
        pos.z = bgrope.GetTransform.position.z;
        bgrope.GetTransform.position = pos;
        // Turning off the rope's collider stops Update from calling RopeDrag again, so this
        // completion runs once.
        if (isdone)
        {
            maskcoll2d.enabled = false;
            bgrope.IsColl = false;
            GetUIManager.GetTextWindow.OnClose();
            EventLock(UI.ToolBarType.All, true);
            CoroutineCommon.Wait(0.5f, () =>
            {
                bgrope.IsActive = false;
                OnGetKey();
                CoroutineCommon.Wait(() =>
                {
                    EventLock(UI.ToolBarType.All, false);
                });
            });
        }
    }
    /// <summary>
    /// Runs RopeDrag only while the pointer is held and the rope's collider is on.
    /// </summary>
    protected override void Update()
    {

        if (!IsInit) return;
        base.Update();
        if (isbgropedown)
        {
            if (bgrope.IsColl)
                RopeDrag();
        }
    }
    /// <summary>
    /// Waits, hides the rope, grants the key, shows the key text and then unlocks the toolbar.
    /// </summary>
    IEnumerator IGetKey()
    {
        yield return CoroutineCommon.Wait(0.5f);
        bgrope.IsActive = false;
        OnGetKey();
        yield return TextWindowShow("ステージ7", "鍵");
        yield return null;
        EventLock(UI.ToolBarType.All, false);

    }
    public void OnRopeRelease()
    {
        isbgropedown = false;

    }
    #endregion

    #endregion
}
