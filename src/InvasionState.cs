/// <summary>
/// Keys of InvasionFSM.stateByName; Scenes.Invasion makes one state object for each member, and
/// Start is the starting state.
/// </summary>
public enum InvasionState
{
    Start,
    Build,
    Wave,
    Win,
    Loose
}
