using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// The credits (GameState.Credits): the scene starts by playing its cutscene, the credits' timeline, on its director.
/// </summary>
static partial class Scenes
{
    static void Credits()
    {
        Make("Director").AddComponent<PlayableDirector>();
        Make("CutsceneController").AddComponent<CutsceneController>().startingCutscene = Resources.Load<PlayableAsset>("Timelines/Credits");
    }
}
