/*
 * Empty Odin-serialized ScriptableObject asset type, created from the Difficulty asset menu.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Difficulty")]
public class DifficultySO : SerializedScriptableObject
{
}
