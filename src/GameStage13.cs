/*
 * Runs a stage of linked interactions. Turning the valve at least twice while the match is in the
 * pipe tweens it out and gives the match. Putting the match in the match box and dragging it
 * across a check area twice lights it, and using the lit match on the letter plays a tween that
 * sets "手紙炙った" for the letter's text. The door clears only when the tenkey input matches answers.
 * The three match pointer handlers share the drag state (isdrag, offset, dragcount, ishit), and
 * animated steps lock all toolbars until their coroutines finish.
 */
using UnityEngine;
using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using System.Collections;
using System.Collections.Generic;
using UI;
using GameExtention;

public class GameStage13 : BaseGameManager
{
    IObjEvent itemmatchbox;
    IObjEvent itemlatter;
    UpObjEvent upmatch;
    UpObjEvent upmatchfire;
    TweenObj tweenmatch;
    TweenObj tweenlatter;
    DragRotation valve;

    //マッチ
    List<Transform> upmatch_ranges = new List<Transform>();
    /// <summary>
    /// Area the touch must enter twice during a drag to light the match.
    /// </summary>
    Collider2D upmatch_check;

    //テンキー
    Tenkey.Texture2D.Tenkey2DSprite tenkey;
    /// <summary>
    /// Compared by ListEqual against the keys pushed on the tenkey.
    /// </summary>
    List<int> answers = new List<int>()
    {
        9,4,3
    };
    IObjEvent tenkeyobj;
    
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        itemmatchbox = GetUpScreen.GetUpObjEvent("ゴミ箱", "マッチ箱");
        itemlatter = GetBgObj.GetBgObjEvent("扉", "手紙");
        upmatch = GetUpScreen.GetUpObjEvent("マッチ箱(アイテム)", "マッチ棒");
        upmatchfire = GetUpScreen.GetUpObjEvent("マッチ箱(アイテム)", "マッチ棒火");

        var rangemarkers = GetUpScreen.GetUpObjEvent("マッチ箱(アイテム)", "マッチ棒範囲").GetTransform.GetAllChildren<Transform>(true);
        rangemarkers.ForEach((marker) => upmatch_ranges.Add(marker));
        upmatch_check = GetUpScreen.GetUpObjComponent<Collider2D>("マッチ箱(アイテム)", "マッチ棒チェック");

        tweenmatch = new TweenObj(GetUpScreen.GetUpObjEvent("配管", "マッチ棒"));
        tweenmatch.SetFinishEvent(TweenObjExtention.TweenerType.Position, MatchTweenFinish);
        valve = GetUpScreen.GetUpObjComponent<DragRotation>("配管", string.Empty);
        valve.OnRotationCheck = ValveRoteCheck;

        tweenlatter = new TweenObj(GetUpScreen.GetUpObjEvent("手紙(アイテム)", "通常"));
        tweenlatter.SetFinishEvent(TweenObjExtention.TweenerType.Alpha, LatterTweenFinish);
        
        tenkeyobj = GetBgObj.GetBgObjEvent("扉", "テンキー");
        tenkey = GetUpScreen.GetUpObjComponent<Tenkey.Texture2D.Tenkey2DSprite>("テンキー", string.Empty);
        tenkey.Init(TenkeyCheck);

        var itemup_match = GetUpScreen.GetUpObj("マッチ棒(アイテム)");
        itemup_match.AddShowEvent(() => TextWindowShow("ステージ13", "マッチ"));

        var itemup_matchfire = GetUpScreen.GetUpObj("マッチ棒火(アイテム)");
        itemup_matchfire.AddShowEvent(() => TextWindowShow("ステージ13", "火のついたマッチ"));

        var itemup_matchbox = GetUpScreen.GetUpObj("マッチ箱(アイテム)");
        itemup_matchbox.AddShowEvent(() => TextWindowShow("ステージ13", "マッチ箱"));

        var itemup_latter = GetUpScreen.GetUpObj("手紙(アイテム)");
        itemup_latter.AddShowEvent(() =>
        {
            string key = Session.GetBoolean("手紙炙った") ? "炙った手紙" : "手紙";
            TextWindowShow("ステージ13",  key);
        });

        Piping piping = GetObjReference.GetInstance<Piping>();
        piping.OnShow = () =>
        {
            // Chooses the text by whether the match is still in the pipe.
            string key = tweenmatch.IsActive ? "バルブ_マッチ有" : "バルブ_マッチ無";
            TextWindowShow("ステージ13", key);
        };

        TrashBox trashbox = GetObjReference.GetInstance<TrashBox>();
        trashbox.OnShow = () =>
        {
            trashbox.OnUpTrashBox();
            string key = !itemmatchbox.IsActive ? "ゴミ箱" : "ゴミ箱_マッチ箱";
            TextWindowShow("ステージ13",key);
        }; 
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }
    
    /// <summary>
    /// Only TenkeyCheck sets IsCleared. Until then the tap goes to the door's own handler, and
    /// afterwards to the base handler.
    /// </summary>
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if(!IsCleared)
        {
            GetEscapeDoor.OnTap();
            return;
        }
        else
        {
            base.EscapeDoorOpen(true);
        }
    }

    public void OnGetMatchBox()
    {
        itemmatchbox.IsActive = false;

        GetItem.ItemGet("item_st_13_match_box", "マッチ箱(アイテム)", true);
        GetUpScreen.Show("マッチ箱(アイテム)");
    }

    /// <summary>
    /// OnMatchBox and OnMatch cover both orders of combining the match and the box. Each consumes
    /// the match item, removes its view and activates the draggable match inside the box view;
    /// OnMatch also opens the box view.
    /// </summary>
    public void OnMatchBox()
    {
        if(!Session.GetBoolean("マッチ棒(アイテム)")) return;

        GetUIManager.GetTextWindow.OnClose();
        GetItem.ItemUsed("マッチ棒(アイテム)");
        GetUpScreen.RemoveUpObj("マッチ棒(アイテム)");
        upmatch.IsActive = true;
    }

    public void OnMatch()
    {
        if(!Session.GetBoolean("マッチ箱(アイテム)")) return;

        GetItem.ItemUsed("マッチ棒(アイテム)");
        upmatch.IsActive = true;

        GetUpScreen.NoEventShow("マッチ箱(アイテム)");
        GetUpScreen.RemoveUpObj("マッチ棒(アイテム)");
    }

    public void OnGetLatter()
    {
        itemlatter.IsActive = false;

        GetItem.ItemGet("item_st_13_letter_01", "手紙(アイテム)", true);
        GetUpScreen.Show("手紙(アイテム)");
    }

    /// <summary>
    /// The letter and the lit match can be used on each other in either order, and both routes lead
    /// to LaterIgnited.
    /// </summary>
    public void OnLatter()
    {
        if(!Session.GetBoolean("マッチ棒火(アイテム)")) return;

        LaterIgnited();
    }

    public void OnMatchFire()
    {
        if(!Session.GetBoolean("手紙(アイテム)")) return;

        LaterIgnited();
    }

    /// <summary>
    /// Consumes the lit match, shows the letter without its show event, swaps to the scorched
    /// texture and fades it. The lock is released after the text in ILatterTweenFinish.
    /// </summary>
    void LaterIgnited()
    {
        GetUIManager.GetTextWindow.OnClose();
        GetItem.ItemUsed("マッチ棒火(アイテム)");
        GetUpScreen.NoEventShow("手紙(アイテム)");
        GetUpScreen.RemoveUpObj("マッチ棒火(アイテム)");

        EventLock(ToolBarType.All, true);

        GetItem.ItemTexChange("item_st_13_letter_02", "手紙(アイテム)");
        tweenlatter.Play(TweenObjExtention.TweenerType.Alpha, true);
    }

    void LatterTweenFinish()
    {
        // Sets the flag before the text so that later views of the letter use the scorched text.
        Session.SetBoolean("手紙炙った");
        StartCoroutine(ILatterTweenFinish());
    }

    IEnumerator ILatterTweenFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowShow("ステージ13", "手紙を炙る");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    /// <summary>
    /// Runs only once the count reaches 2 or more, while the match is still in the pipe and the
    /// flag is unset. Setting the flag at once stops later rotation callbacks from replaying the
    /// tween: a count of 1 does nothing, and 2 starts it.
    /// </summary>
    void ValveRoteCheck(int count)
    {
        if(count >= 2 && tweenmatch.IsActive && !Session.GetBoolean("バルブゲット"))
        {
            GetUIManager.GetTextWindow.OnClose();

            Session.SetBoolean("バルブゲット");
            EventLock(ToolBarType.All, true);
            tweenmatch.Play(TweenObjExtention.TweenerType.Position, true);
        }
    }

    void MatchTweenFinish()
    {
        StartCoroutine(IMatchTweenFinish());
    }

    IEnumerator IMatchTweenFinish()
    {
        CameraFade.IsLoadingTextShow = false;
        CameraFade.SetFadeTexture(0);
        // Hides the pipe match and gives the match item inside the fade, then shows its text.
        yield return CameraFade.Trans(0.5f,0.25f, () =>
        {
            tweenmatch.IsActive = false;

            GetItem.ItemGet("item_st_13_match_01", "マッチ棒(アイテム)", true);
            GetUpScreen.NoEventShow("マッチ棒(アイテム)");
        });
        
        yield return TextWindowShow("ステージ13", "マッチ");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    public void OnUpTenkey()
    {
        GetUpScreen.Show("テンキー");
    }

    /// <summary>
    /// On a match, the door object's collider is turned off and the stage is marked cleared before
    /// the success animation. After that animation and a 0.5 wait, the sound plays, the up screens
    /// close and the lock is dropped through CoroutineCommon.Wait's callback. A wrong input shows
    /// the tenkey error.
    /// </summary>
    void TenkeyCheck(List<int> pushedkeys)
    {
        if(pushedkeys.ListEqual(answers))
        {
            tenkeyobj.IsColl = false;
            EventLock(ToolBarType.All, true);
            IsCleared = true;

            tenkey.IsAnswer = true;
            tenkey.SuccessFull(() =>
            {
                CoroutineCommon.Wait(0.5f, () =>
                {
                    AudioController.Play("扉の鍵開ける");
                    GetUpScreen.AllClose(false);
                    EventLock(ToolBarType.All, true);
                    
                    CoroutineCommon.Wait(()=> EventLock(ToolBarType.All, false));
                });
            });
            
        }
        else
        {
            tenkey.TenkeyErr();
        }
    }

    Vector3 offset;

    /// <summary>
    /// Ignores a new press while a drag is already running. It stores the offset from the touch to
    /// the match so the match does not jump under the finger.
    /// </summary>
    public void OnMatchDown()
    {
        if(isdrag) return;
        isdrag = true;

        offset = upmatch.Position - InputEventTrigger.UpTapPoint;
    }

    int dragcount;
    bool ishit;
    public void OnMatchDrag()
    {
        if(!isdrag) return;

        // Only x follows the finger while y and z stay fixed, and x is clamped to the two range
        // markers. For example, with bounds at x = -1 and 1, a point at 1.5 becomes 1.
        var point = InputEventTrigger.UpTapPoint + offset;
        point.y = upmatch.Position.y;
        point.z = upmatch.Position.z;

        if(upmatch_ranges[0].position.x >= point.x)
        {
            point.x = upmatch_ranges[0].position.x;
        }
        else if(upmatch_ranges[1].position.x <= point.x)
        {
            point.x = upmatch_ranges[1].position.x;
        }

        // Counts entries into the check area. ishit latches while the touch stays inside, so
        // dragcount rises only when the touch enters again after leaving. The test uses the raw
        // touch point, not the clamped match position.
        if(upmatch_check.bounds.Point2DContains(InputEventTrigger.UpTapPoint) && !ishit)
        {
            ishit = true;
            dragcount ++;
        }
        else if(!upmatch_check.bounds.Point2DContains(InputEventTrigger.UpTapPoint))
        {
            ishit = false;
        }

        upmatch.Position = point;

        // On the second entry, the box is consumed, the lit match item is given, and the lit view
        // is placed where the plain match ended.
        if(dragcount >= 2)
        {
            AudioController.Play("st_13_マッチ");

            EventLock(ToolBarType.All, true);
            GetItem.ItemUsed("マッチ箱(アイテム)");
            GetItem.ItemGet("item_st_13_match_02", "マッチ棒火(アイテム)", true);
            upmatch.IsActive = false;

            upmatchfire.Position = upmatch.Position;
            upmatchfire.IsActive = true;

            StartCoroutine(MatchIgnition());
        }
    }

    /// <summary>
    /// After a 0.5 wait, shows the lit match view, removes the box view and shows the text before
    /// unlocking.
    /// </summary>
    IEnumerator MatchIgnition()
    {
        yield return CoroutineCommon.Wait(0.5f);

        GetUpScreen.NoEventShow("マッチ棒火(アイテム)");
        GetUpScreen.RemoveUpObj("マッチ箱(アイテム)");

        yield return TextWindowShow("ステージ13", "火をつけた");
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    /// <summary>
    /// Set by OnMatchDown and cleared on release, so OnMatchDrag only moves the match between a
    /// press and its release.
    /// </summary>
    bool isdrag;
    public void OnMatchRelease()
    {
        isdrag = false;
    }
}
