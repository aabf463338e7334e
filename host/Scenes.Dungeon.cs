using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dungeon floor (GameState.Dungeon): the HUD, the controllers the floor's rooms reach for, then the
/// DungeonController, which builds the floor on waking, and after it those that read the floor: the
/// pathfinding grid, the hero spawned in the starting room, its location, the camera and the minimap.
/// </summary>
static partial class Scenes
{
    /// <summary>The seed of the next floors (the DungeonController's inspector seed), or null for a new one each floor.</summary>
    public static int? DungeonSeed;

    /// <summary>The developer tools' setting (--debug): null for none, else the seconds before the floor is remade, 0 for never.</summary>
    public static int? DebugSeconds;

    static void Dungeon()
    {
        GameObject canvas = FoenCanvas();
        foreach (string counter in new[] { "GoldenKey", "SilverKey" })
        {
            Text(counter + "Text", At(canvas, "HUDPanel/NumberPanel/" + counter + "Panel"));
        }
        Make("HUDController").AddComponent<HUDController>();
        CanvasControllers(canvas);
        Make("BiomeController").AddComponent<BiomeController>().allBiomeSO = new List<BiomeSO>(Resources.LoadAll<BiomeSO>("Biomes"));
        GameObject goals = Make("RoomGoalController");
        goals.AddComponent<RoomGoalController>().killAllEnemiesRoomGoal = goals.AddComponent<KillAllEnemiesRoomGoal>();
        Make("DoorController").AddComponent<DoorController>();
        var keys = Make("PlayerKeyController").AddComponent<PlayerKeyController>();
        keys.keyPrefab = Resources.Load<GameObject>("Keys/GoldenKey");
        keys.keyHolderMonsterPrefab = Resources.Load<GameObject>("Enemies/Goblin");
        GameObject fog = Make("FogOfWarController");
        foreach (string light in new[] { "BigLightedArea", "SmallLightedArea" })
        {
            GameObject area = Make(light, fog);
            area.AddComponent<Image>();
            area.SetActive(false);
        }
        fog.AddComponent<FogOfWarController>();
        Make("TrapController").AddComponent<TrapController>();
        Make("ScoreController").AddComponent<ScoreController>();
        // The shop room's merchant hides the build shop as it opens.
        BuildShop();

        var dungeon = Make("DungeonController").AddComponent<DungeonController>();
        dungeon.useSeed = DungeonSeed.HasValue;
        dungeon.seed = DungeonSeed.GetValueOrDefault();
        dungeon.generatedRooms = new List<GameObject>();
        dungeon.generatedSuperSecretRooms = new List<GameObject>();
        Make("AstarPath").AddComponent<AstarPath>();
        // Walls, obstacles and breakables block the grid.
        Make("NavMeshController").AddComponent<NavMeshController>().obstacleLayers = new LayerMask { value = (1 << 10) | (1 << 12) | (1 << 19) };
        PlayerControllers(canvas).playerPrefab = Resources.Load<GameObject>("Player");
        Make("PlayerLocationController").AddComponent<PlayerLocationController>();

        CameraParent().AddComponent<DungeonCameraController>();
        LevelInfo(canvas);
        Make("MinimapController").AddComponent<MinimapController>().minimapCamera = Make("MinimapCamera");
        // Developer tools: the DebugController as set in the inspector and a GIF recorder on the camera.
        if (DebugSeconds.HasValue)
        {
            GameObject panel = At(canvas, "DebugPanel");
            foreach (string text in new[] { "FPSText", "DungeonSeedText", "CellTemplateText" })
            {
                Text(text, panel);
            }
            panel.SetActive(false);
            var debug = Make("DebugController").AddComponent<DebugController>();
            debug.showFPS = debug.showDungeonInfo = debug.colorRoomsBasedOnRoles = debug.showDungeonGridPoints = true;
            debug.startingRoomColor = new Color(0f, 1f, 0f);
            debug.bossRoomColor = new Color(1f, 0f, 0f);
            debug.puzzleRoomColor = new Color(0f, 0f, 1f);
            debug.normalRoomColor = new Color(0.5f, 0.5f, 0.5f);
            debug.roomGenerationTest = DebugSeconds > 0;
            debug.secondsToRestart = DebugSeconds.Value;
            debug.dungeonGridCoordinatesParent = Make("DungeonGridCoordinates");
            debug.dungeonGridCoordinatesPoint = Resources.Load<GameObject>("Debug/DungeonGridPoint");
            Camera.main.gameObject.AddComponent<Record>();
        }
    }

    /// <summary>The level's name and the road to the goal around it, shown on the level info screen.</summary>
    static void LevelInfo(GameObject canvas)
    {
        var levelInfo = Make("LevelInfoController").AddComponent<LevelInfoController>();
        levelInfo.roadToGoalSO = Resources.Load<RoadToGoalSO>("RoadToGoal/RoadToGoal");
        levelInfo.levelName = Text("LevelName", At(canvas, "LevelInfoScreen"));
        levelInfo.roadToGoal = At(canvas, "LevelInfoScreen/RoadToGoal");
    }
}
