/*
 * Holds a method that sets a 1472 by 832 fullscreen resolution, which Start does not call.
 */
using UnityEngine;

public class FixedCamera : MonoBehaviour
{
    void Start()
    {
    }

    void AssignTheBestResolution()
    {
        Screen.SetResolution(1472, 832, true);
    }
}
