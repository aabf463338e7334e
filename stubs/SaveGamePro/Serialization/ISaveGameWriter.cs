// Stand-in for BayatGames.SaveGamePro.Serialization.ISaveGameWriter (Save Game Pro): what a custom
// SaveGameType writes an object's named properties with.
namespace BayatGames.SaveGamePro.Serialization
{
    public interface ISaveGameWriter
    {
        void WriteProperty<T>(string identifier, T value);
    }
}
