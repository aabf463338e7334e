using UnityEngine;

/// <summary> Destroys cubes due to gravity </summary>
[AddComponentMenu("")]
public class CubeKiller : MonoBehaviour
{
    /// <summary>
    /// Destroys anything entering this 3D trigger, not only cubes.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
