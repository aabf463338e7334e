// Stand-in for NodeCanvas.BehaviourTrees (NodeCanvas): a behaviour tree asset and its owner component. The
// owner ticks the tree once a frame: the root runs, and when it has finished (success or failure) the whole
// tree is reset and runs again from the top next frame, as NodeCanvas repeats a tree by default.
//
// The asset, e.g. Assets/Resources/BehaviourTrees/Player.json:
//   { "type": "BehaviourTree", "fields": { "root":
//       { "type": "Selector", "dynamic": true, "children": [
//           { "type": "Sequence", "dynamic": true, "children": [
//               { "type": "ConditionNode", "condition": { "type": "IsPlayerTryingToMoveCondition", "character": { "name": "character" } } },
//               { "type": "ActionNode", "action": { "type": "PlayerMoveAction", "character": { "name": "character" } } } ] },
//           { "type": "ActionNode", "action": { "type": "SetVelocityToZeroAction", "myRigidbody": { "name": "rigidbody" } } } ] } } }
// and the owner in a prefab: { "type": "BehaviourTreeOwner", "fields": { "graph": "BehaviourTrees/Player" } }.
using UnityEngine;
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTree : Graph
    {
        /// <summary>The node the tree starts from every tick.</summary>
        public BTNode root;

        protected override void OnGraphUpdate()
        {
            if (root == null) return;
            if (root.Execute(agent, blackboard) != Status.Running) root.Reset();
        }

        protected override void OnGraphStopped()
        {
            root?.Reset();
        }

        protected override void OnGraphPaused()
        {
            root?.Pause();
        }
    }

    public class BehaviourTreeOwner : GraphOwner<BehaviourTree>
    {
    }
}
