using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;

/// <summary>
/// Asset holding one weighted drop table per fragment location; each table is filled from a
/// matching Resources folder by the importer buttons below.
/// </summary>
[CreateAssetMenu(menuName = "RoomCellFragment")]
public class RoomCellFragmentSO : SerializedScriptableObject
{
    //INCLUDES DROP TABLE WITH ALL EXISTING FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject NeutralFragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING UP FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject Ufragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING RIGHT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject Rfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING DOWN FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject Dfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING LEFT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject Lfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING UP LEFT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject ULSfragments = new LootDropTableGameObject();


    //INCLUDES DROP TABLE WITH ALL EXISTING UP RIGHT (Narrow Shape) FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject URSfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING DOWN RIGHT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject DRSfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING DOWN LEFT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject DLSfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING UP LEFT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject ULfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING UP RIGHT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject URfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING DOWN RIGHT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject DRfragments = new LootDropTableGameObject();
    //INCLUDES DROP TABLE WITH ALL EXISTING DOWN LEFT FRAGMENTS WITH VARIOUS PROBABILITY OF SPAWNING
    public LootDropTableGameObject DLfragments = new LootDropTableGameObject();

    /// <summary>
    /// Filled by ImportAll_C_Fragments like the other location tables, so it also needs validating
    /// in OnValidate.
    /// </summary>
    public LootDropTableGameObject Cfragments = new LootDropTableGameObject();

    /// <summary>
    /// Unity calls this after inspector edits; the importers also call it so tables are revalidated
    /// after their item lists are replaced.
    /// </summary>
    private void OnValidate()
    {
        //Validates all drop tables
        NeutralFragments.ValidateTable();

        // Every table must be listed here, or edits to it are never validated.
        Ufragments.ValidateTable();
        Rfragments.ValidateTable();
        Dfragments.ValidateTable();
        Lfragments.ValidateTable();
        ULSfragments.ValidateTable();
        URSfragments.ValidateTable();
        DRSfragments.ValidateTable();
        DLSfragments.ValidateTable();
        ULfragments.ValidateTable();
        URfragments.ValidateTable();
        DRfragments.ValidateTable();
        DLfragments.ValidateTable();

        Cfragments.ValidateTable();
    }

    #region Importer
    /// <summary>
    /// Refills every location table except NeutralFragments, which has no importer and keeps
    /// whatever was set by hand.
    /// </summary>
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAllFragments()
    {
        // Each call clears and reloads its own table and revalidates all tables, so thirteen
        // imports run OnValidate thirteen times.
        ImportAll_U_Fragments();
        ImportAll_R_Fragments();
        ImportAll_D_Fragments();
        ImportAll_L_Fragments();
        ImportAll_ULS_Fragments();
        ImportAll_URS_Fragments();
        ImportAll_DRS_Fragments();
        ImportAll_DLS_Fragments();
        ImportAll_UL_Fragments();
        ImportAll_UR_Fragments();
        ImportAll_DR_Fragments();
        ImportAll_DL_Fragments();
        ImportAll_C_Fragments();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_U_Fragments()
    {
        // Clearing first makes the import a full replace; running it twice does not duplicate
        // entries, and hand-tuned weights are lost.
        Ufragments.lootDropItems.Clear();
        
        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.U.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            // Every imported fragment gets weight 1, so all fragments in a folder start equally
            // likely; with 4 prefabs each has a 1 in 4 share.
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            Ufragments.lootDropItems.Add(cFragmentGO);
        }

        // Revalidates after the list is rebuilt; an empty folder leaves this table empty.
        OnValidate();
    }

    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_R_Fragments()
    {
        // Same clear, load and weight-1 import as the U table, reading the R folder.
        Rfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.R.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            Rfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_D_Fragments()
    {
        Dfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.D.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            Dfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_L_Fragments()
    {
        // The folder name comes from the FragmentLocation enum name, so renaming an enum value
        // changes which folder is read.
        Lfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.L.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            Lfragments.lootDropItems.Add(cFragmentGO);

        }
        OnValidate();
    }

    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_ULS_Fragments()
    {
        // ULS and ULfragments are separate tables fed from separate folders even though their
        // field comments read the same.
        ULSfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.ULS.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            ULSfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_URS_Fragments()
    {
        URSfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.URS.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            URSfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_DRS_Fragments()
    {
        DRSfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.DRS.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            DRSfragments.lootDropItems.Add(cFragmentGO);

        }
        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_DLS_Fragments()
    {
        DLSfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.DLS.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            DLSfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_UL_Fragments()
    {
        ULfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.UL.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            ULfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_UR_Fragments()
    {
        URfragments.lootDropItems.Clear();

        
        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.UR.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            URfragments.lootDropItems.Add(cFragmentGO);

        }
        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_DR_Fragments()
    {
        DRfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.DR.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            DRfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_DL_Fragments()
    {
        DLfragments.lootDropItems.Clear();

        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.DL.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            DLfragments.lootDropItems.Add(cFragmentGO);

        }
        OnValidate();
    }

    [BoxGroup("Importer", true, false, -1)]
    [Button]
    public void ImportAll_C_Fragments()
    {
        // Same clear, load and weight-1 import, reading the C folder.
        Cfragments.lootDropItems.Clear();
        //Load all prefabs in the directory
        GameObject[] fragments = Resources.LoadAll<GameObject>("GeneratedRoomCellFragments/" + FragmentLocation.C.ToString() + "/");
        //Iterate through all fragments and add them to probability drop board
        for (int i = 0; i < fragments.Length; i++)
        {
            LootDropItemGameObject cFragmentGO = new LootDropItemGameObject();
            cFragmentGO.item = fragments[i];
            cFragmentGO.probabilityWeight = 1;
            Cfragments.lootDropItems.Add(cFragmentGO);
        }

        OnValidate();
    }
    #endregion

}
