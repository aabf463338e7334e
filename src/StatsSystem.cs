/*
 * Makes an interactable show the StatsPanel found under "_Canvas" and hide it when the character
 * presses "RangedAttack". CheckForClose polls for that press each frame. Closing also sets
 * CutsceneController's IsPlayingCutscene to false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatsSystem : InteractItem
{
    GameObject statsPanel;
    Character character;


    void Awake()
    {
        // GameObject.Find sees only active objects, so "_Canvas" must be active in Awake, while
        // Transform.Find also reaches an inactive panel.
        statsPanel = GameObject.Find("_Canvas").transform.Find("StatsPanel").gameObject;
    }

    public override void Interact(Character character)
    {
        this.character = character;
        OnInteract.Invoke();
        PlayerInteractionController.Instance.cloudBulb.GetComponent<InteractCloud>().HideCloud();
        OpenStatsPanel();
        StartCoroutine(CheckForClose());
    }

    public override bool CanBeInteracted()
    {
        return true;
    }

    void OpenStatsPanel()
    {
        statsPanel.SetActive(true);
    }

    void CloseStatsPanel()
    {
        CutsceneController.Instance.IsPlayingCutscene = false;
        statsPanel.SetActive(false);
    }

    IEnumerator CheckForClose()
    {
        while (!character.player.GetButtonDown("RangedAttack"))
        {
            yield return null;
        }

        CloseStatsPanel();
    }
}
