/*
 * Succeeds only while the GameController singleton's current game state is Invasion.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class IsInvasion : ConditionTask
{
    protected override bool OnCheck()
    {
        return IsInvasionScene();
    }

    /// <summary>
    /// Every state other than Invasion gives false.
    /// </summary>
    bool IsInvasionScene()
    {
        if (Singleton<GameController>.Instance.currentGameState == GameState.Invasion)
        {
            return true;
        }

        return false;
    }

}
