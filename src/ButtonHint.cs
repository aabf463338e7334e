/*
 * Component whose constructor and lifecycle methods are all empty, so it adds no behaviour.
 */
using UnityEngine;

public class ButtonHint : MonoBehaviour
{
    public ButtonHint()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
