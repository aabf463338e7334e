/*
 * Keeps the boss coin count in step with the player profile and the HUD. Start finds the HUD panel
 * and text, then loads the count through the BossCoins setter. The setter writes each value back
 * to the profile and refreshes the text while bossCoinActive is set. GetReferences has to run
 * first because the setter's UpdateUI uses bossCoinText.
 */
using TMPro;
using UnityEngine;

public class BossCoinController : Singleton<BossCoinController>
{
    GameObject bossCoinPanel;
    public bool bossCoinActive = true;
    TextMeshProUGUI bossCoinText;
    public int bonusBossCoin;

    int m_currentBossCoins;
    public int BossCoins
    {
        get
        {
            return m_currentBossCoins;
        }
        set
        {
            // Any decrease counts as one spend, whatever its size: going from 5 to 2 adds 1 to
            // bossCoinsSpent.
            if (m_currentBossCoins > value)
            {
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.bossCoinsSpent++;
            }

            m_currentBossCoins = value;
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentNumOfBossCoins = m_currentBossCoins;

            if (bossCoinActive)
            {
                UpdateUI();
            }
        }
    }

    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        GetReferences();
        LoadBossCoins();
        UpdateUI();
    }

    void GetReferences()
    {
        bossCoinPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/BossCoinPanel").gameObject;
        bossCoinText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/BossCoinPanel/BossCoinText").GetComponent<TextMeshProUGUI>();
        // With bossCoinActive false the panel is hidden and the setter skips UI updates, but Start
        // still calls UpdateUI once.
        if(!bossCoinActive)
        {
            bossCoinPanel.SetActive(false);
        }
        
        
        

    }

    /// <summary>
    /// Sets BossCoins to the profile count plus bonusBossCoin. For example, 3 plus a bonus of 2
    /// gives 5, and the setter stores 5 back in the profile.
    /// </summary>
    void LoadBossCoins()
    {
        //add bonus to start with
        BossCoins = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentNumOfBossCoins + bonusBossCoin;
    }

    void UpdateUI()
    {
        bossCoinText.text = BossCoins.ToString();
    }
}
