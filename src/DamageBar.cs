/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class DamageBar : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
