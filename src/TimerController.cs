/*
 * Shows a stopwatch on the HUD timer panel under _Canvas. While timerActive is true, each frame
 * adds Time.deltaTime and displays the total. The panel is hidden in Awake and toggled by ShowUI
 * and HideUI. Clearing timerActive pauses the count without resetting it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class TimerController : Singleton<TimerController>
{
    GameObject timerPanel;
    TextMeshProUGUI timerText;

    float timerTime = 0;
    public bool timerActive = false;

    private void Awake()
    {
        base.Awake();
        GetReferences();
    }

    private void Update()
    {
        if(timerActive == true)
        {
            UpdateUI();

        }
    }

    void GetReferences()
    {
        timerPanel = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/TimerPanel").gameObject;
        timerText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/TimerPanel/TimerText").GetComponent<TextMeshProUGUI>();



        timerPanel.SetActive(false);
    }

    public void ShowUI()
    {
        timerPanel.SetActive(true);
    }

    public void HideUI()
    {
        timerPanel.SetActive(false);
    }

    /// <summary>
    /// Set text.
    /// </summary>
    public void SetTimerText(string text)
    {
        // While timerActive is true, Update overwrites this text on the next frame.
        timerText.text = text;
    }

    /// <summary>
    /// Update timer text.
    /// </summary>

    void UpdateUI()
    {
        if (timerText != null)
        {
            timerTime += Time.deltaTime;

            // Rounds to two decimals, so 3.14159 shows as 3.14 and 3.1 shows as 3.1, without a
            // trailing zero.
            timerText.text = (System.Math.Round(timerTime, 2)).ToString();
        }
    }

}
