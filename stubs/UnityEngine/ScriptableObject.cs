// Stand-in for Unity's ScriptableObject: a data asset object (no GameObject); created with
// CreateInstance or new, and cloned field by field by Instantiate.
using System;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}
