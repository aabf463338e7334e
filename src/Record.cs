/*
 * Starts a Moments Recorder when the scene begins, saves its buffered frames when Space is
 * pressed, and shows recorder state, save progress and the last saved path in an immediate-mode
 * GUI. The recorder's callbacks write the saving flag, progress and path that OnGUI reads.
 */
using Moments;
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(Recorder))]
public class Record : MonoBehaviour
{
    Recorder m_Recorder;
    float m_Progress;
    bool m_IsSaving;
    string m_LastFile = string.Empty;

    void Start()
    {
        m_Recorder = GetComponent<Recorder>();
        m_Recorder.Record();

        // These callbacks fire only after Update calls Save, so it is enough to assign them after
        // Record starts.
        m_Recorder.OnPreProcessingDone = OnProcessingDone;
        m_Recorder.OnFileSaveProgress = OnFileSaveProgress;
        m_Recorder.OnFileSaved = OnFileSaved;
    }

    void OnProcessingDone()
    {
        m_IsSaving = true;
    }

    void OnFileSaveProgress(int id, float percent)
    {
        // Scaled by 100 for display: a value of 0.5 appears as 50.00%.
        m_Progress = percent * 100;
    }

    void OnFileSaved(int id, string filepath)
    {
        m_LastFile = filepath;
        m_IsSaving = false;

        // Restarting here resumes buffering once each save finishes.
        m_Recorder.Record();
    }

    private void OnDestroy()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            m_Recorder.Save();
            // Reset so the progress label does not start from the previous save's final value.
            m_Progress = 0.0f;
        }
    }
    private void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);

        GUILayout.BeginVertical();
        GUILayout.Space(10);
        GUILayout.Label("Press [SPACE] to export the buffered frames to a gif file.");
        GUILayout.Label("Recorder State : " + m_Recorder.State);

        if (m_IsSaving)
            GUILayout.Label("Progress Report : " + m_Progress.ToString("F2") + "%");

        if (!string.IsNullOrEmpty(m_LastFile))
            GUILayout.Label("Last File Saved : " + m_LastFile);

        GUILayout.EndVertical();

        GUILayout.EndHorizontal();
    }
}
