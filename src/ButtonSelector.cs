using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selects buttonToSetAsFirstSelected whenever this menu is shown, so it can be driven without a
/// mouse. PauseController swaps the button for the run end screen.
/// </summary>
public class ButtonSelector : MonoBehaviour
{
    public GameObject buttonToSetAsFirstSelected;

    private void OnEnable()
    {
        HighlightFirstSelectedButton();
    }

    public void HighlightFirstSelectedButton()
    {
        // Clearing first makes the EventSystem treat the button as newly selected.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(buttonToSetAsFirstSelected);
    }
}
