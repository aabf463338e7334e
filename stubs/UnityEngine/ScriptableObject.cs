// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset, loaded from Assets/Resources by
// the asset loader (Headless/Assets.cs), which sends it Awake and OnEnable as Unity does on load.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
