// Stand-in for NodeCanvas.Framework.BBParameter (NodeCanvas): a task's parameter, either bound by name to a
// variable of the blackboard its graph runs with, or holding a value of its own.
// In asset JSON: { "name": "speed" } binds to the variable "speed"; { "value": 3.5 } holds 3.5.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class BBParameter
    {
        /// <summary>The blackboard variable this parameter is bound to; empty for a parameter with its own value.</summary>
        public string name;

        IBlackboard m_blackboard;
        Variable m_variable;
        bool m_mismatchLogged;

        internal bool isBound
        {
            get { return !string.IsNullOrEmpty(name); }
        }

        internal abstract Type varType { get; }

        internal void Bind(IBlackboard blackboard)
        {
            m_blackboard = blackboard;
            m_variable = null;
        }

        /// <summary>The bound variable, looked up until it exists (code may add it later); created when create is set.</summary>
        internal Variable Resolve(bool create)
        {
            if (m_variable != null || m_blackboard == null) return m_variable;
            Variable variable = m_blackboard.GetVariable(name);
            if (variable == null)
            {
                return create ? m_variable = m_blackboard.AddVariable(name, varType) : null;
            }
            if (!Variable.CanConvert(variable.varType, varType))
            {
                if (!m_mismatchLogged) Debug.LogError("Parameter of type " + varType.Name + " can't use the " + variable.varType.Name + " variable '" + name + "'.");
                m_mismatchLogged = true;
                return null;
            }
            return m_variable = variable;
        }
    }

    /// <summary>The serialized own value of a parameter (the field "value" of the asset JSON).</summary>
    [Serializable]
    public abstract class BBParameterData<T> : BBParameter
    {
        [SerializeField] internal T value;
    }

    [Serializable]
    public class BBParameter<T> : BBParameterData<T>
    {
        public BBParameter()
        {
        }

        public BBParameter(T value)
        {
            base.value = value;
        }

        internal override Type varType
        {
            get { return typeof(T); }
        }

        public new T value
        {
            get
            {
                if (!isBound) return base.value;
                Variable variable = Resolve(false);
                if (variable == null || !Variable.TryConvert(variable.value, typeof(T), out object result)) return default;
                return (T)result;
            }
            set
            {
                if (!isBound)
                {
                    base.value = value;
                    return;
                }
                Variable variable = Resolve(true);
                if (variable == null) return;
                variable.value = Variable.TryConvert(value, variable.varType, out object result) ? result : value;
            }
        }

        public static implicit operator BBParameter<T>(T value)
        {
            return new BBParameter<T>(value);
        }

        public override string ToString()
        {
            if (isBound) return "$" + name;
            return base.value == null ? "null" : base.value.ToString();
        }
    }
}
