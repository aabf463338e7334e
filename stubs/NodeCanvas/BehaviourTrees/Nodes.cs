// Stand-in for the behaviour tree nodes of NodeCanvas.BehaviourTrees (NodeCanvas). In asset JSON a node is
// { "type": "<node class>", <its fields> }; composites list "children", decorators have one "child", leaves
// hold a task ("condition" or "action"). A node keeps its status until the tree resets it; resetting a node
// whose action is running interrupts the action (OnStop).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    [Serializable]
    public abstract class BTNode
    {
        Status m_status = Status.Resting;

        public Status status
        {
            get { return m_status; }
        }

        internal virtual IEnumerable<BTNode> subNodes
        {
            get { return Enumerable.Empty<BTNode>(); }
        }

        internal Status Execute(Component agent, IBlackboard blackboard)
        {
            return m_status = OnExecute(agent, blackboard);
        }

        /// <summary>Back to Resting, with the whole branch below it.</summary>
        internal void Reset()
        {
            OnReset();
            m_status = Status.Resting;
            foreach (BTNode child in subNodes)
            {
                child?.Reset();
            }
        }

        internal virtual void Pause()
        {
            foreach (BTNode child in subNodes)
            {
                child?.Pause();
            }
        }

        protected abstract Status OnExecute(Component agent, IBlackboard blackboard);

        protected virtual void OnReset()
        {
        }
    }

    [Serializable]
    public abstract class BTComposite : BTNode
    {
        public List<BTNode> children = new List<BTNode>();

        internal override IEnumerable<BTNode> subNodes
        {
            get { return children; }
        }
    }

    [Serializable]
    public abstract class BTDecorator : BTNode
    {
        public BTNode child;

        internal override IEnumerable<BTNode> subNodes
        {
            get { return child == null ? Enumerable.Empty<BTNode>() : new[] { child }; }
        }
    }

    /// <summary>Runs its children in order until one ends with StopOn, which it returns, or all end otherwise. A dynamic
    /// one runs the earlier children again each tick and interrupts the running one when an earlier one runs or stops it.</summary>
    [Serializable]
    public abstract class OrderedComposite : BTComposite
    {
        public bool dynamic;
        int m_lastRunning;

        internal abstract Status StopOn { get; }

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            for (int i = dynamic ? 0 : m_lastRunning; i < children.Count; i++)
            {
                Status status = children[i].Execute(agent, blackboard);
                if (status == Status.Running)
                {
                    if (dynamic && i < m_lastRunning) children[m_lastRunning].Reset();
                    m_lastRunning = i;
                    return Status.Running;
                }
                if (status == StopOn)
                {
                    if (dynamic && i < m_lastRunning)
                    {
                        for (int j = i + 1; j <= m_lastRunning; j++) children[j].Reset();
                    }
                    return StopOn;
                }
            }
            return StopOn == Status.Success ? Status.Failure : Status.Success;
        }

        protected override void OnReset()
        {
            m_lastRunning = 0;
        }
    }

    /// <summary>Runs its children in order until one fails (Failure) or all succeed (Success).</summary>
    [Serializable]
    public class Sequence : OrderedComposite
    {
        internal override Status StopOn
        {
            get { return Status.Failure; }
        }
    }

    /// <summary>Runs its children in order until one succeeds (Success) or all fail (Failure).</summary>
    [Serializable]
    public class Selector : OrderedComposite
    {
        internal override Status StopOn
        {
            get { return Status.Success; }
        }
    }

    public enum ParallelPolicy
    {
        FirstFailure,
        FirstSuccess,
        FirstSuccessOrFailure
    }

    /// <summary>Runs all children each tick. FirstFailure: fails when one fails, succeeds when all have succeeded;
    /// FirstSuccess the other way round; FirstSuccessOrFailure ends with the first child that ends. Children that
    /// are still running when it ends are interrupted. A dynamic parallel runs finished children again.</summary>
    [Serializable]
    public class Parallel : BTComposite
    {
        public ParallelPolicy policy = ParallelPolicy.FirstFailure;
        public bool dynamic;
        readonly List<BTNode> m_finished = new List<BTNode>();

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            Status result = Status.Resting;
            foreach (BTNode child in children)
            {
                if (!dynamic && m_finished.Contains(child)) continue;
                Status status = child.Execute(agent, blackboard);
                if (result == Status.Resting)
                {
                    if (status == Status.Failure && policy != ParallelPolicy.FirstSuccess) result = Status.Failure;
                    if (status == Status.Success && policy != ParallelPolicy.FirstFailure) result = Status.Success;
                }
                if (status != Status.Running && !m_finished.Contains(child)) m_finished.Add(child);
            }
            if (result == Status.Resting && m_finished.Count == children.Count)
            {
                result = policy == ParallelPolicy.FirstSuccess ? Status.Failure : Status.Success;
            }
            if (result == Status.Resting) return Status.Running;
            foreach (BTNode child in children.Where(c => c.status == Status.Running))
            {
                child.Reset();
            }
            m_finished.Clear();
            return result;
        }

        protected override void OnReset()
        {
            m_finished.Clear();
        }
    }

    /// <summary>Turns its child's Success into Failure and Failure into Success.</summary>
    [Serializable]
    public class Inverter : BTDecorator
    {
        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            if (child == null) return Status.Failure;
            Status status = child.Execute(agent, blackboard);
            if (status == Status.Success) return Status.Failure;
            if (status == Status.Failure) return Status.Success;
            return status;
        }
    }

    public enum RepeaterMode
    {
        RepeatTimes,
        RepeatForever
    }

    /// <summary>Runs its child again each time it ends (one run per tick): repeatTimes times, then ends with
    /// the child's last status, or forever (always Running).</summary>
    [Serializable]
    public class Repeater : BTDecorator
    {
        public RepeaterMode repeaterMode = RepeaterMode.RepeatTimes;
        public int repeatTimes = 1;
        int m_done;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            if (child == null) return Status.Failure;
            if (child.status == Status.Success || child.status == Status.Failure) child.Reset();
            Status status = child.Execute(agent, blackboard);
            if (status == Status.Running) return Status.Running;
            m_done++;
            if (repeaterMode == RepeaterMode.RepeatTimes && m_done >= repeatTimes) return status;
            return Status.Running;
        }

        protected override void OnReset()
        {
            m_done = 0;
        }
    }

    /// <summary>Runs its child only if the condition holds, else fails. Without isDynamic the condition is checked
    /// when the child is not running; with isDynamic every tick, and a running child is interrupted when it fails.</summary>
    [Serializable]
    public class ConditionalEvaluator : BTDecorator
    {
        public ConditionTask condition;
        public bool isDynamic;
        bool m_accessed;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            if (child == null) return Status.Failure;
            if (condition == null) return child.Execute(agent, blackboard);
            if (isDynamic)
            {
                if (condition.Check(agent, blackboard)) return child.Execute(agent, blackboard);
                child.Reset();
                return Status.Failure;
            }
            if (status != Status.Running && condition.Check(agent, blackboard)) m_accessed = true;
            return m_accessed ? child.Execute(agent, blackboard) : Status.Failure;
        }

        protected override void OnReset()
        {
            m_accessed = false;
        }
    }

    /// <summary>Success if its condition task holds, else Failure.</summary>
    [Serializable]
    public class ConditionNode : BTNode
    {
        public ConditionTask condition;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            return condition != null && condition.Check(agent, blackboard) ? Status.Success : Status.Failure;
        }
    }

    /// <summary>Runs its action task: Running until the action calls EndAction, then its result.</summary>
    [Serializable]
    public class ActionNode : BTNode
    {
        public ActionTask action;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            if (action == null) return Status.Failure;
            // A finished action keeps its result until the tree resets the node.
            if (status == Status.Resting || status == Status.Running) return action.Execute(agent, blackboard);
            return status;
        }

        protected override void OnReset()
        {
            action?.Interrupt();
        }

        internal override void Pause()
        {
            action?.Pause();
        }
    }
}
