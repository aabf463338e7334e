/*
 * Provides a singleton component whose Start and Update do nothing.
 */
using UnityEngine;

public class DifficultyController : Singleton<DifficultyController>
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
