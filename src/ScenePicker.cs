#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class ScenePicker
{
#if UNITY_EDITOR
    public SceneAsset sceneAsset;
#endif

    [SerializeField] 
    public string scenePath;
}
