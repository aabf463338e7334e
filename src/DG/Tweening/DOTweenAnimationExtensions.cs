/*
 * Extension method that reports whether a component is of type T or derives from it.
 */
using UnityEngine;

namespace DG.Tweening {

    public static class DOTweenAnimationExtensions {

        public static bool IsSameOrSubclassOf<T>(this Component t) {
            // The is operator yields false when t is null.
            return t is T;
        }
    }
}
