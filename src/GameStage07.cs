/*
 * Runs a stage with three bill items and a keypad. The bills come from the bed, and the bed object
 * is clickable only while the pillow is up. Using the skylight, or pressing the bills area, puts
 * the first held bill (A, then B, then C) onto the skylight view. Once no bill is held, pressing
 * and dragging moves the placed bill, kept inside the skylight's collider bounds. Entering the
 * sequence stored in answers on the Tenkey2DArrow sets IsCleared, after which EscapeDoorOpen falls
 * through to the base door opening.
 */
using UnityEngine;
using EscapeSystem;
using ObjReferenceInterface = EscapeSystem.ObjReferenceInterface;
using Tenkey.Texture2D;
using Tenkey.Extention;
using Tenkey;

using System.Collections;
using System.Collections.Generic;
//ステージ7のコントローラー
public class GameStage07 : BaseGameManager
{
    #region//変数定義------------------------------------------------------
    #region//ステージのオブジェクト
    IObjEvent itembill = null;
    UpObjEvent upskylight = null;
    List<IObjEvent> upbills = null;
    /// <summary>
    /// Half the sprite size of the first bill, measured once in IInit while setbillindex is 0, and
    /// used as the clamp margin for all three bills.
    /// </summary>
    Vector3 billtexel;
    IObjEvent tenkeyobj = null;
    Tenkey2DArrow tenkey = null;
    /// <summary>
    /// Keypad sequence that TenkeyCheck compares against, set in the constructor to 0,1,1,1,0.
    /// </summary>
    List<int> answers = null;
    #endregion

    #region//扉のオブジェクト以外

    #region//お札
    bool isbilldrag = false;
    /// <summary>
    /// Index into upbills of the bill currently on the skylight; SetBill writes it, and the drag
    /// handlers read it.
    /// </summary>
    int setbillindex = 0;
    /// <summary>
    /// offset is the bill position minus the press point, so dragging keeps the same grab point
    /// under the pointer.
    /// </summary>
    Vector3 tappoint, offset;
    #endregion
    #endregion
    #endregion

    public GameStage07()
    {
        upbills = new List<IObjEvent>();
        answers = new List<int>() { 0, 1, 1, 1, 0 };
    }
    #region//ステージ7方法------------------------------------------------
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
        itembill = GetBgObj.GetBgObjEvent("ベッド", "お札");
        upbills.Add(GetUpScreen.GetUpObjEvent("天窓", "お札A"));
        upbills.Add(GetUpScreen.GetUpObjEvent("天窓", "お札B"));
        upbills.Add(GetUpScreen.GetUpObjEvent("天窓", "お札C"));
        billtexel = upbills[setbillindex].GetTransform.GetComponentInChildren<SpriteRenderer>(true).bounds.size / 2;
        upskylight = GetUpScreen.GetUpObjEvent("天窓", "本体");
        ObjReferenceInterface.Bed bed = GetObjReference.GetInstance<ObjReferenceInterface.Bed>();
        // Toggles the pillow. The bill's collider is enabled through CoroutineCommon.Wait when the
        // pillow goes up, and disabled at once when it goes down.
        GetCommonMethod.SetEvent("枕", () =>
        {
            bed.PillowMove();
            if (bed.IsPillowUp)
            {
                CoroutineCommon.Wait(() => { itembill.IsColl = true; });
            }
            else itembill.IsColl = false;
        });
        UpObj upsky = GetUpScreen.GetUpObj("天窓");
        // Closing the skylight view hides every placed bill.
        upsky.SetCloseEvent(() =>
        {
            upbills.ForEach((upbill) =>
            {
                upbill.IsActive = false;
            });
        });
        ObjReferenceInterface.Skylight skylight = GetObjReference.GetInstance<ObjReferenceInterface.Skylight>();
        skylight.OnShow = () =>
        {
            GetUpScreen.Show("天窓");
            TextWindowShow("ステージ8", "窓");
        };
        tenkeyobj = GetBgObj.GetBgObjEvent("扉", "テンキー");
        tenkey = GetUpScreen.GetUpObjComponent<Tenkey2DArrow>("テンキー", string.Empty);
        tenkey.Init(new PushedKeyCheck(TenkeyCheck));
        UpObj upbill_a = GetUpScreen.GetUpObj("お札A(アイテム)");
        upbill_a.AddShowEvent(() => { TextWindowShow("ステージ8", "紙幣A"); });
        UpObj upbill_b = GetUpScreen.GetUpObj("お札B(アイテム)");
        upbill_b.AddShowEvent(() => { TextWindowShow("ステージ8", "紙幣B"); });
        UpObj upbill_c = GetUpScreen.GetUpObj("お札C(アイテム)");
        upbill_c.AddShowEvent(() => { TextWindowShow("ステージ8", "紙幣C"); });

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
            return;
        }
        base.EscapeDoorOpen();
    }
    #region//お札
    public void OnGetBill()
    {
        itembill.IsActive = false;
        GetItem.ItemGet("item_st_7_bill_01", "お札A(アイテム)", true);
        GetItem.ItemGet("item_st_7_bill_02", "お札B(アイテム)", true);
        GetItem.ItemGet("item_st_7_bill_03", "お札C(アイテム)", true);
        GetUpScreen.NoEventShow(false, "お札(アイテム)");
        TextWindowShow("ステージ8", "お札");
    }
    /// <summary>
    /// Checks A, B and C in that order and places only the first bill that is held.
    /// </summary>
    public void OnSkylight()
    {
        if (Session.GetBoolean("お札A(アイテム)", false))
        {
            SetBill(0);
            return;
        }
        if (Session.GetBoolean("お札B(アイテム)", false))
        {
            SetBill(1);
            return;
        }
        if (Session.GetBoolean("お札C(アイテム)", false))
            SetBill(2);
    }
    /// <summary>
    /// Hides all bills and moves them back to one fixed local position before showing the chosen
    /// one, so a newly placed bill always starts at the same spot.
    /// </summary>
    void SetBill(int index)
    {
        GetUIManager.GetTextWindow.OnClose();
        upbills.ForEach((upbill) =>
        {
            upbill.IsActive = false;
            upbill.GetTransform.localPosition = new Vector3(-0.03f, -1.02f, -0.01f);
        });
        setbillindex = index;
        upbills[setbillindex].IsActive = true;
        switch (setbillindex)
        {
            case 0:
                GetItem.ItemUsedToFrame(new string[] { "お札A(アイテム)" });
                break;
            case 1:
                GetItem.ItemUsedToFrame(new string[] { "お札B(アイテム)" });
                break;
            case 2:
                GetItem.ItemUsedToFrame(new string[] { "お札C(アイテム)" });
                break;
        }

    }
    /// <summary>
    /// While any bill item is still held, a press places it instead of starting a drag. Dragging
    /// begins only after all three have been placed, and it moves the bill last placed.
    /// </summary>
    public void OnBill_Down()
    {
        if (Session.GetBoolean("お札A(アイテム)", false))
        {
            SetBill(0);
            return;
        }
        if (Session.GetBoolean("お札B(アイテム)", false))
        {
            SetBill(1);
            return;
        }
        if (Session.GetBoolean("お札C(アイテム)", false))
        {
            SetBill(2);
            return;
        }
        if (isbilldrag) return;
        isbilldrag = true;
        tappoint = InputEventTrigger.UpTapPoint;
        offset = upbills[setbillindex].GetTransform.position - tappoint;
    }
    /// <summary>
    /// Clamps each axis so the bill's edge stays inside the skylight collider. For example, with a
    /// max x of 2.0, a half-width of 0.4 and a pos.x of 1.7, the test 1.7 + 0.4 &gt;= 2.0 holds and
    /// pos.x becomes 1.6.
    /// </summary>
    public void OnBill_Drag()
    {
        if (!isbilldrag) return;
        Vector3 pos = InputEventTrigger.UpTapPoint + offset;
        pos.z = upbills[setbillindex].GetTransform.position.z;
        Bounds upskybound = upskylight.GetColl2D.bounds;
        if (pos.x + billtexel.x >= upskybound.max.x)
        {
            pos.x = upskybound.max.x - billtexel.x;
        }
        else if (pos.x - billtexel.x <= upskybound.min.x)
        {
            pos.x = upskybound.min.x + billtexel.x;
        }
        if (pos.y + billtexel.y >= upskybound.max.y)
        {
            pos.y = upskybound.max.y - billtexel.y;
        }
        else if (pos.y - billtexel.y <= upskybound.min.y)
        {
            pos.y = upskybound.min.y + billtexel.y;
        }
        upbills[setbillindex].GetTransform.position = pos;
    }
    public void OnBill_Release()
    {
        isbilldrag = false;
    }
    #endregion
    #region//テンキー
    //テンキーの判定
    void TenkeyCheck(List<int> pushedkeys)
    {
        // On a match the keypad collider is disabled and IsCleared is set before the success
        // animation. The unlock sound, closing the views and the final unlock are chained through
        // nested waits after SuccessFull completes. On a mismatch, TenkeyErr runs.
        if (MyExtention.ListEqual(pushedkeys, answers))
        {
            tenkeyobj.IsColl = false;
            EventLock(UI.ToolBarType.All, true);
            IsCleared = true;
            tenkey.IsAnswer = true;
            tenkey.SuccessFull(() =>
            {
                CoroutineCommon.Wait(0.5f, () =>
                {
                    AudioController.Play("扉の鍵開ける");
                    GetUpScreen.AllClose(false);
                    EventLock(UI.ToolBarType.All, true);
                    CoroutineCommon.Wait(() =>
                    {
                        EventLock(UI.ToolBarType.All, false);
                    });
                });
            });
        }
        else tenkey.TenkeyErr();
    }
    #endregion
    #region//上画面操作
    public void OnUpTenkey()
    {
        GetUpScreen.Show("テンキー");
    }
    #endregion
    #endregion
}
