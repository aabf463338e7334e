/*
 * Holds inspector references to a Magnetic and a StickyChild component and does nothing else.
 */
using UnityEngine;

public class MaterialSystem : MonoBehaviour
{
    public Magnetic magnetic;
    public StickyChild sticky;
}
