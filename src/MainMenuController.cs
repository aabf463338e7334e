/*
 * Forwards menu button actions to SceneController, PlayerProfileController and Application, and
 * fills the version label on Start.
 */
using TMPro;
using UnityEngine;

public class MainMenuController : Singleton<MainMenuController>
{
    public TextMeshProUGUI versionText;

    private void Start()
    {
        // versionText may be left unassigned, which makes the label optional.
        if (versionText != null)
        {
            versionText.text = "Ver " + Application.version;
        }
    }

    public void ChangeSceneAsync(string sceneName)
    {
        SceneController.Instance.ChangeSceneAsync(sceneName);
    }

    public void CreatePlayerProfile(TextMeshProUGUI playerName)
    {
        PlayerProfileController.Instance.CreatePlayerProfile(playerName);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
