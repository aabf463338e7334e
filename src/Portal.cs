/*
 * An interactable that loads nextScene with a save in most scenes, and in the Wizco scene ends the
 * run as a win instead.
 */
using UnityEngine;

public class Portal : InteractItem
{
    public string nextScene;

    public override void Interact(Character character)
    {
        // In Wizco no scene is loaded; the end screen is shown and wins goes up by one.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Wizco")
        {
            // Only a GameObject named exactly FoxDenPortal leaves the road position unchanged.
            if(gameObject.name != "FoxDenPortal")
            {
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentRoadToGoalPosition++;
            }
            Singleton<SceneController>.Instance.ChangeSceneAsyncAndSaveGame(nextScene);
        }
        else
        {
            Singleton<PauseController>.Instance.ShowRunEndScreen("YOU WON!!!", true);
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.wins++;
        }
    }

    public override bool CanBeInteracted() => true;

    public void ShowPortal()
    {
        gameObject.SetActive(true);
    }

    public void HidePortal()
    {
        gameObject.SetActive(false);
    }
}
