/*
 * Holds a level name label and a list of level objects; Start and Update are empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class WorldMapController : MonoBehaviour
{
    public TextMeshProUGUI levelName;

    public List<GameObject> levelsGOs;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
