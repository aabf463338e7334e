// Written as an int into the "behaviourState" blackboard variable (Willy.cs); the behaviour tree
// compares it with these explicit values.
public enum BehaviourState
{
    Follow = 0,
    Shoot = 1,
    ShootLaser = 2
}
