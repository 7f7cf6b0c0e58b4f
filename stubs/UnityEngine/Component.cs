// Stand-in for Unity's Component, Behaviour and MonoBehaviour: a component on a GameObject, the
// enabled flag with OnEnable/OnDisable, and the script messages (found by name via reflection)
// and coroutines that the frame loop in EngineHost drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;

        public Transform transform => gameObjectField?.transform;

        public override string name
        {
            get => gameObjectField != null ? gameObjectField.name : base.name;
            set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectField.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public Component[] GetComponents(Type type) => gameObjectField.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObjectField.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectField.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => gameObjectField.GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => gameObjectField.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectField.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectField.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => gameObjectField.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => gameObjectField.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => gameObjectField.GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObjectField.GetComponentsInParent<T>(includeInactive);
    }

    public partial class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (this is MonoBehaviour mb && gameObjectField != null && gameObjectField.activeInHierarchy)
                {
                    if (value) mb.Activate();
                    else mb.Deactivate(false);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObjectField != null && gameObjectField.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;   // OnEnable was sent and OnDisable not yet
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Awake on first activation, then OnEnable when enabled.
        internal void Activate()
        {
            if (isDestroyed) return;
            if (!awoken)
            {
                awoken = true;
                EngineHost.SendMessage(this, "Awake");
                if (isDestroyed || !gameObjectField.activeInHierarchy) return;
            }
            if (enabledField && !enableSent)
            {
                enableSent = true;
                EngineHost.SendMessage(this, "OnEnable");
            }
        }

        // OnDisable; when the GameObject goes inactive (not when only the behaviour is disabled), its
        // coroutines stop as well, as in Unity.
        internal void Deactivate(bool objectDeactivated)
        {
            if (enableSent)
            {
                enableSent = false;
                EngineHost.SendMessage(this, "OnDisable");
            }
            if (objectDeactivated) StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (isDestroyed || gameObjectField == null || !gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.routine == routine) co.Stop();
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) co.Stop();
        }
    }
}
