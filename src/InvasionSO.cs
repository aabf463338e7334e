/*
 * Configuration asset for one invasion: the room assets by role, the skeleton table and the wave
 * settings. Enemies, waiting flags, countdown times and per-wave difficulty are drawn from random
 * tables. OnValidate revalidates those six tables whenever Unity validates the asset.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using IXLANO;

[CreateAssetMenuAttribute(menuName = "Invasion")]
public class InvasionSO : SerializedScriptableObject
{
    public InvasionRoomSO startingRoomSO;
    public InvasionRoomSO structureRoomSO;
    public InvasionRoomSO neutralRoomSO;
    public InvasionRoomSO enemySpawnRoomSO;
    public InvasionRoomSO exitRoomSO;

    [BoxGroup("Skeleton")]
    public LootDropTableGameObject invasionSkeletonLDT = new LootDropTableGameObject();

    /// <summary>
    /// MinValue(1) keeps these inspector values at 1 or more; maxNumberOfSubwaves has no such floor
    /// and defaults to 0.
    /// </summary>
    [BoxGroup("Waves"),MinValue(1)]
    public int minNumberOfWaves = 1;
    [BoxGroup("Waves"), MinValue(1)]
    public int maxNumberOfWaves = 1;
    [BoxGroup("Waves"), MinValue(1)]
    public int minNumberOfSubwaves = 1;
    [BoxGroup("Waves")]
    public int maxNumberOfSubwaves;
    [BoxGroup("Waves")]
    public LootDropTableGameObject wavesEnemiesLDT = new LootDropTableGameObject();
    [BoxGroup("Waves")]
    public LootDropTableBoolType waitBeforeWaveLDT = new LootDropTableBoolType();
    [BoxGroup("Waves")]
    public LootDropTableBoolType waitBeforeNextSubwaveLDT = new LootDropTableBoolType();
    [BoxGroup("Waves")]
    public LootDropTableIntType countdownTimeLDT = new LootDropTableIntType();
    [BoxGroup("Waves")]
    public LootDropTableIntType difficultyPerWave = new LootDropTableIntType();
        
    [BoxGroup("Waves")]
    public int minTimeBeforeNextSubwave;
    [BoxGroup("Waves")]
    public int maxTimeBeforeNextSubwave;

    private void OnValidate()
    {
        invasionSkeletonLDT.ValidateTable();
        wavesEnemiesLDT.ValidateTable();
        waitBeforeWaveLDT.ValidateTable();
        waitBeforeNextSubwaveLDT.ValidateTable();
        countdownTimeLDT.ValidateTable();
        difficultyPerWave.ValidateTable();
    }
}
