using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

/// <summary>
/// Has no state or behaviour; adding it to an object changes nothing.
/// </summary>
public class PathfindingSystem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
