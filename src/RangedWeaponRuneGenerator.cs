using UnityEngine;

/// <summary>
/// Holds no behaviour; Start and Update have empty bodies.
/// </summary>
public class RangedWeaponRuneGenerator : MonoBehaviour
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
