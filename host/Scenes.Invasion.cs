using System.Collections.Generic;
using IXLANO;
using UnityEngine;

/// <summary>
/// Invasion mode (GameState.Invasion): the HUD with the portal lives, wave counter, timer and build panel,
/// the controllers the invasion states reach for, the InvasionController (which builds the map on waking)
/// with its FSM and one state object per InvasionState, the pathfinding grid, the hero (placed above the
/// base) and the camera.
/// </summary>
static partial class Scenes
{
    static void Invasion()
    {
        GameObject canvas = FoenCanvas();
        Text("PortalText", At(canvas, "HUDPanel/NumberPanel/PortalLifePanel"));
        Text("WaveText", At(canvas, "HUDPanel/NumberPanel/WavePanel"));
        Text("TimerText", At(canvas, "HUDPanel/NumberPanel/TimerPanel"));
        // The blueprint machine stands in the starting room, below the base.
        Shop("BlueprintMachine", 36f, ShopType.Blueprint, "Blueprints");
        Make("HUDController").AddComponent<HUDController>();
        CanvasControllers(canvas);
        Make("ScoreController").AddComponent<ScoreController>();
        Make("TimerController").AddComponent<TimerController>();
        BuildShop();

        GameObject invasion = Make("InvasionController");
        Make("RoomCells", invasion);
        Make("Waves", invasion);
        var fsm = invasion.AddComponent<InvasionFSM>();
        fsm.lifes = 3;
        fsm.waves = new List<Wave>();
        GameObject states = Make("States", invasion);
        fsm.stateByName = new Dictionary<InvasionState, State>
        {
            { InvasionState.Start, Make("Start", states).AddComponent<InvasionStartState>() },
            { InvasionState.Build, Make("Build", states).AddComponent<InvasionBuildState>() },
            { InvasionState.Wave, Make("Wave", states).AddComponent<InvasionWaveState>() },
            { InvasionState.Win, Make("Win", states).AddComponent<InvasionWinState>() },
            { InvasionState.Loose, Make("Loose", states).AddComponent<InvasionLooseState>() },
        };
        fsm.startingState = fsm.stateByName[InvasionState.Start];
        var invasionController = invasion.AddComponent<InvasionController>();
        invasionController.generatedRooms = new List<GameObject>();
        Make("AstarPath").AddComponent<AstarPath>();
        // Obstacles block the grid.
        Make("NavMeshController").AddComponent<NavMeshController>().obstacleLayers = new LayerMask { value = 1 << 12 };
        PlayerControllers(canvas);
        Object.Instantiate(Resources.Load<GameObject>("Player")).name = "Hero";

        var cameraController = CameraParent().AddComponent<AreaCameraController>();
        cameraController.minCameraPos = new Vector3(-20f, -20f);
        cameraController.maxCameraPos = new Vector3(75f, 31f);
    }

    /// <summary>The build shop, offering the blueprints' buildings.</summary>
    static void BuildShop()
    {
        var buildController = Make("BuildController").AddComponent<BuildController>();
        buildController.shopItemsDB = Resources.Load<ShopDatabaseGO>("DBs/Blueprints");
        buildController.buildingShopSlots = new List<BuildingShopSlot>();
    }
}
