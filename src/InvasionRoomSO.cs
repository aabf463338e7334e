/*
 * Editor-side asset that keeps nine weighted prefab tables, one for each position of a
 * three-by-three room grid. Its inspector buttons fill a table by loading every prefab under a
 * Resources folder named after the room role and the chosen cell template. Only prefabs that carry
 * an InvasionRoomCell component are kept. Other buttons fill every template in turn or empty all
 * nine tables, and after an import the tables are revalidated through OnValidate.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using Sirenix.OdinInspector;
using IXLANO;

[CreateAssetMenu(menuName = "InvasionRoom")]
public class InvasionRoomSO : SerializedScriptableObject
{
    [BoxGroup("Importer")]
    public InvasionRoomRole invasionRoomRole;
    [BoxGroup("Importer")]
    public InvasionRoomCellTemplate selectedRoomCellTemplate;
    [BoxGroup("Importer")]
    public Dictionary<Difficulty, int> cellWeightByDifficulty;
    /// <summary>
    /// Built fresh inside each import or clear call from the nine fields below, so a lookup reaches
    /// whichever table is currently assigned to that position.
    /// </summary>
    private Dictionary<InvasionRoomCellTemplate, LootDropTableGameObject> droptableByCellDimension;

    [BoxGroup("Top row cells")]
    public LootDropTableGameObject roomCellsUpLeft;
    [BoxGroup("Top row cells")]
    public LootDropTableGameObject roomCellsUpCenter;
    [BoxGroup("Top row cells")]
    public LootDropTableGameObject roomCellsUpRight;
    [BoxGroup("Center row cells")]
    public LootDropTableGameObject roomCellsCenterLeft;
    [BoxGroup("Center row cells")]
    public LootDropTableGameObject roomCellsCenterCenter;
    [BoxGroup("Center row cells")]
    public LootDropTableGameObject roomCellsCenterRight;
    [BoxGroup("Bottom row cells")]
    public LootDropTableGameObject roomCellsBottomLeft;
    [BoxGroup("Bottom row cells")]
    public LootDropTableGameObject roomCellsBottomCenter;
    [BoxGroup("Bottom row cells")]
    public LootDropTableGameObject roomCellsBottomRight;

    [BoxGroup("Importer", order: -1), Button]
    public void ImportRoomCellsBySelectedTemplate()
    {
        // A template value missing from this map makes the lookups below throw, and
        // ImportAllRoomCells visits every enum value, so each value needs an entry here.
        this.droptableByCellDimension = new Dictionary<InvasionRoomCellTemplate, LootDropTableGameObject>()
        {
            {InvasionRoomCellTemplate.Cell_UL, roomCellsUpLeft},
            {InvasionRoomCellTemplate.Cell_UC, roomCellsUpCenter},
            {InvasionRoomCellTemplate.Cell_UR, roomCellsUpRight},
            {InvasionRoomCellTemplate.Cell_CL, roomCellsCenterLeft},
            {InvasionRoomCellTemplate.Cell_CC, roomCellsCenterCenter},
            {InvasionRoomCellTemplate.Cell_CR, roomCellsCenterRight},
            {InvasionRoomCellTemplate.Cell_BL, roomCellsBottomLeft},
            {InvasionRoomCellTemplate.Cell_BC, roomCellsBottomCenter},
            {InvasionRoomCellTemplate.Cell_BR, roomCellsBottomRight}
        };

        // Clearing first makes a repeated import replace the table's entries instead of appending
        // duplicates.
        droptableByCellDimension[selectedRoomCellTemplate].lootDropItems.Clear();
        // For role R and template Cell_UL the folder is GeneratedInvasionCells/R/Cell_UL/; an
        // empty or missing folder yields no prefabs and leaves the table empty.
        GameObject[] prefabs = Resources.LoadAll<GameObject>("GeneratedInvasionCells/" + invasionRoomRole.ToString() + "/" + selectedRoomCellTemplate.ToString() + "/");
        foreach (GameObject currentItem in prefabs)
        {
            InvasionRoomCell invasionRoomCell = currentItem.GetComponent<InvasionRoomCell>();
            if (invasionRoomCell == null)
                continue;

            LootDropItemGameObject newLootDropItemGameObject = new LootDropItemGameObject();
            newLootDropItemGameObject.item = currentItem;
            // Every imported cell gets the same weight of 100, so within one table all cells start
            // with equal weights.
            newLootDropItemGameObject.probabilityWeight = 100;
            droptableByCellDimension[selectedRoomCellTemplate].lootDropItems.Add(newLootDropItemGameObject);
        }
        // Revalidates all nine tables, not only the one just filled.
        OnValidate();
    }

    [BoxGroup("Importer", order: -1), Button]
    public void ImportAllRoomCells()
    {
        foreach(object obj in Enum.GetValues(typeof(InvasionRoomCellTemplate)))
        {
            // Reassigns the serialized selection on each pass, so after the loop it holds the last
            // enum value.
            selectedRoomCellTemplate = (InvasionRoomCellTemplate)obj;
            ImportRoomCellsBySelectedTemplate();
        }
    }

    [BoxGroup("Importer", order: -1), Button]
    public void ClearAllRoomCells()
    {
        this.droptableByCellDimension = new Dictionary<InvasionRoomCellTemplate, LootDropTableGameObject>()
        {
            {InvasionRoomCellTemplate.Cell_UL, roomCellsUpLeft},
            {InvasionRoomCellTemplate.Cell_UC, roomCellsUpCenter},
            {InvasionRoomCellTemplate.Cell_UR, roomCellsUpRight},
            {InvasionRoomCellTemplate.Cell_CL, roomCellsCenterLeft},
            {InvasionRoomCellTemplate.Cell_CC, roomCellsCenterCenter},
            {InvasionRoomCellTemplate.Cell_CR, roomCellsCenterRight},
            {InvasionRoomCellTemplate.Cell_BL, roomCellsBottomLeft},
            {InvasionRoomCellTemplate.Cell_BC, roomCellsBottomCenter},
            {InvasionRoomCellTemplate.Cell_BR, roomCellsBottomRight}
        };

        foreach (KeyValuePair<InvasionRoomCellTemplate, LootDropTableGameObject> entry in droptableByCellDimension)
        {
            // Only the item lists are emptied; the nine table objects stay assigned.
            entry.Value.lootDropItems.Clear();
        }
    }
        

    private void OnValidate()
    {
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
