// Stand-in for BayatGames.SaveGamePro.Serialization.Types.SaveGameType (Save Game Pro): the base of the
// custom serializers that save and load a component type as named properties.
using System;
using UnityEngine;

namespace BayatGames.SaveGamePro.Serialization.Types
{
    public abstract class SaveGameType
    {
        public abstract Type AssociatedType { get; }

        public abstract void Write(object value, ISaveGameWriter writer);

        public abstract object Read(ISaveGameReader reader);

        public abstract void ReadInto(object value, ISaveGameReader reader);

        /// <summary>A new GameObject holding a new component of type T, for a component being loaded.</summary>
        protected virtual T CreateComponent<T>() where T : Component
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
