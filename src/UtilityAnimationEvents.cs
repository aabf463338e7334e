/*
 * Component with empty Start and Update; it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UtilityAnimationEvents : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
