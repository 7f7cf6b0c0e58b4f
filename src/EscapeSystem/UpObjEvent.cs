/*
 * Makes one touchable part of an up-screen object: it keeps the 3D or 2D collider, Renderer and
 * Animator of its GameObject and runs four EventDelegate lists for press, release, drag and drag
 * end. EdiotrInit caches components in the editor, and Init fills any missing collider and sets
 * type before use. UpObj may replace the handler lists beforehand when event_overwrite is ON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// 処理あり
    /// </summary>
    [AddComponentMenu("EscapeSystem/UpScreen/UpObjEvent")]
    public class UpObjEvent : GameExtention.BaseObject, IObjEvent
    {
        public enum ObjType
        {
            共通オブジェクト,
            固有オブジェクト,
        }
        public enum EventType
        {
            オブジェクト2D,
            オブジェクト3D,
        }
        public enum EventOverWrite
        {
            NONE,
            ON,
        }
        [SerializeField]
        [HideInInspector]
        public ObjType objtype;

        [SerializeField]
        [HideInInspector]
        public bool isfoldout;

        // ↓読み取り用
        [SerializeField]
        public string eventtag;
        [SerializeField]
        [HideInInspector]
        Collider coll;
        [SerializeField]
        [HideInInspector]
        Collider2D coll2d;

        [SerializeField]
        Animator anima;
        [SerializeField]
        AddEventDelegate addevent;

        /// <summary>
        /// Not serialized; looked up lazily by IsRender.
        /// </summary>
        Renderer render;

        // ↑

        [SerializeField]
        [HideInInspector]
        public EventType eventtype = EventType.オブジェクト3D;

        [HideInInspector]
        [SerializeField]
        public List<EventDelegate> downevent = new List<EventDelegate>();

        [SerializeField]
        [HideInInspector]
        public List<EventDelegate> upevent = new List<EventDelegate>();

        [HideInInspector]
        [SerializeField]
        public List<EventDelegate> moveevent = new List<EventDelegate>();

        [HideInInspector]
        [SerializeField]
        public List<EventDelegate> movedevent = new List<EventDelegate>();

        /// <summary>
        /// ON lets UpObj.Init or NGUIInit replace this object's handlers with a matching editor
        /// entry; NONE keeps its own.
        /// </summary>
        [SerializeField]
        public EventOverWrite event_overwrite = EventOverWrite.ON;


        #region プロパティ
        /// <summary>
        /// Set by Init to IObjectType.ObjType.Object3D or Object2D according to eventtype.
        /// </summary>
        public int type { get; set; }
        public string ObjName { get { return CacheTransform.name; } }
        public Collider GetColl { get { return coll; } }
        public Collider2D GetColl2D { get { return coll2d; } }

        /// <summary>
        /// コリジョンの状態の変更
        /// </summary>
        public bool IsColl
        {
            // The 3D collider wins when both exist; with neither, the getter reports false and the
            // setter does nothing.
            get
            {
                if (GetColl != null) { return GetColl.enabled; }
                else if (GetColl2D != null) { return GetColl2D.enabled; }
                else { return false; }
            }
            set
            {
                if (GetColl != null) { GetColl.enabled = value; }
                else if (GetColl2D != null) { GetColl2D.enabled = value; }
            }
        }

        /// <summary>
        /// 描画の状態の変更
        /// </summary>
        public bool IsRender
        {
            // The Renderer is fetched on first use and then cached; without one the getter reports
            // false.
            get
            {
                if (render == null) { render = CacheGameObject.GetComponent<Renderer>(); }
                return render != null && render.enabled;
            }
            set
            {
                if (render == null) { render = CacheGameObject.GetComponent<Renderer>(); }
                if (render != null) { render.enabled = value; }
            }
        }

        public string SearchTag { get { return eventtag; } }

        public Transform GetTransform { get { return CacheTransform; } }
        #endregion

        #region ゲーム用メソッド
        public T GetObjComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
        #endregion

        #region エディタ用メソッド
        /// <summary>
        /// Sets the layer only on this GameObject and caches its colliders and Animator for
        /// serialization; the AddEventDelegate is found later by SetAnimationEvent.
        /// </summary>
        public void EdiotrInit()
        {
            CacheGameObject.layer = LayerMask.NameToLayer("UpObj");
            coll = CacheGameObject.GetComponent<Collider>();
            coll2d = CacheGameObject.GetComponent<Collider2D>();
            anima = CacheGameObject.GetComponent<Animator>();
        }
        #endregion

        /// <summary>
        /// Fetches a collider only when the serialized reference is empty, so references cached by
        /// EdiotrInit are kept; the Animator is not fetched here.
        /// </summary>
        public void Init()
        {
            if (coll == null)
            {
                coll = CacheGameObject.GetComponent<Collider>();
            }

            if (coll2d == null)
            {
                coll2d = CacheGameObject.GetComponent<Collider2D>();
            }

            type = (eventtype == EventType.オブジェクト3D) ? IObjectType.ObjType.Object3D : IObjectType.ObjType.Object2D;
        }


        public void SetActive(bool isactive)
        {
            IsActive = isactive;
        }
        #region UpObj呼び出し
        /// <summary>
        /// Runs each delegate in downevent; UpObj.Init may have replaced this list before this
        /// runs.
        /// </summary>
        public void ButtonDown()
        {
            EventDelegate.Execute(downevent);
        }

        public void ButtonUp()
        {
            EventDelegate.Execute(upevent);
        }

        public void ButtonMove()
        {
            EventDelegate.Execute(moveevent);
        }

        public void ButtonMoved()
        {
            EventDelegate.Execute(movedevent);
        }
        #endregion

        /// <summary>
        /// Same lazy lookup as UpObj.SetAnimationEvent: without an Animator or AddEventDelegate the
        /// callback is dropped.
        /// </summary>
        public void SetAnimationEvent(EventDelegate.Callback callback)
        {
            if (addevent == null && anima != null)
            {
                addevent = anima.GetComponent<AddEventDelegate>();
            }

            if (addevent == null) { return; }
            addevent.AddEvent(callback);
        }

        /// <summary>
        /// Speed is reset to 1 before playing; does nothing without an Animator.
        /// </summary>
        public void AnimationPlay(int layer, string animaname)
        {
            if (anima != null)
            {
                anima.speed = 1;
                anima.Play(animaname, layer);
            }
        }
        /// <summary>
        /// Restarts the state from normalized time 0 without changing speed.
        /// </summary>
        public void AnimationReset(int layer, string animaname = "リセット")
        {

            if (anima != null)
            {
                anima.Play(animaname, layer, 0);
            }
        }

    }
}
