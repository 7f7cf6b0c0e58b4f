/*
 * Wraps an object shown in the up-screen: it gathers the UpObjEvent components beneath it, routes
 * their press, release, drag and drag-end handlers, drives its Animator and fires show and close
 * listeners. In the editor, EdiotrInit collects child events into editor_objevents. For 3D
 * objects, CameraCreate and CameraDataWrite build a tk2d preview camera and save its pose into
 * CameraData. At runtime, Init (or NGUIInit for NGUI objects) must run before GetUpObjEvent. It
 * destroys that preview camera, moves the hierarchy to a layer, applies override handlers by tag
 * and fills the tag lookup dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EscapeSystem
{
    [AddComponentMenu("EscapeSystem/UpScreen/UpObj")]
    public class UpObj : GameExtention.BaseObject, IObjShowEvent
    {
        /// <summary>
        /// Bit flags, so both axes can be set at once; the default roteaxis combines X (1) and Y
        /// (2) into 3.
        /// </summary>
        [System.Flags]
        public enum RoteAxis
        {
            X = 0x0001,
            Y = 0x0002,
        }
        /// <summary>
        /// Saved camera pose for 3D objects: local position, Euler rotation, field of view and tk2d
        /// zoom factor, filled by CameraDataWrite.
        /// </summary>
        [System.Serializable]
        public class CameraData
        {
            [SerializeField]
            private Vector3 position;

            [SerializeField]
            private Vector3 rotation;

            [SerializeField]
            private float fov;

            [SerializeField]
            private float zoom;

            #region Property
            public Vector3 GetPosition { get { return position; } }
            public Vector3 GetRotation { get { return rotation; } }
            /// <summary>
            /// Rebuilds a rotation from the stored Euler angles, so a pose saved from localRotation
            /// can be applied again.
            /// </summary>
            public Quaternion GetQuaternion { get { return Quaternion.Euler(rotation); } }
            public float GetFOV { get { return fov; } }
            public float GetZoom { get { return zoom; } }
            #endregion

            /// <summary>
            /// Captures local, not world, position and rotation, so the values are relative to the
            /// camera's parent, which CameraCreate sets to this UpObj.
            /// </summary>
            public void Set(Transform obj, float fov, float zoom)
            {
                SetPosition(obj.localPosition);
                SetRotation(obj.localRotation.eulerAngles);
                SetFOV(fov);
                SetZoom(zoom);
            }
            
            public void SetPosition(Vector3 _position)
            {
                position = _position;
            }
            
            public void SetRotation(Vector3 _rotation)
            {
                rotation = _rotation;
            }
            
            public void SetFOV(float _fov)
            {
                fov = _fov;
            }
            
            public void SetZoom(float _zoom)
            {
                zoom = _zoom;
            }
        }
        public enum UpObjType
        {
            Obj,
            Item,
        }
        public enum DimensionType
        {
            Two,
            Three,
        }
        public enum UpObjSystem
        {
            Unity,
            NGUI,
        }

        /// <summary>
        /// Written only through CameraData.Set in CameraDataWrite, which calls it without a null
        /// check.
        /// </summary>
        [SerializeField]
        private CameraData cameradata = null;
        [SerializeField]
        private Animator anima = null;
        /// <summary>
        /// Looked up on the Animator's GameObject when unset; used to register animation-event
        /// callbacks.
        /// </summary>
        [SerializeField]
        private AddEventDelegate addevent = null;
        // ↓Editor用
        [SerializeField] public string upobjtag = string.Empty;
        [SerializeField] public UpObjType upobjtype = default(UpObjType);
        [SerializeField] public DimensionType dimensiontype = default(DimensionType);
        [SerializeField] public UpObjSystem upobjsystem = default(UpObjSystem);

        [SerializeField]
        [HideInInspector]
        public bool isfoldout;
        [SerializeField]
        [HideInInspector]
        public bool isdelete;

        /// <summary>
        /// Serialized list of child UpObjEvent components built by EdiotrInit; Init and NGUIInit
        /// walk it in order at runtime.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private List<UpObjEvent> editor_objevents = new List<UpObjEvent>();

        [SerializeField]
        public RoteAxis roteaxis = RoteAxis.X | RoteAxis.Y;

        /// <summary>
        /// Runtime lookup from eventtag to event, filled by Init or NGUIInit and empty before
        /// either runs.
        /// </summary>
        private Dictionary<string, UpObjEvent> objevents = new Dictionary<string, UpObjEvent>();

        private System.Action animaevent;

        /// <summary>
        /// Preview camera made by CameraCreate; while it is set no second camera is created, and
        /// Init or NGUIInit destroys it at runtime.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private tk2dCamera tk2dcamera = null;
        [SerializeField]
        [HideInInspector]
        public GameObject cameraobj = null;
        [SerializeField]
        [HideInInspector]
        public bool iscameraedit;

        /// <summary>
        /// Listeners for Show and Close, managed only through the Add and Set methods below.
        /// </summary>
        private UnityEvent show = new UnityEvent();
        private UnityEvent close = new UnityEvent();
        
        #region プロパティ
        public CameraData GetCameraData { get { return cameradata; } }

        public List<UpObjEvent> GetEditorObjEvents { get { return editor_objevents; } }
        public Animator GetAnimator { get { return anima; } }
        #endregion

        #region カメラ処理
        public void CameraCreate()
        {
            // Runs only for 3D objects and only while no preview camera exists.
            if(tk2dcamera == null && dimensiontype == DimensionType.Three)
            {
                // The Camera is added before tk2dCamera, whose ScreenCamera is then configured
                // below.
                cameraobj = new GameObject().AddComponent<Camera>().gameObject;
                tk2dcamera = cameraobj.AddComponent<tk2dCamera>();

                    tk2dcamera.name = "Camera";
                    tk2dcamera.transform.parent = transform;
                    // Vector3.back * 25 places the camera at local (0, 0, -25), 25 units behind
                    // the object's origin on its local Z axis.
                    tk2dcamera.transform.localPosition = Vector3.back * 25f;
                    tk2dcamera.ScreenCamera.clearFlags = CameraClearFlags.SolidColor;
                    // Only the Stage3DObj layer is rendered, over a solid background, and depth 2
                    // makes it draw after cameras of lower depth.
                    tk2dcamera.ScreenCamera.cullingMask = LayerMask.GetMask("Stage3DObj");
                    tk2dcamera.ScreenCamera.nearClipPlane = 0.01f;
                    tk2dcamera.ScreenCamera.depth = 2f;

                    iscameraedit = true;
            }
        }
        public void CameraDataWrite()
        {
            // Does nothing until CameraCreate has made the camera, so the order is CameraCreate,
            // adjust the camera, then CameraDataWrite.
            if(tk2dcamera != null && dimensiontype == DimensionType.Three)
            {
                cameradata.Set(tk2dcamera.transform, tk2dcamera.ScreenCamera.fieldOfView, tk2dcamera.ZoomFactor);
            }
        }
        #endregion

        #region エディタ処理

        /// <summary>
        /// Prefers an Animator on this object and falls back to one in its children, inactive ones
        /// included.
        /// </summary>
        public void EdiotrInit()
        {
            anima = CacheGameObject.GetComponent<Animator>();
            if (anima == null) { anima = CacheGameObject.GetComponentInChildren<Animator>(true); }
            if (addevent == null && anima != null)
            {
                addevent = anima.GetComponent<AddEventDelegate>();
            }

            // The list is cleared and rebuilt, so events removed from the hierarchy drop out on
            // each run.
            editor_objevents.Clear();
            foreach (var o in CacheTransform.GetAllChildren())
            {
                AddList(o);
            }
            // Runs after each child event has set its own GameObject's layer, then moves this
            // object and each MeshRenderer's object below it to UpObj too.
            LayerUpdate("UpObj");
        }
        
        /// <summary>
        /// Children without an UpObjEvent are skipped, and the Contains check keeps a component
        /// from being listed twice.
        /// </summary>
        void AddList(Transform obj)
        {
            var evt = obj.GetComponent<UpObjEvent>();
            if (evt != null && !editor_objevents.Contains(evt))
            {
                evt.EdiotrInit();
                editor_objevents.Add(evt);
            }
        }
        #endregion

        #region ゲーム初期化処理
        /// <summary>
        /// Objects with no MeshRenderer keep their layer; only the root and renderer-bearing
        /// objects change.
        /// </summary>
        void LayerUpdate(string layername)
        {
            var layer = LayerMask.NameToLayer(layername);
            CacheGameObject.layer = layer;
            CacheTransform.GetAllChildren<MeshRenderer>(true).ForEach((obj) => obj.gameObject.layer = layer);
        }
        public T GetObjComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
        /// <summary>
        /// For each listed event, the first editor entry whose objeventtag equals its eventtag
        /// replaces all four handler lists, but only when that event's event_overwrite is ON.
        /// Otherwise its own serialized lists stay; an event tagged door with overwrite NONE keeps
        /// its handlers even when a door entry exists.
        /// </summary>
        public void Init(List<UpScreenManager.PrefabObj.ObjEvent> editorevents)
        {

            if (tk2dcamera != null)
            {
                Destroy(tk2dcamera.gameObject);
            }

            LayerUpdate("UpObj");
            for (var i = 0; i < editor_objevents.Count; i++)
            {
                var evt = editor_objevents[i];

                for(var e = 0; e < editorevents.Count;e++)
                {
                    if(evt.eventtag == editorevents[e].objeventtag && evt.event_overwrite == UpObjEvent.EventOverWrite.ON)
                    {
                        evt.downevent = editorevents[e].downevent;
                        evt.upevent = editorevents[e].upevent;
                        evt.moveevent = editorevents[e].moveevent;
                        evt.movedevent = editorevents[e].movedevent;
                        break;
                    }
                }

                

                // Each event is initialised even when its tag is a duplicate; only the first event
                // with a given tag is registered, so later ones cannot be found through
                // GetUpObjEvent.
                evt.Init();
                if (objevents.ContainsKey(evt.eventtag))
                {
                    Debug.LogError("[" + evt.eventtag + "]が重複しています！！タグを変更して下さい！");
                }
                else
                {
                    objevents.Add(evt.eventtag, evt);
                }
            }

            IsActive = false;
        }
        /// <summary>
        /// Same flow as Init but for NGUI: the hierarchy goes to the UI layer, and a matching
        /// entry's handlers are wired to a UIEventTrigger, added if missing, while the event's own
        /// lists stay as they were.
        /// </summary>
        public void NGUIInit(List<UpScreenManager.PrefabObj.ObjEvent> editorevents)
        {

            if (tk2dcamera != null)
            {
                Destroy(tk2dcamera.gameObject);
            }

            LayerUpdate("UI");
            for (var i = 0; i < editor_objevents.Count; i++)
            {
                var evt = editor_objevents[i];

                for(var e = 0; e < editorevents.Count;e++)
                {
                    if(evt.eventtag == editorevents[e].objeventtag && evt.event_overwrite == UpObjEvent.EventOverWrite.ON)
                    {
                        var evttrigger = evt.GetComponent<UIEventTrigger>();
                        if (evttrigger == null)
                        {
                            evttrigger = evt.CacheGameObject.AddComponent<UIEventTrigger>();
                        }
                        
                        evttrigger.onPress = editorevents[e].downevent;
                        evttrigger.onRelease = editorevents[e].upevent;
                        evttrigger.onDrag = editorevents[e].moveevent;
                        evttrigger.onDragEnd = editorevents[e].movedevent;
                        break;
                    }
                }

                evt.Init();
                if (objevents.ContainsKey(evt.eventtag))
                {
                    Debug.LogError("[" + evt.eventtag + "]が重複しています！！タグを変更して下さい！");
                }
                else
                {
                    objevents.Add(evt.eventtag, evt);
                }
            }

            IsActive = false;
        }

        /// <summary>
        /// Returns null for an unknown tag, and for every tag before Init or NGUIInit has filled
        /// the dictionary.
        /// </summary>
        public UpObjEvent GetUpObjEvent(string objeventtag)
        {
            if (objevents.ContainsKey(objeventtag))
            {
                return objevents[objeventtag];
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region アニメーションイベント
        /// <summary>
        /// Drops the callback without error when there is neither an AddEventDelegate nor an
        /// Animator to look one up on.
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
        #endregion

        #region アニメーション処理
        /// <summary>
        /// Speed is set back to 1 so the state plays even if the Animator was slowed or stopped;
        /// with no Animator this does nothing.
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
        /// Normalized time 0 restarts the named state from its first frame; unlike AnimationPlay it
        /// leaves speed unchanged.
        /// </summary>
        public void AnimationReset(int layer, string animaname = "リセット")
        {

            if (anima != null)
            {
                anima.Play(animaname, layer, 0);
            }
        }
        #endregion

        #region ユーザーイベント
        /// <summary>
        /// Null callbacks are ignored.
        /// </summary>
        public void AddShowEvent (UnityAction call)
        {
            if(call != null)
            {
                show.AddListener(call);
            }
        }
        /// <summary>
        /// Clears every show listener first, so passing null leaves none.
        /// </summary>
        public void SetShowEvent(UnityAction call)
        {
            show.RemoveAllListeners();
            AddShowEvent(call);
        }
        public void AddCloseEvent(UnityAction call)
        {
            if (call != null)
            {
                close.AddListener(call);
            }
        }
        /// <summary>
        /// Clears every close listener first, so passing null leaves none.
        /// </summary>
        public void SetCloseEvent(UnityAction call)
        {
            close.RemoveAllListeners();
            AddCloseEvent(call);
        }
        #endregion

        #region インターフェイス

        /// <summary>
        /// Fires the registered show listeners; with none added nothing happens.
        /// </summary>
        public void Show()
        {
            show.Invoke();
        }
        public void Close()
        {
            close.Invoke();
        }
        #endregion
    }
}
