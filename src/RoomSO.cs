/*
 * Editor asset holding sixteen weighted drop tables of room-cell prefabs, one for each
 * RoomCellTemplate listed in the mapping. Inspector buttons refill a table from Resources under
 * GeneratedCells/biome/template/, weighting each prefab by its cell difficulty, and then validate
 * every table. The import-all button runs the single-template import once for each enum value.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Room")]
public class RoomSO : SerializedScriptableObject
{
    /// <summary>
    /// Maps each template to the field holding its table. It is null until an import or clear
    /// builds it, and the methods below reach the serialized tables through it.
    /// </summary>
    private Dictionary<RoomCellTemplate, LootDropTableGameObject> droptableByCellDimension;

    #region Importer
    [BoxGroup("Importer")]
    public BiomeType selectedRoomBiomeType;
    [BoxGroup("Importer")]
    public RoomCellTemplate selectedRoomCellTemplate;
    /// <summary>
    /// Weight for cells of each difficulty; 0 keeps that difficulty out of the import. Every
    /// difficulty that a loaded cell reports needs a key here, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    [BoxGroup("Importer")]
    public Dictionary<Difficulty, int> cellWeightByDifficulty;

    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportRoomCellsBySelectedTemplate()
    {
        // Rebuilt on each call, so the entries point at whatever tables the fields hold now.
        droptableByCellDimension = new Dictionary<RoomCellTemplate, LootDropTableGameObject>()
        {
            {RoomCellTemplate.Cell_1x1, roomCellsWholePiece },
            {RoomCellTemplate.Cell_UN, roomCellsUpNarrowPiece },
            {RoomCellTemplate.Cell_CN, roomCellsCenterNarrowPiece },
            {RoomCellTemplate.Cell_BN, roomCellsBottomNarrowPiece },
            {RoomCellTemplate.Cell_LW, roomCellsLeftWidePiece },
            {RoomCellTemplate.Cell_CW, roomCellsCenterWidePiece },
            {RoomCellTemplate.Cell_RW, roomCellsRightWidePiece },
            {RoomCellTemplate.Cell_UL, roomCellsUpLeft },
            {RoomCellTemplate.Cell_UC, roomCellsUpCenter },
            {RoomCellTemplate.Cell_UR, roomCellsUpRight },
            {RoomCellTemplate.Cell_CL, roomCellsCenterLeft },
            {RoomCellTemplate.Cell_CC, roomCellsCenterCenter },
            {RoomCellTemplate.Cell_CR, roomCellsCenterRight },
            {RoomCellTemplate.Cell_BL, roomCellsBottomLeft },
            {RoomCellTemplate.Cell_BC, roomCellsBottomCenter },
            {RoomCellTemplate.Cell_BR, roomCellsBottomRight },
        };
        // Only the selected template's table is emptied, so a single import leaves the other
        // tables untouched. A template not listed above throws here.
        droptableByCellDimension[selectedRoomCellTemplate].lootDropItems.Clear();

        string biome = selectedRoomBiomeType.ToString();
        string cellType = selectedRoomCellTemplate.ToString();
        // Enum names are used verbatim: Cell_UL loads from GeneratedCells/<biome name>/Cell_UL/.
        // An empty folder leaves the table empty.
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedCells/"+biome+"/"+cellType+"/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            // Prefabs without a RoomCell are skipped because their difficulty can't be read.
            RoomCell cell = fragments[i].GetComponent<RoomCell>();
            if (cell == null)
                continue;
            // With weight 3 for one difficulty and 0 for another, only cells of the first are
            // added, each with weight 3, so no table ever holds a zero-weight entry.
            if(cellWeightByDifficulty[cell.cellDifficulty] == 0)
            {
                continue;
            }

            LootDropItemGameObject cellItem = new LootDropItemGameObject();
            cellItem.item = fragments[i];
            cellItem.probabilityWeight = cellWeightByDifficulty[cell.cellDifficulty];
            droptableByCellDimension[selectedRoomCellTemplate].lootDropItems.Add(cellItem);
        }

        // Validates all sixteen tables, not only the edited one, so ImportAllRoomCells validates
        // each table once per template it imports.
        OnValidate();
    }

    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAllRoomCells()
    {
        // Every RoomCellTemplate value must have a mapping entry. Afterward,
        // selectedRoomCellTemplate is left at the last value Enum.GetValues returned.
        Array templates = Enum.GetValues(typeof(RoomCellTemplate));
        foreach(var v in templates)
        {
            selectedRoomCellTemplate = (RoomCellTemplate)v;
            ImportRoomCellsBySelectedTemplate();
        }
    }

    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ClearAllRoomCells()
    {
        droptableByCellDimension = new Dictionary<RoomCellTemplate, LootDropTableGameObject>()
        {
            {RoomCellTemplate.Cell_1x1, roomCellsWholePiece },
            {RoomCellTemplate.Cell_UN, roomCellsUpNarrowPiece },
            {RoomCellTemplate.Cell_CN, roomCellsCenterNarrowPiece },
            {RoomCellTemplate.Cell_BN, roomCellsBottomNarrowPiece },
            {RoomCellTemplate.Cell_LW, roomCellsLeftWidePiece },
            {RoomCellTemplate.Cell_CW, roomCellsCenterWidePiece },
            {RoomCellTemplate.Cell_RW, roomCellsRightWidePiece },
            {RoomCellTemplate.Cell_UL, roomCellsUpLeft },
            {RoomCellTemplate.Cell_UC, roomCellsUpCenter },
            {RoomCellTemplate.Cell_UR, roomCellsUpRight },
            {RoomCellTemplate.Cell_CL, roomCellsCenterLeft },
            {RoomCellTemplate.Cell_CC, roomCellsCenterCenter },
            {RoomCellTemplate.Cell_CR, roomCellsCenterRight },
            {RoomCellTemplate.Cell_BL, roomCellsBottomLeft },
            {RoomCellTemplate.Cell_BC, roomCellsBottomCenter },
            {RoomCellTemplate.Cell_BR, roomCellsBottomRight },
        };
        // Empties each table's item list in place; the table objects stay assigned.
        foreach (var v in droptableByCellDimension)
        {
            v.Value.lootDropItems.Clear();
        }
    }
    #endregion

    /// <summary>
    /// Field order has no effect on importing; the mapping above decides which template fills which
    /// table.
    /// </summary>
    [BoxGroup("Whole room cells")] public LootDropTableGameObject roomCellsWholePiece;
    [BoxGroup("Narrow room cells")] public LootDropTableGameObject roomCellsUpNarrowPiece;
    [BoxGroup("Narrow room cells")] public LootDropTableGameObject roomCellsCenterNarrowPiece;
    [BoxGroup("Narrow room cells")] public LootDropTableGameObject roomCellsBottomNarrowPiece;
    [BoxGroup("Wide room cells")] public LootDropTableGameObject roomCellsLeftWidePiece;
    [BoxGroup("Wide room cells")] public LootDropTableGameObject roomCellsCenterWidePiece;
    [BoxGroup("Wide room cells")] public LootDropTableGameObject roomCellsRightWidePiece;
    [BoxGroup("Top row cells")] public LootDropTableGameObject roomCellsUpLeft;
    [BoxGroup("Top row cells")] public LootDropTableGameObject roomCellsUpCenter;
    [BoxGroup("Top row cells")] public LootDropTableGameObject roomCellsUpRight;
    [BoxGroup("Center row cells")] public LootDropTableGameObject roomCellsCenterLeft;
    [BoxGroup("Center row cells")] public LootDropTableGameObject roomCellsCenterCenter;
    [BoxGroup("Center row cells")] public LootDropTableGameObject roomCellsCenterRight;
    [BoxGroup("Bottom row cells")] public LootDropTableGameObject roomCellsBottomLeft;
    [BoxGroup("Bottom row cells")] public LootDropTableGameObject roomCellsBottomCenter;
    [BoxGroup("Bottom row cells")] public LootDropTableGameObject roomCellsBottomRight;
    /// <summary>
    /// Unity calls this when the asset loads or when an inspector value changes; the import buttons
    /// also call it directly.
    /// </summary>
    void OnValidate()
    {
        roomCellsWholePiece.ValidateTable();
        roomCellsUpNarrowPiece.ValidateTable();
        roomCellsCenterNarrowPiece.ValidateTable();
        roomCellsBottomNarrowPiece.ValidateTable();
        roomCellsLeftWidePiece.ValidateTable();
        roomCellsCenterWidePiece.ValidateTable();
        roomCellsRightWidePiece.ValidateTable();
        roomCellsUpLeft.ValidateTable();
        roomCellsUpCenter.ValidateTable();
        roomCellsUpRight.ValidateTable();
        roomCellsCenterLeft.ValidateTable();
        roomCellsCenterCenter.ValidateTable();
        roomCellsCenterRight.ValidateTable();
        roomCellsBottomLeft.ValidateTable();
        roomCellsBottomCenter.ValidateTable();
        roomCellsBottomRight.ValidateTable();
    }
}
