/*
 * Generic base for a station upgraded in two stages. Chips are added only while the player stands
 * in its trigger; when the count reaches the target, StartUpgradeProcess runs and
 * upgradeStartEvent fires. Work is then added until it reaches its own target, when
 * UpgradeFinished runs once and upgradeFinishedEvent fires. A static lock, shared per closed
 * generic type, lets only one station of that type accept chips at a time.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public abstract class UpgradeSystem<T> : MonoBehaviour
{
    public delegate void OnUpgradeStart();
    public event OnUpgradeStart upgradeStartEvent;

    public delegate void OnUpgradeFinished();
    public event OnUpgradeFinished upgradeFinishedEvent;

    [HideInInspector]
    public bool upgradeProcessStarted = false;

    [HideInEditorMode]
    public bool readyForChipInsertion = false;
    /// <summary>
    /// Static, so it is shared by every station with the same type argument.
    /// </summary>
    public static bool CHIP_INSERTION_LOCKED = false;

    public T upgradeResult;

    [Range(1, 1000)]
    public int numChipsToUpgrade;

    [DisableInEditorMode]
    public int numChipsCurrent = 0;

    [Range(0, 1000)]
    public float numWorkToUpgrade;

    [DisableInEditorMode]
    public float numWorkCurrent = 0;

    public bool updateText = false;

    [ShowIf("updateText", true)]
    public Text textUI;

    public bool upgradable = true;

    public void Start()
    {
        UpdateUI();
    }

    /// <summary>
    /// Refuses chips when the target is already reached or the player is not in range. The last
    /// chip may overshoot: with target 5 and 4 held, adding 3 gives 7 and starts the upgrade.
    /// </summary>
    public bool AddChip(int chip)
    {
        if (numChipsCurrent >= numChipsToUpgrade)
        {
            return false;
        }

        if (readyForChipInsertion == false)
        {
            return false;
        }

        numChipsCurrent += chip;

        UpdateUI();

        if (numChipsCurrent >= numChipsToUpgrade)
        {
            StartUpgradeProcess();

            if (upgradeStartEvent != null)
            {
                upgradeStartEvent();
            }
        }

        return true;
    }

    /// <summary>
    /// Checks neither chips nor readiness. Returns false only on the call that completes the work:
    /// with target 10 and 6 done, adding 5 reaches 11 and finishes; later calls keep adding and
    /// return true.
    /// </summary>
    public bool AddWork(float work)
    {
        numWorkCurrent += work;

        if (numWorkCurrent >= numWorkToUpgrade && !upgradeProcessStarted)
        {
            upgradeProcessStarted = true;
            UpgradeFinished();

            if (upgradeFinishedEvent != null)
            {
                upgradeFinishedEvent();
            }
            return false;
        }
        return true;
    }

    public abstract void StartUpgradeProcess();

    public abstract void UpgradeFinished();

    /// <summary>
    /// Returns whether the text label was written.
    /// </summary>
    public bool UpdateUI()
    {
        if (updateText && textUI != null)
        {
            textUI.text = numChipsCurrent + " / " + numChipsToUpgrade;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs every physics step while the player overlaps; the first upgradable station to see the
    /// player takes the lock.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == "Player" && CHIP_INSERTION_LOCKED == false && upgradable)
        {
            readyForChipInsertion = true;
            CHIP_INSERTION_LOCKED = true;
        }
    }

    /// <summary>
    /// Only a station that holds readiness releases the lock, so leaving another station's trigger
    /// does not free it.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == "Player" && readyForChipInsertion && CHIP_INSERTION_LOCKED && upgradable)
        {
            readyForChipInsertion = false;
            CHIP_INSERTION_LOCKED = false;
        }
    }
}
