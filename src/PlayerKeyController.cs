/*
 * Tracks the player's golden and silver key counts and mirrors every change into the current
 * profile and the HUD. Awake finds the key panels and texts under the canvas, and Start then
 * copies the counts from the profile through the property setters. The panels must therefore be
 * found before any count is set. A panel is shown only while its count is above zero.
 */
using TMPro;
using UnityEngine;

public class PlayerKeyController : Singleton<PlayerKeyController>
{

    //Global variables

    public GameObject keyPrefab; //prefab
    public GameObject keyHolderMonsterPrefab; //prefab
    private int m_numOfGoldenKeys = 0;
    private int m_numOfSilverKeys = 0;
    public GameObject goldenKeyPanel; //_Canvas/HUDPanel/NumberPanel/GoldenKeyPanel
    public TextMeshProUGUI goldenKeyText;//_Canvas/HUDPanel/NumberPanel/GoldenKeyPanel/GoldenKeyText;
    public GameObject silverKeyPanel; // _Canvas/HUDPanel/NumberPanel/SilverKeyPanel
    public TextMeshProUGUI silverKeyText;// _Canvas/HUDPanel/NumberPanel/SilverKeyPanel/SilverKeyText

    //Methods
    public int NumOfGoldenKeys
    {
        get
        {
            return m_numOfGoldenKeys;
        }
        set
        {
            // The value is written through to the profile, so a current profile must exist; then
            // both panels are redrawn.
            m_numOfGoldenKeys = value;
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGoldKeys = m_numOfGoldenKeys;
            UpdateKeyUI();
        }
    }

    public int NumOfSilverKeys
    {
        get { return m_numOfSilverKeys; }
        set
        {
            m_numOfSilverKeys = value;
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentSilverKeys = m_numOfSilverKeys;
            UpdateKeyUI();
        }
    }

    private void Awake()
    {
        base.Awake();
        //Populate references
        goldenKeyPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/GoldenKeyPanel").gameObject;
        goldenKeyText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/GoldenKeyPanel/GoldenKeyText").GetComponent<TextMeshProUGUI>();
        silverKeyPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/SilverKeyPanel").gameObject;
        silverKeyText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/SilverKeyPanel/SilverKeyText").GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        LoadKeys();
        UpdateKeyUI();
    }

    private void LoadKeys()
    {
        // Assigning through the setters writes the same values back into the profile and redraws
        // the HUD.
        NumOfGoldenKeys = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGoldKeys;
        NumOfSilverKeys = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentSilverKeys;
    }
    private void UpdateKeyUI()
    {
        // Example: with 0 golden and 3 silver keys, the golden panel is hidden and the silver text
        // reads 3; hiding a panel does not clear its text.
        if(NumOfGoldenKeys > 0)
        {
            goldenKeyPanel.SetActive(true);
            goldenKeyText.text = NumOfGoldenKeys.ToString();
        }
        else
        {
            goldenKeyPanel.SetActive(false);
        }
        if (NumOfSilverKeys > 0)
        {
            silverKeyPanel.SetActive(true);
            silverKeyText.text = NumOfSilverKeys.ToString();
        }
        else
        {
            silverKeyPanel.SetActive(false);
        }
    }

}
