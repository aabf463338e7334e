// Stand-in for NodeCanvas.Framework's blackboard (NodeCanvas): named, typed variables on a component, which
// graphs and their task parameters read and write by name.
//
// In a prefab's JSON the Blackboard's variables are a list, each naming its type ("varType": float, int,
// bool, string, object, List<X>, or any class/struct/enum name) and its value in the loader's format:
//   { "type": "Blackboard", "fields": { "variables": [
//       { "name": "speed", "varType": "float", "value": 3.5 },
//       { "name": "character", "varType": "Character", "value": "./" },
//       { "name": "patrolPattern", "varType": "List<Direction>", "value": ["U", "R"] } ] } }
// Without "varType", a JSON bool is a bool, a number a float and a string a string.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace NodeCanvas.Framework
{
    public interface IBlackboard
    {
        Variable AddVariable(string varName, Type type);
        Variable GetVariable(string varName, Type ofType = null);
        Variable SetValue(string varName, object value);
    }

    [Serializable]
    public class Variable : IAssetReader
    {
        [SerializeField] string m_name;
        [SerializeField] object m_value;
        [SerializeField] Type m_varType = typeof(object);

        Variable()
        {
        }

        public Variable(string name, Type type)
        {
            m_name = name;
            m_varType = type ?? typeof(object);
            m_value = m_varType.IsValueType ? Activator.CreateInstance(m_varType) : null;
        }

        public string name
        {
            get { return m_name; }
        }

        public Type varType
        {
            get { return m_varType; }
        }

        public object value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        void IAssetReader.Read(JObject json, Func<JToken, Type, object> convert)
        {
            m_name = (string)json["name"];
            JToken token = json["value"];
            string typeName = (string)json["varType"];
            if (typeName != null)
            {
                m_varType = ParseType(typeName) ?? throw new InvalidDataException("Unknown varType '" + typeName + "' of blackboard variable '" + m_name + "'");
            }
            else
            {
                switch (token?.Type)
                {
                    case JTokenType.Boolean: m_varType = typeof(bool); break;
                    case JTokenType.Integer:
                    case JTokenType.Float: m_varType = typeof(float); break;
                    case JTokenType.String: m_varType = typeof(string); break;
                    default: throw new InvalidDataException("Blackboard variable '" + m_name + "' needs a \"varType\"");
                }
            }
            m_value = convert(token, m_varType);
        }

        static Type ParseType(string name)
        {
            name = name.Trim();
            switch (name)
            {
                case "bool": return typeof(bool);
                case "int": return typeof(int);
                case "float": return typeof(float);
                case "string": return typeof(string);
                case "object": return typeof(object);
            }
            if (name.StartsWith("List<") && name.EndsWith(">"))
            {
                Type element = ParseType(name.Substring(5, name.Length - 6));
                return element == null ? null : typeof(List<>).MakeGenericType(element);
            }
            return Assets.FindType(name);
        }

        /// <summary>Whether a variable of type from can be read as type to (as NodeCanvas converts between GameObject and its components, and between numbers).</summary>
        internal static bool CanConvert(Type from, Type to)
        {
            if (from == typeof(object) || to.IsAssignableFrom(from)) return true;
            bool fromObject = from == typeof(GameObject) || typeof(Component).IsAssignableFrom(from);
            if (fromObject && (to == typeof(GameObject) || typeof(Component).IsAssignableFrom(to) || to.IsInterface)) return true;
            return IsNumber(from) && IsNumber(to);
        }

        internal static bool TryConvert(object value, Type to, out object result)
        {
            result = value;
            if (value == null)
            {
                if (to.IsValueType) result = Activator.CreateInstance(to);
                return true;
            }
            if (to.IsInstanceOfType(value)) return true;
            GameObject go = value as GameObject ?? (value as Component)?.gameObject;
            if (go != null && (typeof(Component).IsAssignableFrom(to) || to.IsInterface))
            {
                result = go.GetComponent(to);
                return true;
            }
            if (go != null && to == typeof(GameObject))
            {
                result = go;
                return true;
            }
            if (IsNumber(value.GetType()) && IsNumber(to))
            {
                result = to.IsEnum ? Enum.ToObject(to, Convert.ToInt64(value)) : Convert.ChangeType(value, to);
                return true;
            }
            return false;
        }

        static bool IsNumber(Type type)
        {
            return type.IsEnum || (type.IsPrimitive && type != typeof(bool) && type != typeof(char));
        }
    }

    public class Blackboard : MonoBehaviour, IBlackboard
    {
        [SerializeField] List<Variable> variables = new List<Variable>();

        Variable Find(string varName)
        {
            return variables.Find(v => v.name == varName);
        }

        public Variable AddVariable(string varName, Type type)
        {
            Variable existing = Find(varName);
            if (existing != null)
            {
                Debug.LogWarning("Variable '" + varName + "' already exists on Blackboard '" + name + "'.");
                return existing;
            }
            var variable = new Variable(varName, type);
            variables.Add(variable);
            return variable;
        }

        /// <summary>The variable of that name, if it can be read as ofType (any type when ofType is null).</summary>
        public Variable GetVariable(string varName, Type ofType = null)
        {
            Variable variable = Find(varName);
            return variable != null && (ofType == null || Variable.CanConvert(variable.varType, ofType)) ? variable : null;
        }

        /// <summary>Sets the variable's value, adding the variable (typed as the value) if it is missing.</summary>
        public Variable SetValue(string varName, object value)
        {
            Variable variable = Find(varName);
            if (variable == null)
            {
                variable = AddVariable(varName, value?.GetType());
                variable.value = value;
                return variable;
            }
            if (!Variable.TryConvert(value, variable.varType, out object converted))
            {
                Debug.LogError("Can't set a " + value.GetType().Name + " to the " + variable.varType.Name + " variable '" + varName + "' on Blackboard '" + name + "'.");
                return null;
            }
            variable.value = converted;
            return variable;
        }
    }
}
