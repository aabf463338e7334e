/*
 * Tests the developer tools on a seeded floor: the debug panel's text, the tint of the start and
 * boss rooms, the grid coordinate markers, the fog keys, GIF capture, the timed rebuild of the
 * floor, and the pruning of old GIF files. Each test runs inside WithTools, which sets
 * Scenes.DebugSeconds before the floor is entered and resets it afterwards. Gifs lists the saved
 * captures sorted by file name.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class DebugToolsTests
{
    // A floor of seed 7 entered with the developer tools on (--debug SECONDS), kept on for the whole test.
    static void WithTools(int seconds, System.Action<GameRun> test)
    {
        // The setting must be in place before InDungeon enters the floor. The finally resets it to
        // null, so a failing test does not leave the tools on for the next test.
        Scenes.DebugSeconds = seconds;
        try
        {
            using GameRun run = DungeonTests.InDungeon(7);
            test(run);
            // This is checked after the test body, so any exception the engine logged during a
            // step fails the test even when every assertion passed.
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            Scenes.DebugSeconds = null;
        }
    }

    static string[] Gifs(GameRun run)
    {
        // Sorting by name gives a stable order. DeletingOldGifsKeepsTheNewestNine takes index 0 as
        // the file it expects the delete to remove.
        return Directory.GetFiles(run.DataPath, "GifCapture-*.gif").OrderBy(file => file).ToArray();
    }

    [Fact]
    public void TheDeveloperToolsShowTheFloorRecordItAndRemakeIt()
    {
        WithTools(1, run =>
        {
            Transform panel = GameObject.Find("_Canvas").transform.Find("DebugPanel");
            Assert.True(panel.gameObject.activeSelf);
            Assert.StartsWith("FPS: ", panel.Find("FPSText").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("DUNGEON SEED: 7", panel.Find("DungeonSeedText").GetComponent<TMPro.TMP_Text>().text);
            // The instantiated cell object carries Unity's "(Clone)" suffix, which the panel text
            // does not show, so it is stripped before comparing.
            Assert.Equal("CELL TEMPLATE: " + PlayerLocationController.Instance.CurrentCell.name.Replace("(Clone)", ""), panel.Find("CellTemplateText").GetComponent<TMPro.TMP_Text>().text);

            Room start = DungeonTests.Rooms[0];
            // Only the first tilemap of each cell is checked for the tint.
            Assert.All(start.roomCells, cell => Assert.Equal(DebugController.Instance.startingRoomColor, cell.GetComponent<RoomCell>().tilemapGroup[0].TintColor));
            Room boss = DungeonTests.Rooms.Single(room => room.roomRole == RoomRole.BossRoom);
            Assert.All(boss.roomCells, cell => Assert.Equal(DebugController.Instance.bossRoomColor, cell.GetComponent<RoomCell>().tilemapGroup[0].TintColor));

            Transform points = GameObject.Find("DungeonGridCoordinates").transform;
            Vector2 free = DungeonController.Instance.freeDungeonGridPositions[0];
            Vector2 unit = DungeonController.Instance.dungeonSO.gridUnitSizeInTiles;
            Assert.Equal(DungeonController.Instance.freeDungeonGridPositions.Count, points.childCount);
            // There is one marker per free grid position, placed at that position scaled by the
            // grid unit size in tiles. For example, free (2,3) with a unit of (24,24) sits at
            // (48,72,0).
            Assert.Equal(new Vector3(free.x * unit.x, free.y * unit.y), points.Find("Coordinate_" + free.x + "_" + free.y).position);

            // The fog's keys: 9 darkens, 0 lights again.
            GameObject fog = FogOfWarController.Instance.transform.Find("BigLightedArea").gameObject;
            run.Run("hold Alpha9", "wait 1", "release Alpha9");
            Assert.True(fog.activeSelf);
            run.Run("hold Alpha0", "wait 1", "release Alpha0");
            Assert.False(fog.activeSelf);

            // Space saves the last frames: 15 a second, blank, of the recorder's size.
            run.Run("wait 20", "press Space");
            byte[] gif = File.ReadAllBytes(Assert.Single(Gifs(run)));
            Assert.Equal("GIF89a", System.Text.Encoding.ASCII.GetString(gif, 0, 6));
            // Bytes 6 to 9 of a GIF hold the logical screen width and height as little-endian
            // 16-bit values, so 320 by 200 is 64, 1, 200, 0.
            Assert.Equal(new byte[] { 320 & 255, 320 >> 8, 200, 0 }, gif.Skip(6).Take(4));
            // 0x3B is the trailer byte that ends a complete GIF.
            Assert.Equal(0x3B, gif.Last());

            // After a second the floor is made again.
            DungeonController first = DungeonController.Instance;
            // Two loads of the Dungeon scene in the output, together with a different controller
            // instance, show the scene itself was loaded again.
            run.Run("wait 40");
            Assert.Equal(2, Regex.Matches(run.Output, "scene Dungeon").Count);
            Assert.NotSame(first, DungeonController.Instance);
        });
    }

    [Fact]
    public void DeletingOldGifsKeepsTheNewestNine()
    {
        WithTools(0, run =>
        {
            for (int i = 0; i < 9; i++)
            {
                // Each Space press saves one capture, so nine presses make nine files, and the
                // delete leaves them all.
                run.Run("press Space");
            }
            string oldest = Gifs(run)[0];
            run.Run("call SaveLoadController DeleteOldGIFS");
            Assert.Equal(9, Gifs(run).Length);

            // A tenth capture is one too many. After the delete the count is back to nine, and the
            // file that sorted first is gone.
            run.Run("press Space", "call SaveLoadController DeleteOldGIFS");
            Assert.Equal(9, Gifs(run).Length);
            Assert.DoesNotContain(oldest, Gifs(run));
        });
    }
}
