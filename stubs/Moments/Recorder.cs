// Stand-in for Moments.Recorder (Moments GIF recorder): records the camera's frames and saves them as a GIF
// under Application.persistentDataPath. The renderer is not rebuilt, so there are no frames to capture and
// a saved file is empty.
using System;
using System.IO;
using UnityEngine;

namespace Moments
{
    public enum RecorderState
    {
        Recording,
        Paused,
        PreProcessing
    }

    public sealed class Recorder : MonoBehaviour
    {
        static int s_nextWorkerId;

        public Action OnPreProcessingDone;
        public Action<int, float> OnFileSaveProgress;
        public Action<int, string> OnFileSaved;

        public RecorderState State { get; private set; } = RecorderState.Paused;

        public void Record()
        {
            State = RecorderState.Recording;
        }

        /// <summary>Stops recording, prepares the buffered frames, then writes the file and reports it.</summary>
        public void Save()
        {
            if (State == RecorderState.PreProcessing) return;
            State = RecorderState.PreProcessing;
            OnPreProcessingDone?.Invoke();
            State = RecorderState.Paused;

            int id = ++s_nextWorkerId;
            string path = Path.Combine(Application.persistentDataPath, "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
            File.WriteAllBytes(path, new byte[0]);
            OnFileSaveProgress?.Invoke(id, 1f);
            OnFileSaved?.Invoke(id, path);
        }
    }
}
