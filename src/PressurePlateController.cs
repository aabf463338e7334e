/*
 * Spawns a Zoe prefab at a target object's position and moves the enemy spawn particles there.
 * zoeSummoned and pressurePlates are not read by the method shown.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PressurePlateController : Singleton<PressurePlateController>
{
    public bool zoeSummoned = false;
    public List<PressurePlate> pressurePlates = new List<PressurePlate>();

    
    public void SummonZoe(GameObject targetPosition)
    {
        // Loading needs a prefab named "Zoe" inside a Resources folder.
        GameObject zoe = Instantiate(Resources.Load<GameObject>("Zoe"));
        zoe.transform.position = targetPosition.transform.position;
        Singleton<ParticleController>.Instance.GetEnemySpawnParticles().transform.position = targetPosition.transform.position;
    }

 }
