/*
 * Tracks the player's gold and writes every change into the current player profile. The total is
 * shown in a HUD text found by path under the "_Canvas" object. Awake resolves the UI references
 * and Start copies the saved total from the profile. Adding applies goldKoeficient and bonusGold,
 * while removal stops at zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoldController : Singleton<GoldController>
{
    GameObject goldPanel;
    TextMeshProUGUI goldText;
    /// <summary>
    /// After every change the profile's currentGold is set to this same value.
    /// </summary>
    int currentGold;
    public int bonusGold;
    /// <summary>
    /// When false, GetReferences hides the panel and the text is never refreshed.
    /// </summary>
    public bool goldActive=true;
    public float goldKoeficient = 1f;

    void Awake()
    {
        base.Awake();
        this.GetReferences();
    }

    void Start()
    {
        this.LoadGold();
        this.UpdateUI();
    }

    void GetReferences()
    {
        // Transform.Find with a slash-separated path walks nested children.
        this.goldPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/GoldPanel").gameObject;
        this.goldText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/GoldPanel/GoldText").GetComponent<TextMeshProUGUI>();
        if (!goldActive)
        {
            this.goldPanel.SetActive(false);
        }
    }

    public int GetGold()
    {
        return this.currentGold;
    }

    /// <summary>
    /// With goldAmount 10, goldKoeficient 1.5 and bonusGold 2, the total grows by 10 × 1.5 + 2 =
    /// 17; the int cast drops fractions, so 12.5 becomes 12. The collected counters get the raw
    /// goldAmount.
    /// </summary>
    public void AddGold(int goldAmount, bool includeBonusGold = true)
    {
        if (includeBonusGold)
            this.currentGold += (int) ((goldAmount * this.goldKoeficient) + this.bonusGold);
        else
            this.currentGold += goldAmount;
        
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGold = this.currentGold;
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.goldCollected += goldAmount;
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.totalGoldCollected += goldAmount;

        if (this.goldActive)
        {
            this.UpdateUI();
        }
    }

    public void RemoveGold(int goldAmount)
    {
        // Clamps at zero: 30 gold minus 50 leaves 0, while goldSpent still grows by the full 50.
        this.currentGold = (this.currentGold - goldAmount) < 0 ? 0 : (this.currentGold = this.currentGold - goldAmount);
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGold = this.currentGold;
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.goldSpent += goldAmount;

        if (this.goldActive)
        {
            this.UpdateUI();
        }
    }

    /// <summary>
    /// The int cast truncates, so 25 × 0.5 = 12.5 leaves 12; spent and collected counters stay as
    /// they are.
    /// </summary>
    public void MultiplyGoldWithKoeficient(float goldKoeficient)
    {
        this.currentGold = (int)(this.currentGold * goldKoeficient);
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGold = this.currentGold;
        if (this.goldActive)
        {
            this.UpdateUI();
        }
    }

    public void ResetGold()
    {
        this.currentGold = 0;
        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGold = this.currentGold;
    }

    void LoadGold()
    {
        // Reads the profile directly, so it must be loaded before this Start runs.
        this.currentGold = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentGold;
    }

    void UpdateUI()
    {
        this.goldText.text = this.currentGold.ToString();
    }
}
