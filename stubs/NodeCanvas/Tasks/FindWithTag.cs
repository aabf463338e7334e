// Stand-in for NodeCanvas's built-in action FindWithTag (NodeCanvas.Tasks.Actions): saves the first active
// object with the tag into a blackboard variable, then succeeds.
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    public class FindWithTag : ActionTask
    {
        public BBParameter<string> searchTag = "Untagged";
        public BBParameter<GameObject> saveAs;

        protected override void OnExecute()
        {
            saveAs.value = GameObject.FindGameObjectWithTag(searchTag.value);
            EndAction(true);
        }
    }
}
