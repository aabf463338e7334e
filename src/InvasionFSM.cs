/*
 * Runs the invasion as a state machine: StartInvasion caches the HUD texts, shows portal lives and
 * enters the Start state, after which Update ticks the current state every frame except during
 * cutscenes. Any state drops into Loose once lifes reaches zero, and LooseLife and UpdateWaveUI
 * keep the HUD counters current.
 */
using System.Collections.Generic;
using IXLANO;
using TMPro;
using UnityEngine;

public class InvasionFSM : FSM
{
    public int lifes;
    public int currentWave;
    public Dictionary<InvasionState, State> stateByName;
    public List<Wave> waves;

    [HideInInspector]
    public List<GameObject> spawningPoints;

    public bool invasionStarted;

    public State startingState;
    public State currentState;

    private bool isStateInTransition;
    
    private TextMeshProUGUI portalLifesText;
    private TextMeshProUGUI waveText;

    void Update()
    {
        if (!invasionStarted)
        {
            return;
        }
        
        if (CutsceneController.Instance.IsPlayingCutscene)
        {
            return;
        }

        OnAnyStateUpdate();

        // isStateInTransition is true only while ChangeState is running.
        if (!isStateInTransition)
        {
            currentState.OnStateUpdate(this);
        }
    }

    public void StartInvasion()
    {
        spawningPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("EnemySpawner"));
        GetReferences();
        // GetReferences must run first because this call writes to the cached text.
        UpdateLifesCountUI();
        
        ChangeState(stateByName[InvasionState.Start]);
        // Set last so Update cannot tick before the Start state has been entered.
        invasionStarted = true;
    }

    private void GetReferences()
    {
        portalLifesText = GameObject.Find("_Canvas").transform
            .Find("HUDPanel/NumberPanel/PortalLifePanel/PortalText").gameObject.GetComponent<TextMeshProUGUI>();
        waveText = GameObject.Find("_Canvas").transform.Find("HUDPanel/NumberPanel/WavePanel/WaveText").gameObject
            .GetComponent<TextMeshProUGUI>();
    }

    public void ChangeState(State nextState)
    {
        isStateInTransition = true;
        
        // call exit state if we have a current state
        if (currentState != null)
        {
            currentState.OnStateExit(this);
        }

        currentState = nextState; // change the state
        currentState.OnStateEnter(this);
        
        isStateInTransition = false;
    }

    private void OnAnyStateUpdate()
    {
        // The state check keeps Loose from being re-entered every frame while lifes stays at or
        // below zero.
        if (lifes <= 0 && currentState != stateByName[InvasionState.Loose])
        {
            ChangeState(stateByName[InvasionState.Loose]);
        }   
    }

    public void LooseLife()
    {
        lifes--;
        UpdateLifesCountUI();
    }

    private void UpdateLifesCountUI()
    {
        portalLifesText.text = lifes.ToString();
    }

    public void UpdateWaveUI()
    {
        // Shows, e.g., 2/5 for wave 2 of 5 generated waves.
        waveText.text = currentWave + "/" + SingletonOdin<InvasionController>.Instance.allWavesCount;
    }
}
