using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the run score and mirrors every change into the player profile so it survives scene
/// changes.
/// </summary>
public class ScoreController : Singleton<ScoreController>
{
    TextMeshProUGUI scoreText;

    public int bonusScore = 0;
    private int currentScore = 0;
    public float scoreKoeficient = 1;

    private void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        GetReferences();
        LoadScore();
        UpdateUI();
    }

    void GetReferences()
    {
        // The HUD score text exists only outside the menu; in the menu scoreText stays null and
        // UpdateUI does nothing.
        if (GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.Menu)
        {
            scoreText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/ScorePanel/ScoreText").GetComponent<TextMeshProUGUI>();
        }
    }

    public int GetScore()
    {
        return currentScore;
    }

    /// <summary>
    /// Add score to current score value. Score value is multiplyed by koeficient and increased by bonus score.
    /// </summary>
    /// <param name="scoreAmount">Score amount</param>
    public void AddScore(int scoreAmount)
    {
        // Koeficient applies before the bonus, which is added per call; amount 10, koeficient 1.5,
        // bonus 2 gives 17. The cast truncates.
        currentScore += (int)(scoreAmount * scoreKoeficient + bonusScore);

        PlayerProfileController.Instance.currentPlayerProfile.currentScore = currentScore;

        UpdateUI();
    }

    /// <summary>
    /// Remove score from current score value.
    /// </summary>
    /// <param name="scoreAmount">Score amount</param>
    public void RemoveGold(int scoreAmount)
    {
        // No lower bound, so the score can go negative.
        currentScore -= scoreAmount;

        PlayerProfileController.Instance.currentPlayerProfile.currentScore = currentScore;

        UpdateUI();
    }

    /// <summary>
    /// Set score to 0.
    /// </summary>
    public void ResetScore()
    {
        // Resets the local value and the profile together.
        currentScore = 0;

        PlayerProfileController.Instance.currentPlayerProfile.currentScore = currentScore;

        UpdateUI();
    }

    /// <summary>
    /// Load current score value.
    /// </summary>
    private void LoadScore()
    {
        currentScore = PlayerProfileController.Instance.currentPlayerProfile.currentScore;
    }

    /// <summary>
    /// Update Player score UI text.
    /// </summary>

    void UpdateUI()
    {
        if (scoreText != null)
        {
            scoreText.text = currentScore.ToString();
        }
    }
}
