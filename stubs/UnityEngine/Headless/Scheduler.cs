// Unity's coroutines and Invoke (stand-in for the Unity player): a coroutine runs to its first yield when
// started and is resumed by the frame loop once what it yielded is satisfied; it stops when its object is
// deactivated or destroyed. Invoke calls a method by name after a delay in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Headless
{
    internal static class Scheduler
    {
        static readonly List<Coroutine> s_running = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void Reset()
        {
            s_running.Clear();
            s_invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine makes this return null. Unity's StartCoroutine throws a
            // NullReferenceException for a null routine instead.
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_owner.m_destroyed)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) Finish(co);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other && other.m_done) continue;
                co.m_wait = yielded;
                co.m_yieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds seconds) co.m_resumeTime = Time.time + seconds.m_Seconds;
                if (yielded is WaitForSecondsRealtime realtime) co.m_resumeTime = Time.realtimeSinceStartup + realtime.waitTime;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_running.Remove(co);
        }

        /// <summary>Resumes the routines waiting for WaitForFixedUpdate or WaitForEndOfFrame, or, given null, all the others.</summary>
        internal static void Resume(Type phase)
        {
            foreach (Coroutine co in s_running.ToList())
            {
                if (co.m_done) continue;
                object wait = co.m_wait;
                bool ready;
                if (phase != null)
                {
                    ready = wait != null && wait.GetType() == phase;
                }
                else
                {
                    switch (wait)
                    {
                        case WaitForFixedUpdate _:
                        case WaitForEndOfFrame _:
                            ready = false;
                            break;
                        case WaitForSeconds _:
                            ready = Time.time >= co.m_resumeTime;
                            break;
                        case WaitForSecondsRealtime _:
                            ready = Time.realtimeSinceStartup >= co.m_resumeTime;
                            break;
                        case Coroutine other:
                            ready = other.m_done;
                            break;
                        case AsyncOperation op:
                            ready = op.isDone;
                            break;
                        default:
                            ready = Time.frameCount > co.m_yieldFrame;
                            break;
                    }
                }
                if (ready) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine co in s_running.ToList())
            {
                if (co.m_owner != owner) continue;
                if (co == routine as Coroutine || co.m_routine == routine as IEnumerator || (routine is string name && co.m_methodName == name))
                {
                    Finish(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_running.Where(c => c.m_owner == owner).ToList())
            {
                Finish(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.OrderBy(i => i.time).ToList())
            {
                if (!s_invokes.Contains(inv) || inv.time > Time.time) continue;
                if (inv.owner.m_destroyed)
                {
                    s_invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat > 0f) inv.time += inv.repeat;
                else s_invokes.Remove(inv);
                Messages.Call(inv.owner, inv.method);
            }
        }
    }
}
