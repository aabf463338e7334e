/*
 * Runs development aids picked by inspector toggles: grid position markers, room tinting by role,
 * a timed scene reload, an FPS readout and a debug panel showing the dungeon seed and current cell
 * name. Start reads the toggles once and sets up each aid, pulling data from DungeonController and
 * PlayerLocationController, so those must already hold their results when Start runs. The panel
 * texts are found under _Canvas only in Dungeon or Invasion scenes. Update writes to FPStext every
 * frame while showFPS is on, so it needs FPStext assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Sirenix.OdinInspector;

public class DebugController : Singleton<DebugController>
{
    public GameObject dungeonGridCoordinatesParent;
    public GameObject dungeonGridCoordinatesPoint;

    public bool showDungeonGridPoints;

    [BoxGroup("RoomColors")]
    public bool colorRoomsBasedOnRoles;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color startingRoomColor;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color treasuryRoomColor;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color bossRoomColor;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color normalRoomColor;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color lockedRoomColor;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color keyRoomColor;

    [BoxGroup("RoomColors")]
    [ShowIf("colorRoomsBasedOnRoles", true)]
    [ColorPalette("RoomRoles")]
    public Color puzzleRoomColor;

    public bool roomGenerationTest;

    [ShowIf("roomGenerationTest", true)]
    public int secondsToRestart;

    public bool showFPS;
    
    /// <summary>
    /// Smoothed frame time in seconds, carried across frames by Update.
    /// </summary>
    private float deltaTime = 0.0f;
    public bool showDungeonInfo;
    public bool invasionDebug;
    public GameObject debugPanel;
    public TextMeshProUGUI FPStext;
    public TextMeshProUGUI dungeonSeedText;
    public TextMeshProUGUI cellTemplateText;

    void Start()
    {
        if (showDungeonGridPoints)
        {
            CreateDungeonGridPoint();
        }

        if (colorRoomsBasedOnRoles)
        {
            ColorRoomsBasedOnRole();
        }

        if (roomGenerationTest)
        {
            StartCoroutine(RestartSceneEverySecond());
        }

        if (showDungeonInfo)
        {
            // The panel is looked up only in Dungeon scenes; elsewhere the text fields keep their
            // inspector values.
            if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
            {
                debugPanel = GameObject.Find("_Canvas").transform.Find("DebugPanel").gameObject;
                debugPanel.SetActive(true);

                FPStext = debugPanel.transform.Find("FPSText").gameObject.GetComponent<TextMeshProUGUI>();
                dungeonSeedText = debugPanel.transform.Find("DungeonSeedText").gameObject.GetComponent<TextMeshProUGUI>();
                cellTemplateText = debugPanel.transform.Find("CellTemplateText").gameObject.GetComponent<TextMeshProUGUI>();

                SetDungeonSeedText();
                SetCellTemplateText();
                // Subscribes after the first text is written, so later cell changes refresh it.
                TrackDungeonInfo();
            }
        }

        if(invasionDebug)
        {
            if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Invasion)
            {
                debugPanel = GameObject.Find("_Canvas").transform.Find("DebugPanel").gameObject;
                debugPanel.SetActive(true);

                FPStext = debugPanel.transform.Find("FPSText").gameObject.GetComponent<TextMeshProUGUI>();
                dungeonSeedText = debugPanel.transform.Find("DungeonSeedText").gameObject.GetComponent<TextMeshProUGUI>();
                cellTemplateText = debugPanel.transform.Find("CellTemplateText").gameObject.GetComponent<TextMeshProUGUI>();

                // In Invasion, only the FPS and cell texts are cleared; the seed text keeps what
                // the panel holds.
                FPStext.text = string.Empty;
                cellTemplateText.text = string.Empty;
            }
        }
    }

    void Update()
    {
        if (showFPS)
        {
            // Exponential moving average that weights each new unscaled frame by 0.1. From 0.020
            // s, a 0.030 s frame gives 0.021 s, shown as 21.0 ms and 48, since 1/0.021 ≈ 47.6
            // rounded by the "0." format.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            FPStext.text = string.Format("FPS: {0:0.0} ms ({1:0.})", msec, fps);
        }
    }

    private void TrackDungeonInfo()
    {
        if (!showDungeonInfo)
            return;

        // The guard repeats Start's check, so a direct call does nothing unless showDungeonInfo is
        // set.
        PlayerLocationController.Instance.cellChangedEvent += SetCellTemplateText;
    }

    public void SetDungeonSeedText()
    {
        // Null when the debug panel was never looked up, which makes this a no-op.
        if (dungeonSeedText == null)
            return;

        dungeonSeedText.text = $"DUNGEON SEED: {DungeonController.Instance.usedSeed}";
    }

    public void SetCellTemplateText()
    {
        if (cellTemplateText == null)
            return;

        // Strips the "(Clone)" suffix that Instantiate adds, so "CELL TEMPLATE: Corridor(Clone)"
        // becomes "CELL TEMPLATE: Corridor".
        cellTemplateText.text = $"CELL TEMPLATE: {PlayerLocationController.Instance.CurrentCell.name}".Replace("(Clone)", string.Empty);
    }

    IEnumerator RestartSceneEverySecond()
    {
        // Waits secondsToRestart seconds once, then reloads the active scene by build index, so
        // the scene must be in the build settings.
        yield return new WaitForSeconds(secondsToRestart);

        RestartScene();
    }

    public void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void CreateDungeonGridPoint()
    {
        DungeonSO dungeonSO = DungeonController.Instance.dungeonSO;

        foreach (Vector2 freeDungeonGridPosition in DungeonController.Instance.freeDungeonGridPositions)
        {
            GameObject point = Instantiate(dungeonGridCoordinatesPoint);
            // Scales grid coordinates by the grid unit size in tiles. For example, (2, 3) with a
            // unit of (16, 12) lands at (32, 36) and is named Coordinate_2_3.
            point.transform.position = new Vector2(freeDungeonGridPosition.x * dungeonSO.gridUnitSizeInTiles.x, freeDungeonGridPosition.y * dungeonSO.gridUnitSizeInTiles.y);
            point.name = "Coordinate_" + freeDungeonGridPosition.x + "_" + freeDungeonGridPosition.y;
            // Parenting after placement keeps the world position set above.
            point.transform.SetParent(dungeonGridCoordinatesParent.transform);
        }
    }

    private void ColorRoomsBasedOnRole()
    {
        foreach (GameObject generatedRoom in DungeonController.Instance.generatedRooms)
        {
            Room generatedRoomComponent = generatedRoom.GetComponent<Room>();

            foreach (GameObject roomCell in generatedRoomComponent.roomCells)
            {
                RoomCell roomCellComponent = roomCell.GetComponent<RoomCell>();

                // Only normal, boss, puzzle and starting rooms are tinted; other roles fall to
                // default and keep their current tint. Only the first tilemap of each cell is
                // changed.
                switch (generatedRoomComponent.roomRole)
                {
                    case RoomRole.NormalRoom:
                        roomCellComponent.tilemapGroup[0].TintColor = normalRoomColor;
                        break;
                    case RoomRole.BossRoom:
                        roomCellComponent.tilemapGroup[0].TintColor = bossRoomColor;
                        break;
                    case RoomRole.PuzzleRoom:
                        roomCellComponent.tilemapGroup[0].TintColor = puzzleRoomColor;
                        break;
                    case RoomRole.StartingRoom:
                        roomCellComponent.tilemapGroup[0].TintColor = startingRoomColor;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
