// Stand-in for BayatGames.SaveGamePro.Serialization.ISaveGameReader (Save Game Pro): what a custom
// SaveGameType reads a saved object with, one named property after another.
using System.Collections.Generic;

namespace BayatGames.SaveGamePro.Serialization
{
    public interface ISaveGameReader
    {
        /// <summary>The names of the saved properties; while one is enumerated, ReadProperty reads its value.</summary>
        IEnumerable<string> Properties { get; }

        T ReadProperty<T>();

        void ReadIntoProperty<T>(T value);
    }
}
