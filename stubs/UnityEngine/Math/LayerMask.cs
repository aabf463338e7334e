// Stand-in for UnityEngine.LayerMask (Unity engine), written from what src/ calls.
using System;

namespace UnityEngine
{
    // One bit per layer; converts to and from int implicitly.
    [Serializable]
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }
}
