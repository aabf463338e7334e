/*
 * Holds a public list of BiomeSO assets on this controller component.
 */
using System.Collections.Generic;
using UnityEngine;

public class BiomeController : Singleton<BiomeController> {

    public List<BiomeSO> allBiomeSO;
}
