/*
 * Fills the statistics panel's text fields from the current player profile each time the panel is
 * enabled. The values are a snapshot: profile changes made while the panel stays open do not
 * appear until it is disabled and enabled again.
 */
using UnityEngine;
using TMPro;

public class StatsPanel : MonoBehaviour
{
    public TextMeshProUGUI level;
    public TextMeshProUGUI highscore;
    public TextMeshProUGUI deaths;
    public TextMeshProUGUI wins;
    public TextMeshProUGUI kills;
    public TextMeshProUGUI bossKills;
    public TextMeshProUGUI dungeonsPlayed;
    public TextMeshProUGUI invasionsPlayed;
    public TextMeshProUGUI alliesSaved;
    public TextMeshProUGUI goldCollected;
    public TextMeshProUGUI goldSpent;
    public TextMeshProUGUI bossCoinsEarned;
    public TextMeshProUGUI bossCoinsSpent;
    public TextMeshProUGUI itemsCollected;
    public TextMeshProUGUI itemsCrafted;
    public TextMeshProUGUI itemsSold;

    /// <summary>
    /// Requires PlayerProfileController.Instance and its currentPlayerProfile to exist when the
    /// panel is enabled, and every text field to be assigned.
    /// </summary>
    private void OnEnable()
    {
        // Each value uses default ToString formatting.
        level.text = PlayerProfileController.Instance.currentPlayerProfile.playersLevel.ToString();
        highscore.text = PlayerProfileController.Instance.currentPlayerProfile.bestscore.ToString();
        deaths.text = PlayerProfileController.Instance.currentPlayerProfile.deaths.ToString();
        wins.text = PlayerProfileController.Instance.currentPlayerProfile.wins.ToString();
        kills.text = PlayerProfileController.Instance.currentPlayerProfile.enemiesKilled.ToString();
        bossKills.text = PlayerProfileController.Instance.currentPlayerProfile.bossesKilled.ToString();
        // These two labels show the cleared counts, dungeonsCleared and invasionCleared, whatever
        // the field names say.
        dungeonsPlayed.text = PlayerProfileController.Instance.currentPlayerProfile.dungeonsCleared.ToString();
        invasionsPlayed.text = PlayerProfileController.Instance.currentPlayerProfile.invasionCleared.ToString();
        alliesSaved.text = PlayerProfileController.Instance.currentPlayerProfile.totalAlliesRescued.ToString();
        goldCollected.text = PlayerProfileController.Instance.currentPlayerProfile.totalGoldCollected.ToString();
        goldSpent.text = PlayerProfileController.Instance.currentPlayerProfile.goldSpent.ToString();
        // Earned is derived, not stored: coins held plus coins spent, so 3 held and 5 spent shows
        // 8.
        bossCoinsEarned.text = (PlayerProfileController.Instance.currentPlayerProfile.currentNumOfBossCoins + PlayerProfileController.Instance.currentPlayerProfile.bossCoinsSpent).ToString();
        bossCoinsSpent.text = PlayerProfileController.Instance.currentPlayerProfile.bossCoinsSpent.ToString();
        itemsCollected.text = PlayerProfileController.Instance.currentPlayerProfile.totalItemsCollected.ToString();
        itemsCrafted.text = PlayerProfileController.Instance.currentPlayerProfile.totalItemsCrafted.ToString();
        itemsSold.text = PlayerProfileController.Instance.currentPlayerProfile.totalItemsSold.ToString();
    }
}
