/*
 * Plays a Timeline asset through the PlayableDirector that FindObjectOfType returns, and keeps
 * IsPlayingCutscene true from the start of playback until a delayed call clears it after the
 * asset's duration.
 */
using UnityEngine;
using UnityEngine.Playables;
public class CutsceneController : Singleton<CutsceneController>
{
    private PlayableDirector playableDirector;
    private bool m_isPlayingCutscene;

    public bool IsPlayingCutscene { get { return m_isPlayingCutscene; } set { m_isPlayingCutscene = value; } }

    public PlayableAsset startingCutscene;

    private void Start()
    {
        playableDirector = FindObjectOfType<PlayableDirector>();
        PlayCutscene(startingCutscene);
    }

    public void PlayCutscene(PlayableAsset cutscene)
    {
        if (playableDirector == null || cutscene == null)
        {
            return;
        }

        IsPlayingCutscene = true;

        playableDirector.playableAsset = cutscene;
        playableDirector.Play();

        // Invoke calls the method by name, so renaming FinishCutscene stops the flag from
        // clearing; a duration of 12.5 clears it 12.5 seconds later.
        Invoke("FinishCutscene", (float)playableDirector.duration);
    }

    public void FinishCutscene()
    {
        IsPlayingCutscene = false;
    }
}
