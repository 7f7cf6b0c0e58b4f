/*
 * Runs one escape-room stage in which the player collects newspapers, a parcel and a cutter, cuts
 * newspaper pieces once the cutter lever is pushed aside, turns an ornament in a set sequence to
 * reveal a jail key, and uses that key on the exit door. IInit looks up the scene objects by
 * parent and child names and registers show and close events; the public On... methods are tap
 * handlers that switch those objects' IsActive and IsColl flags and move items in and out of the
 * inventory through GetItem. Progress lives in Session booleans such as "正解" and the item flags,
 * plus per-instance fields for the turn history, the lever drag offset and the newspaper laid on
 * the wrapping paper. Cutting and turning lock the whole toolbar with EventLock and release it
 * only when their tween or coroutine ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using EscapeSystem;
using GameExtention;
using UI;

public class GameStage19 : BaseGameManager
{
    // 牢屋の鍵
    IObjEvent itemkey = null;
    // 新聞
    List<IObjEvent> itemnewspapers = new List<IObjEvent>();
    // 小包
    List<IObjEvent> itemparcels = new List<IObjEvent>();
    // カッター
    IObjEvent itemcutter = null;
    // 新聞切り抜き
    List<List<TweenObj>> upcutouts = new List<List<TweenObj>>();
    // カッター
    List<IObjEvent> upcutters = new List<IObjEvent>();
    // カッターレバー
    UpObjEvent cutterlever = null;
    // カッター暗号
    UpObjEvent cuttercipher = null;
    /// <summary>
    /// Markers taken from the children of "移動範囲"; OnCutterLeverDrag treats index 0 as the left
    /// limit, 1 as the right limit and 2 as the point that enables the cipher, so their child order
    /// matters.
    /// </summary>
    List<Transform> leverranges = new List<Transform>();
    // 置物
    List<IObjEvent> upornaments = new List<IObjEvent>();
    // 置物回転用
    SpriteRenderer upornament_rote = null;
    // 置物の答え
    List<int> turncounts = new List<int>();
    /// <summary>
    /// Expected turn sequence, with 1 for a right turn and 0 for a left turn: right, left, right,
    /// right, left.
    /// </summary>
    List<int> answers = new List<int>() { 1, 0, 1,1,0 };
    // 小包_新聞
    List<IObjEvent> upparcel_newspapers = new List<IObjEvent>();
    /// <summary>
    /// Wrapping paper in the background and in the up screen; both are shown together when the
    /// parcel is opened.
    /// </summary>
    List<IObjEvent> upparcelpapers = new List<IObjEvent>();
    /// <summary>
    /// Indexed [newspaper][piece] in parallel with upcutouts, so cutting a piece hides the matching
    /// piece drawn on the wrapping paper.
    /// </summary>
    List<List<IObjEvent>> upparcel_cutouts = new List<List<IObjEvent>>();
    // オフセット
    Vector3 offset;
    /// <summary>
    /// Title and image of the newspaper now lying on the wrapping paper, kept so it can be returned
    /// to the inventory; an empty string means nothing is placed.
    /// </summary>
    string previtemtag = string.Empty;
    string previtemname = string.Empty;

    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
        itemnewspapers.Add(GetBgObj.GetBgObjEvent("扉", "新聞"));
        itemnewspapers.Add(GetBgObj.GetBgObjEvent("ベッド", "新聞"));
        itemnewspapers.Add(GetUpScreen.GetUpObjEvent("ベッド", "新聞"));
        itemparcels.Add(GetBgObj.GetBgObjEvent("机", "小包"));
        itemparcels.Add(GetUpScreen.GetUpObjEvent("机", "小包"));
        itemcutter = GetUpScreen.GetUpObjEvent("トイレタンク", "カッター");
        itemkey = GetUpScreen.GetUpObjEvent("置物(アイテム)", "牢屋の鍵");
        List<TweenObj> newspaer_a = new List<TweenObj>();
        newspaer_a.Add(new TweenObj(GetUpScreen.GetUpObjEvent("新聞A(アイテム)", "1")));
        newspaer_a.Add(new TweenObj(GetUpScreen.GetUpObjEvent("新聞A(アイテム)", "2")));
        upcutouts.Add(newspaer_a);
        List<TweenObj> newspaer_b = new List<TweenObj>();
        newspaer_b.Add(new TweenObj(GetUpScreen.GetUpObjEvent("新聞B(アイテム)", "1")));
        newspaer_b.Add(new TweenObj(GetUpScreen.GetUpObjEvent("新聞B(アイテム)", "2")));
        upcutouts.Add(newspaer_b);
        List<TweenObj> newspaer_c = new List<TweenObj>();
        newspaer_c.Add(new TweenObj(GetUpScreen.GetUpObjEvent("新聞C(アイテム)", "1")));
        upcutouts.Add(newspaer_c);
        // Each cutout gets the same alpha-finish callback, which is what releases the toolbar lock
        // taken in NewsPaperCutout.
        for (int i = 0; i < upcutouts.Count; i++)
        {
            for (int j = 0; j < upcutouts[i].Count; j++)
            {
                upcutouts[i][j].SetFinishEvent(TweenObjExtention.TweenerType.Alpha, CutoutTweenFinish);
            }
        }
        upcutters.Add(GetUpScreen.GetUpObjEvent("カッター(アイテム)", "袋"));
        upcutters.Add(GetUpScreen.GetUpObjEvent("カッター(アイテム)", "部品"));
        cutterlever = GetUpScreen.GetUpObjEvent("カッター(アイテム)", "レバー");
        cuttercipher = GetUpScreen.GetUpObjEvent("カッター(アイテム)", "暗号");
        List<Transform> rangemarkers = GetUpScreen.GetUpObjEvent("カッター(アイテム)", "移動範囲").CacheTransform.GetAllChildren<Transform>(true);
        for(int i = 0; i < rangemarkers.Count; i++)
        {
            leverranges.Add(rangemarkers[i]);
        }
        UpObj uporanment = GetUpScreen.GetUpObj("置物(アイテム)");
        // Closing the ornament view discards a partly entered turn sequence, so reopening it
        // starts a new attempt.
        uporanment.SetCloseEvent(() =>
        {
            turncounts.Clear();
        });
        upornaments.Add(uporanment.GetUpObjEvent("上"));
        upornaments.Add(uporanment.GetUpObjEvent("上_回転"));
        // Sprite of the turning overlay; IOrnamentRote flips it horizontally to show a left turn.
        upornament_rote = upornaments[1].GetObjComponent<SpriteRenderer>();
        UpObj upparcelpaper = GetUpScreen.GetUpObj("包み紙");
        upparcelpaper.SetCloseEvent(ParcelPaperCloseEvent);
        upparcel_newspapers.Add(upparcelpaper.GetUpObjEvent("新聞A"));
        upparcel_newspapers.Add(upparcelpaper.GetUpObjEvent("新聞B"));
        upparcel_newspapers.Add(upparcelpaper.GetUpObjEvent("新聞C"));
        upparcelpapers.Add(GetBgObj.GetBgObjEvent("机", "包み紙"));
        upparcelpapers.Add(GetUpScreen.GetUpObjEvent("机", "包み紙"));
        List<IObjEvent> cutout_a = new List<IObjEvent>();
        cutout_a.Add(upparcelpaper.GetUpObjEvent("新聞A_1"));
        cutout_a.Add(upparcelpaper.GetUpObjEvent("新聞A_2"));
        upparcel_cutouts.Add(cutout_a);
        List<IObjEvent> cutout_b = new List<IObjEvent>();
        cutout_b.Add(upparcelpaper.GetUpObjEvent("新聞B_1"));
        cutout_b.Add(upparcelpaper.GetUpObjEvent("新聞B_2"));
        upparcel_cutouts.Add(cutout_b);
        List<IObjEvent> cutout_c = new List<IObjEvent>();
        cutout_c.Add(upparcelpaper.GetUpObjEvent("新聞C_1"));
        upparcel_cutouts.Add(cutout_c);

        // ============ アイテム画像 ===============
        // 鍵のタイトル
        UpObj itemup_key = GetUpScreen.GetUpObj("牢屋の鍵(アイテム)");
        itemup_key.SetShowEvent(() =>
        {
            TextWindowShow(SceneMerge.GetActiveSceneID("ステージ"), "鍵");
        });
        // 新聞A
        UpObj itemup_newspaper_1 = GetUpScreen.GetUpObj("新聞A(アイテム)");
        itemup_newspaper_1.AddShowEvent(() =>
        {
            TextWindowShow("ステージ19", "新聞_1");
        });
        // 新聞B
        UpObj itemup_newspaper_2 = GetUpScreen.GetUpObj("新聞B(アイテム)");
        itemup_newspaper_2.AddShowEvent(() =>
        {
            TextWindowShow("ステージ19", "新聞_2");
        });
        // 新聞C
        UpObj itemup_newspaper_3 = GetUpScreen.GetUpObj("新聞C(アイテム)");
        itemup_newspaper_3.AddShowEvent(() =>
        {
            TextWindowShow("ステージ19", "新聞_3");
        });
        // 置物
        UpObj itemup_ornament = GetUpScreen.GetUpObj("置物(アイテム)");
        itemup_ornament.AddShowEvent(() =>
        {
            // The text depends on whether the turn puzzle has already been solved.
            string sentence = Session.GetBoolean("正解", false) ? "置物_開いた時" : "置物";
            TextWindowShow("ステージ19", sentence);
        });
        // カッター
        UpObj itemup_cutter = GetUpScreen.GetUpObj("カッター(アイテム)");
        itemup_cutter.AddShowEvent(() =>
        {
            // upcutters[0] is the bag; once OnCutterPack hides it, the plain cutter text is shown.
            string sentence = !upcutters[0].IsActive ? "カッター" : "袋に入ったカッター";
            TextWindowShow("ステージ19", sentence);
        });
        // 小包
        UpObj itemup_parcelpaper = GetUpScreen.GetUpObj("小包(アイテム)");
        itemup_parcelpaper.AddShowEvent(() =>
        {
            TextWindowShow("ステージ19", "紙で包まれた置物");
        });
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    /// <summary>
    /// With the key held, the first call uses up the key, marks the stage cleared and plays the
    /// unlock sound without opening the door; only a later call reaches the base door opening.
    /// Without the key, the tap goes to the door's own handler.
    /// </summary>
    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if (IsCleared == false)
        {
            if (Session.GetBoolean("牢屋の鍵(アイテム)", false))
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

    #region 鍵の取得処理
    /// <summary>
    /// Newspaper A is taken from the door and shown enlarged right away.
    /// </summary>
    public void OnGetNewsPaer_A()
    {
        itemnewspapers[0].IsActive = false;
        GetItem.ItemGet("item_st_19_news_01", "新聞A(アイテム)");
        GetUpScreen.Show("新聞A(アイテム)");
    }
    /// <summary>
    /// B and C are picked up together from the bed, so both bed copies (background and up screen)
    /// are hidden.
    /// </summary>
    public void OnGetNewsPaer_BC()
    {
        itemnewspapers[1].IsActive = false;
        itemnewspapers[2].IsActive = false;
        GetItem.ItemGet("item_st_19_news_02", "新聞B(アイテム)");
        GetItem.ItemGet("item_st_19_news_03", "新聞C(アイテム)");
        GetUpScreen.NoEventShow("新聞BC");
        TextWindowShow("ステージ19", "新聞");
    }
    #endregion

    #region 新聞切り抜き
    public void OnNewsPaper_A_1()
    {
        NewsPaperCutout(0, 0);
    }
    public void OnNewsPaper_A_2()
    {
        NewsPaperCutout(0, 1);
    }
    public void OnNewsPaper_B_1()
    {
        NewsPaperCutout(1, 0);
    }
    public void OnNewsPaper_B_2()
    {
        NewsPaperCutout(1, 1);
    }
    public void OnNewsPaper_C_1()
    {
        NewsPaperCutout(2, 0);
    }
    /// <summary>
    /// Cutting needs the cutter item in the Session and the lever's collider turned off, which
    /// OnCutterLeverDrag does once the lever reaches the left limit. The piece loses its collider
    /// so it cannot be cut twice, and the toolbar stays locked until its alpha tween ends. For
    /// example, OnNewsPaper_B_2 calls this with (1, 1), hiding the second B piece on the wrapping
    /// paper and animating the second piece of newspaper B.
    /// </summary>
    private void NewsPaperCutout(int index, int cutout_index)
    {
        if (Session.GetBoolean("カッター(アイテム)") == false || cutterlever.IsColl == true)
        {
            return;
        }
        GetUIManager.GetTextWindow.OnClose();
        AudioController.Play("st_19_21_pageめくる_切る");
        EventLock(ToolBarType.All, true);
        upparcel_cutouts[index][cutout_index].IsActive = false;
        upcutouts[index][cutout_index].IsColl = false;
        upcutouts[index][cutout_index].Play(TweenObjExtention.TweenerType.Position | TweenObjExtention.TweenerType.Alpha, true);
    }
    /// <summary>
    /// Runs when a cutout's alpha tween ends and releases the lock through CoroutineCommon.Wait
    /// instead of directly.
    /// </summary>
    private void CutoutTweenFinish()
    {
        CoroutineCommon.Wait(() =>
        {
            EventLock(ToolBarType.All, false);
        });
    }
    #endregion

    #region カッター
    public void OnGetCutter()
    {
        itemcutter.IsActive = false;
        GetItem.ItemGet("item_st_19_cutter", "カッター(アイテム)");
        GetUpScreen.Show("カッター(アイテム)");
    }
    /// <summary>
    /// Opening the bag hides it and shows the cutter parts, which also changes the cutter view's
    /// text.
    /// </summary>
    public void OnCutterPack()
    {
         upcutters[0].IsActive = false;
         upcutters[1].IsActive = true;
         TextWindowShow("ステージ19", "カッター");
    }
    public void OnCutterLeverDown()
    {
        Vector3 wpos = InputEventTrigger.UpTapPoint;
        wpos.z = cutterlever.Position.z;
        offset = cutterlever.Position - wpos;
    }
    /// <summary>
    /// Only x follows the finger; y and z stay where the lever is. x is clamped between markers 0
    /// and 1. Reaching marker 0 turns off the lever's collider, which allows cutting, and passing
    /// marker 2 makes the cipher tappable. Neither flag is turned back on when the lever moves
    /// right again. For example, with markers at x = -2, 2 and -1, dragging to -3 places the lever
    /// at -2 and sets both flags.
    /// </summary>
    public void OnCutterLeverDrag()
    {
        Vector3 wpos = InputEventTrigger.UpTapPoint;
        wpos.z = cutterlever.Position.z;
        Vector3 nextpos = offset + wpos;
        nextpos.y = cutterlever.Position.y;
        nextpos.z = cutterlever.Position.z;
        if(AudioController.IsPlaying("st_19_カッター") == false)
        {
            AudioController.Play("st_19_カッター");
        }
        if (nextpos.x >= leverranges[1].position.x)
        {
            nextpos.x = leverranges[1].position.x;
        }
        else if (nextpos.x <= leverranges[0].position.x)
        {
            nextpos.x = leverranges[0].position.x;
            cutterlever.IsColl = false; 
        }
        if (nextpos.x <= leverranges[2].position.x && cuttercipher.IsColl == false)
        {
            cuttercipher.IsColl = true;
        }
        cutterlever.Position = nextpos;
    }
    public void OnCutterLeverRelease()
    {
        
    }

    public void OnUpCutterCipher()
    {
        GetUpScreen.Show("カッターの暗号");
        TextWindowShow("ステージ19", "カッター拡大");
    }
    #endregion

    #region 小包
    /// <summary>
    /// The parcel is removed from both the desk background and the desk up view.
    /// </summary>
    public void OnGetParcel()
    {
        itemparcels.ForEach(element => element.IsActive = false);
        GetItem.ItemGet("item_st_19_parcel_01", "小包(アイテム)");
        GetUpScreen.Show("小包(アイテム)");
    }
    /// <summary>
    /// Unwrapping swaps the parcel item for the ornament, shows the wrapping paper left on the desk
    /// and removes the parcel's up view.
    /// </summary>
    public void OnParcel()
    {
        upparcelpapers.ForEach(element => element.IsActive = true);
        GetItem.ItemUsed("小包(アイテム)");
        GetItem.ItemGet("item_st_19_ornament", "置物(アイテム)");
        GetUpScreen.Show("置物(アイテム)");
        GetUpScreen.RemoveUpObj("小包(アイテム)");
    }
    #endregion

    #region 置物を回す
    public void OnOrnamentRightTurn()
    {
        OrnamentCheck(true);
    }

    public void OnOrnamentLeftTurn()
    {
        OrnamentCheck(false);
    }
    /// <summary>
    /// Turns are ignored once the puzzle is solved. Each turn is recorded before the coroutine
    /// runs, and the toolbar stays locked until the coroutine ends.
    /// </summary>
    private void OrnamentCheck(bool righttrun)
    {
        if (Session.GetBoolean("正解", false))
            return;
        GetUIManager.GetTextWindow.OnClose();
        turncounts.Add(righttrun == true ? 1 : 0);
        EventLock(ToolBarType.All, true);
        StartCoroutine(IOrnamentRote(righttrun));
    }
    /// <summary>
    /// After 0.5 s of the turning overlay, the recorded turns are compared with the start of
    /// answers. Any mismatch clears the whole history, including the wrong turn. For example,
    /// right, left, left fails on the third turn and the next attempt starts empty. A full match of
    /// all five sets "正解", hides the ornament and reveals the key.
    /// </summary>
    private IEnumerator IOrnamentRote(bool righttrun)
    {
        upornaments[1].IsActive = true;
        upornament_rote.flipX = !righttrun;
        yield return CoroutineCommon.Wait(0.5f);
        upornaments[1].IsActive = false;
        bool answer = true;
        for (int i = 0; i < turncounts.Count && i < answers.Count; i++)
        {
            answer &= turncounts[i] == answers[i];
        }
        if(answer == false)
        {
            turncounts.Clear();
        }
        else if(turncounts.Count == answers.Count)
        {
            Session.SetBoolean("正解", true);
            yield return CoroutineCommon.Wait(0.5f);
            upornaments.ForEach(element => element.IsActive = false);
            itemkey.IsActive = true;
            yield return TextWindowShow("ステージ19", "置物_開いた時");
        }
        yield return null;
        EventLock(ToolBarType.All, false);
    }
    /// <summary>
    /// Taking the key uses up the ornament item and removes the ornament view.
    /// </summary>
    public void OnGetKey()
    {
        GetItem.ItemUsed("置物(アイテム)");
        GetItem.ItemGet("item_st_1_key", "牢屋の鍵(アイテム)");
        GetUpScreen.Show("牢屋の鍵(アイテム)");
        GetUpScreen.RemoveUpObj("置物(アイテム)");
    }
    #endregion

    #region 新聞を小包の包み紙部分へ
    public void OnUpParcelPaper()
    {
        GetUpScreen.Show("包み紙");
        TextWindowShow("ステージ19", "包み紙");
    }
    private void GetNewsPaper()
    {
        GetItem.ItemGet("item_st_19_news_01", "新聞A(アイテム)");
        GetItem.ItemGet("item_st_19_news_02", "新聞B(アイテム)");
        GetItem.ItemGet("item_st_19_news_03", "新聞C(アイテム)");
    }
    /// <summary>
    /// The first held newspaper in the order A, B, C is chosen. It is placed only if its slot on
    /// the paper is not already showing. It leaves the inventory, and the newspaper placed before
    /// it comes back. With A placed and B and C held, a tap places B and returns A. The next tap
    /// then finds A first and swaps A back.
    /// </summary>
    public void OnParcelPaper()
    {
        int id = -1;
        string titlename = string.Empty;
        string imagename = string.Empty;
        if (Session.GetBoolean("新聞A(アイテム)", false))
        {
            id = 0;
            imagename = "item_st_19_news_01";
            titlename = "新聞A(アイテム)";
        }
        else if (Session.GetBoolean("新聞B(アイテム)", false))
        {
            id = 1;
            imagename = "item_st_19_news_02";
            titlename = "新聞B(アイテム)";
        }
        else if (Session.GetBoolean("新聞C(アイテム)", false))
        {
            id = 2;
            imagename = "item_st_19_news_03";
            titlename = "新聞C(アイテム)";
        }
        if(id != -1 && upparcel_newspapers[id].IsActive == false)
        {
            GetItem.ItemUsed(titlename);
            if(previtemname != string.Empty)
                GetItem.ItemGet(previtemname, previtemtag);
            previtemname = imagename;
            previtemtag = titlename;
            upparcel_newspapers.ForEach(element => element.IsActive = false);
            upparcel_newspapers[id].IsActive = true;
        }
    }
    /// <summary>
    /// Closing the wrapping-paper view returns any placed newspaper to the inventory and clears the
    /// record and the shown slots.
    /// </summary>
    private void ParcelPaperCloseEvent()
    {
        if(upparcel_newspapers.Count(element => element.IsActive == true) >= 1)
        {
            if (previtemname != string.Empty)
                GetItem.ItemGet(previtemname, previtemtag);
            previtemname = string.Empty;
            previtemtag = string.Empty;
            upparcel_newspapers.ForEach(element => element.IsActive = false); 
        }
    }
    #endregion
}
