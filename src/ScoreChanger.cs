using UnityEngine;
using UnityEngine.SceneManagement;


public class ScoreChanger : MonoBehaviour
{
    #region Attributes

    public int scoreWorth;
    public int experienceWorth;
    #endregion

    #region System Handling

    /// <summary>
    /// Destroying an enemy in a scene mapped to the boss state adds no score; every other object
    /// with this component adds scoreWorth when destroyed, but not by the scene that unloads while
    /// SceneController loads the next one. The active scene name must be in
    /// gameStateBySceneName or the lookup throws.
    /// </summary>
    void OnDestroy()
    {
        if (gameObject.CompareTag("Enemy") && GameController.Instance != null)
        {
            var activeScene = SceneManager.GetActiveScene().name;
            var gameState = GameController.Instance.config.gameStateBySceneName[activeScene];
            if (gameState == GameState.Boss)
            { 
                return;
            }
        }

        if (!SceneController.isLoadingScene && ScoreController.Instance != null)
        {
            ScoreController.Instance.AddScore(scoreWorth);
        }
    }
    #endregion
}
