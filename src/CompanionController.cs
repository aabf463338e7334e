/*
 * Shows the player's alive companion count over the maximum, such as "2/4", in a HUD text that is
 * found under _Canvas at Start. Outside the main menu, the panel and text are looked up by path.
 * In the main menu both stay null, so UpdateUI does nothing there.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
public class CompanionController : Singleton<CompanionController>
{
    GameObject companionPanel;
    TextMeshProUGUI companionText;


    private void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        GetReferences();
        UpdateUI();
    }

    private void GetReferences()
    {
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] != GameState.MainMenu)
        {
            companionText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/CompanionPanel/CompanionText").GetComponent<TextMeshProUGUI>();
            companionPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/CompanionPanel").gameObject;
        }
    }
    
    public void UpdateUI()
    {
        if (companionPanel != null && companionText != null)
        {
            // Both numbers are read fresh from the player's companion system on each call; the
            // text changes only when UpdateUI runs.
            companionText.text = Singleton<PlayerController>.Instance.playerCharacter.companionSystem.AliveCompanionCount + "/" + Singleton<PlayerController>.Instance.playerCharacter.companionSystem.MaxCompanions;
        }
    }
}
