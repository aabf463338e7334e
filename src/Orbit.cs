/*
 * Adds two four-slot arrays to Rotate, one for orbiting objects and one for orbit points.
 */
using UnityEngine;

public class Orbit : Rotate
{
    public GameObject[] gameObjectsOnOrbit = new GameObject[4];
    public GameObject[] orbitPointsOnOrbit = new GameObject[4];
}
