/*
 * Plays one wave: entry advances the wave counter, fires the front wave's start event and launches
 * a routine that starts each subwave's spawn routine in turn. Spawn routines activate pre-built
 * enemy objects at a spawn point and record them on the wave. Once the last subwave and all
 * earlier ones have finished, each update checks whether every recorded enemy is gone or inactive.
 * A cleared wave is removed from the FSM's list, and the state moves to Build while waves remain
 * or to Win when none do.
 */
using IXLANO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InvasionWaveState : State
{

    InvasionFSM invasionFSM;

    bool checkForEnd;

    /// <summary>
    /// Count of SubwaveRoutine instances still looping; the last subwave waits for it to reach
    /// zero.
    /// </summary>
    int spawningSubwaves;

    /// <summary>
    /// Holds the wave removed by IsWaveCleared so OnStateExit can still fire its OnWaveEnd after it
    /// has left the list.
    /// </summary>
    Wave previousWave;

    Notification notification;

    public AudioClip spawnSound;

    public override void OnStateEnter(FSM fsm)
    {
        invasionFSM = fsm.GetComponent<InvasionFSM>();
        invasionFSM.currentWave += 1;
        invasionFSM.UpdateWaveUI();
        Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.invasionWaveModeBackgroundMusic, fadeIn: false, fadeInDuration: 1f);
        notification = Singleton<NotificationController>.Instance.ShowNotification(NotificationType.Alert, "Clear the wave!", 2f, 0f);

        //Events
        invasionFSM.waves[0].OnWaveStart.Invoke();

        Singleton<PlayerController>.Instance.playerCharacter.staminaSystem.DeactivateFastStaminaRegeneration();

        Spawn();
    }

    public override void OnStateUpdate(FSM fsm)
    {
        if(checkForEnd == true)
        {
            if (IsWaveCleared())
            {
                // IsWaveCleared has already removed the finished wave, so with three waves the
                // first two clears lead to Build (counts 2 and 1) and the third to Win (count 0).
                if(invasionFSM.waves.Count > 0)
                {
                    invasionFSM.ChangeState(invasionFSM.stateByName[InvasionState.Build]);
                }
                else
                {
                    invasionFSM.ChangeState(invasionFSM.stateByName[InvasionState.Win]);
                }
            }
        }        
    }

    public override void OnStateExit(FSM fsm)
    {
        if(previousWave != null)
        {
            previousWave.OnWaveEnd.Invoke();
        }

        Singleton<PlayerController>.Instance.playerCharacter.staminaSystem.ActivateFastStaminaRegeneration();
    }

    void Spawn()
    {
        StartCoroutine(WaveRoutine());
    }

    IEnumerator WaveRoutine()
    {
        // StartCoroutine runs this up to its first yield inside OnStateEnter, so the flag is reset
        // before the next update can read it; with no subwaves at all, nothing ever sets it back
        // to true.
        checkForEnd = false;

        int subwaveCounter = 1;
        foreach (Subwave waveEnemy in invasionFSM.waves[0].subwaves)
        {
            bool lastSubwave = subwaveCounter == invasionFSM.waves[0].subwaves.Count;
            if (waveEnemy.waitBeforeNextSubwave)
            {
                StartCoroutine(SubwaveRoutine(waveEnemy, lastSubwave));
                // Waits for the subwave's whole spawn span, e.g. amount 5 with 1 second between
                // enemies gives 5 seconds; in the other branch the next subwave starts after
                // timeBeforeNextSubwave while this one is still spawning.
                yield return new WaitForSeconds(waveEnemy.amount * waveEnemy.timeBetweenEnemiesSpawn);
            }
            else
            {
                StartCoroutine(SubwaveRoutine(waveEnemy, lastSubwave));
                yield return new WaitForSeconds(waveEnemy.timeBeforeNextSubwave);
            }

            subwaveCounter++;
        }
    }

    IEnumerator SubwaveRoutine(Subwave waveEnemy, bool lastSubwave = false)
    {
        spawningSubwaves++;
        GameObject selectedSpawnPoint = waveEnemy.spawnPoint;

        if (selectedSpawnPoint == null)
            selectedSpawnPoint = invasionFSM.spawningPoints[UnityEngine.Random.Range(0, invasionFSM.spawningPoints.Count)];

        if(spawnSound != null)
        {
            Singleton<SoundController>.Instance.PlaySFX(spawnSound);
        }

        foreach (GameObject enemyGO in waveEnemy.spawnedEnemies)
        {
            enemyGO.SetActive(true);

            enemyGO.transform.position = selectedSpawnPoint.transform.position;

            invasionFSM.waves[0].spawnedEnemies.Add(enemyGO);
                
            selectedSpawnPoint.GetComponent<Animator>().SetBool("Spawning", true);

            yield return new WaitForSeconds(waveEnemy.timeBetweenEnemiesSpawn);
                
            selectedSpawnPoint.GetComponent<Animator>().SetBool("Spawning", false);
        }

        spawningSubwaves--;

        if (lastSubwave)
        {
            // An earlier subwave may still be spawning; the end check begins once it finishes.
            while (spawningSubwaves > 0)
                yield return null;
            checkForEnd = true;
        }
    }

    bool IsWaveCleared()
    {
        invasionFSM.waves[0].spawnedEnemies.RemoveAll(item => item == null || !item.activeInHierarchy);

        if (invasionFSM.waves.Count > 0 && invasionFSM.waves[0].spawnedEnemies.Count <= 0)
        {
            previousWave = invasionFSM.waves[0];
            invasionFSM.waves.Remove(invasionFSM.waves[0]);
            return true;
        }
        return false;
    }
}
