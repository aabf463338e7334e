// Stand-in for ParadoxNotion.Services.MonoManager (NodeCanvas): one hidden, persistent object that passes
// Unity's FixedUpdate on to whoever subscribes, for code that is not a MonoBehaviour (tasks).
using System;
using UnityEngine;

namespace ParadoxNotion.Services
{
    public class MonoManager : MonoBehaviour
    {
        static MonoManager s_current;

        public event Action onFixedUpdate;

        /// <summary>The manager, created on first use (and again once the old one has been destroyed).</summary>
        public static MonoManager current
        {
            get
            {
                if (s_current == null)
                {
                    var go = new GameObject("_MonoManager");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    s_current = go.AddComponent<MonoManager>();
                }
                return s_current;
            }
        }

        void FixedUpdate()
        {
            onFixedUpdate?.Invoke();
        }
    }
}
