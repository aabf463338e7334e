/*
 * An interactable that shows the leaderboard panel. CustomInteract sets the panel's difficulty,
 * opens it, then calls Interact. Interact stores the character, fires OnInteract, hides the
 * interaction cloud, and starts a coroutine that waits for that character's "RangedAttack" press.
 * The press closes the panel and clears the cutscene flag. Interact on its own starts only the
 * wait for closing.
 */
using System.Collections;
using UnityEngine;

public class LeaderboardsSystem : InteractItem
{
    private GameObject leaderboardsPanel;
    private Character character;

    void Awake()
    {
        // GameObject.Find needs "_Canvas" to be active, while transform.Find also finds an
        // inactive "LeaderboardPanel" child.
        leaderboardsPanel = GameObject.Find("_Canvas").transform.Find("LeaderboardPanel").gameObject;
    }

    public void CustomInteract(Character character, Difficulty gameDifficulty)
    {
        OpenLeaderboardsPanel(gameDifficulty);
        Interact(character);
    }

    public override void Interact(Character character)
    {
        this.character = character;
        OnInteract.Invoke();
        Singleton<PlayerInteractionController>.Instance.cloudBulb.GetComponent<InteractCloud>().HideCloud();
        StartCoroutine(CheckForClose());
    }

    public override bool CanBeInteracted()
    {
        return true;
    }

    void OpenLeaderboardsPanel(Difficulty leaderboardDifficulty)
    {
        leaderboardsPanel.GetComponent<LeaderboardPanel>().selectedDifficulty = leaderboardDifficulty;
        leaderboardsPanel.SetActive(true);
    }

    void CloseLeaderboardsPanel()
    {
        Singleton<CutsceneController>.Instance.IsPlayingCutscene = false;
        leaderboardsPanel.SetActive(false);
    }

    IEnumerator CheckForClose()
    {
        // Polls once per frame, because yield return null resumes on the next frame.
        while (!character.player.GetButtonDown("RangedAttack"))
        {
            yield return null;
        }

        CloseLeaderboardsPanel();
    }
}
