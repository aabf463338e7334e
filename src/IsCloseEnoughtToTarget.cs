/*
 * Declares a condition task in the IXLANO category that has no members of its own.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine.AI;
using UnityEngine;

[Category("✫ IXLANO")]
public class IsCloseEnoughtToTarget : ConditionTask
{

}
