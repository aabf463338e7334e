// Stand-in for NodeCanvas.Framework's tasks (NodeCanvas): the actions and conditions that graph nodes run.
// A task is set up the first time its node runs it for an owner: its agent is resolved, its BBParameter
// fields are bound to the owner's blackboard and OnInit is called once. Configuration is in serialized
// (public) fields, so each owner's copy of a graph gets its own tasks; run state is in private fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public enum Status
    {
        Failure = 0,
        Success = 1,
        Running = 2,
        Resting = 3
    }

    [Serializable]
    public abstract class Task
    {
        static readonly Dictionary<Type, FieldInfo[]> s_parameterFields = new Dictionary<Type, FieldInfo[]>();

        Component m_owner;
        Component m_agent;
        IBlackboard m_blackboard;
        bool m_initCalled, m_failed;

        /// <summary>The graph's owner, or for a task of T the owner's component of type T.</summary>
        public Component agent
        {
            get { return m_agent; }
        }

        internal IBlackboard blackboard
        {
            get { return m_blackboard; }
        }

        internal virtual Type agentType
        {
            get { return null; }
        }

        /// <summary>What the graph editor shows for the task.</summary>
        protected virtual string info
        {
            get { return GetType().Name; }
        }

        /// <summary>Called once before the task's first use; a returned error makes the task fail.</summary>
        protected virtual string OnInit()
        {
            return null;
        }

        protected Coroutine StartCoroutine(IEnumerator routine)
        {
            return ((MonoBehaviour)m_owner).StartCoroutine(routine);
        }

        protected void StopCoroutine(Coroutine routine)
        {
            ((MonoBehaviour)m_owner).StopCoroutine(routine);
        }

        /// <summary>Prepares the task for this owner and blackboard; false if it can't run.</summary>
        internal bool Set(Component owner, IBlackboard blackboard)
        {
            if (!ReferenceEquals(owner, m_owner) || !ReferenceEquals(blackboard, m_blackboard))
            {
                m_owner = owner;
                m_blackboard = blackboard;
                m_agent = agentType == null ? owner : owner.gameObject.GetComponent(agentType);
                if (m_agent == null) Debug.LogError("Task " + GetType().Name + " needs a " + agentType.Name + " on '" + owner.name + "'.");
                foreach (FieldInfo f in ParameterFields(GetType()))
                {
                    var parameter = (BBParameter)f.GetValue(this);
                    if (parameter == null) f.SetValue(this, parameter = (BBParameter)Activator.CreateInstance(f.FieldType));
                    parameter.Bind(blackboard);
                }
            }
            if (m_agent == null) return false;
            if (!m_initCalled)
            {
                m_initCalled = true;
                string error = OnInit();
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogError("Task " + GetType().Name + " on '" + owner.name + "': " + error);
                    m_failed = true;
                }
            }
            return !m_failed;
        }

        static FieldInfo[] ParameterFields(Type type)
        {
            if (!s_parameterFields.TryGetValue(type, out FieldInfo[] fields))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Task); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(flags).Where(f => typeof(BBParameter).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract));
                }
                s_parameterFields[type] = fields = list.ToArray();
            }
            return fields;
        }
    }

    [Serializable]
    public abstract class ActionTask : Task
    {
        Status m_status = Status.Resting;
        float m_startTime;
        bool m_paused;

        public bool isRunning
        {
            get { return m_status == Status.Running; }
        }

        /// <summary>Seconds of game time since the action started (also in OnStop); 0 when it is not running.</summary>
        public float elapsedTime
        {
            get { return m_status == Status.Resting ? 0f : Time.time - m_startTime; }
        }

        protected virtual void OnExecute()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnPause()
        {
        }

        public void EndAction()
        {
            EndAction(true);
        }

        /// <summary>Ends the running action with success or failure; its node sees the result at once or on its next tick.</summary>
        public void EndAction(bool success)
        {
            if (m_status != Status.Running) return;
            m_status = success ? Status.Success : Status.Failure;
            m_paused = false;
            OnStop();
        }

        /// <summary>One tick: starts the action (OnExecute) if it is resting, updates it (OnUpdate) while it runs,
        /// and hands back its result once it has ended, after which it rests again.</summary>
        internal Status Execute(Component owner, IBlackboard blackboard)
        {
            if (m_status == Status.Resting)
            {
                if (!Set(owner, blackboard)) return Status.Failure;
                m_status = Status.Running;
                m_startTime = Time.time;
                OnExecute();
            }
            m_paused = false;
            if (m_status == Status.Running) OnUpdate();
            if (m_status == Status.Running) return Status.Running;
            Status result = m_status;
            m_status = Status.Resting;
            return result;
        }

        /// <summary>Stops a running action that is no longer ticked (OnStop), or drops a result not yet handed back.</summary>
        internal void Interrupt()
        {
            if (m_status == Status.Running)
            {
                m_status = Status.Failure;
                OnStop();
            }
            m_status = Status.Resting;
            m_paused = false;
        }

        internal void Pause()
        {
            if (m_status != Status.Running || m_paused) return;
            m_paused = true;
            OnPause();
        }
    }

    [Serializable]
    public abstract class ActionTask<T> : ActionTask where T : class
    {
        internal override Type agentType
        {
            get { return typeof(T); }
        }

        public new T agent
        {
            get { return base.agent as T; }
        }
    }

    [Serializable]
    public abstract class ConditionTask : Task
    {
        /// <summary>Checks for the opposite of OnCheck.</summary>
        public bool invert;

        protected virtual bool OnCheck()
        {
            return true;
        }

        internal bool Check(Component owner, IBlackboard blackboard)
        {
            if (!Set(owner, blackboard)) return false;
            return OnCheck() != invert;
        }
    }

    [Serializable]
    public abstract class ConditionTask<T> : ConditionTask where T : class
    {
        internal override Type agentType
        {
            get { return typeof(T); }
        }

        public new T agent
        {
            get { return base.agent as T; }
        }
    }
}
