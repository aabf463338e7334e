// Stand-in for Moments.Recorder (Moments GIF recorder): while recording, it keeps the camera's last frames
// (framePerSecond of them a second, bufferSize seconds' worth) and saves them as a GIF under
// Application.persistentDataPath. The renderer is not rebuilt, so every frame is blank: the file is a real
// GIF89a of width x height frames of one colour.
using System;
using System.Collections.Generic;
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

        public int width = 320;
        public int height = 200;
        public int framePerSecond = 15;
        public float bufferSize = 3f;

        public Action OnPreProcessingDone;
        public Action<int, float> OnFileSaveProgress;
        public Action<int, string> OnFileSaved;

        int m_Frames;
        float m_Time;

        public RecorderState State { get; private set; } = RecorderState.Paused;

        public void Record()
        {
            State = RecorderState.Recording;
        }

        void Update()
        {
            if (State != RecorderState.Recording) return;
            m_Time += Time.unscaledDeltaTime;
            if (m_Time < 1f / framePerSecond) return;
            m_Time -= 1f / framePerSecond;
            m_Frames = Math.Min(m_Frames + 1, Mathf.RoundToInt(bufferSize * framePerSecond));
        }

        /// <summary>Stops recording, takes the buffered frames, then writes the file and reports it.</summary>
        public void Save()
        {
            if (State == RecorderState.PreProcessing) return;
            State = RecorderState.PreProcessing;
            int frames = m_Frames;
            m_Frames = 0;
            OnPreProcessingDone?.Invoke();
            State = RecorderState.Paused;

            int id = ++s_nextWorkerId;
            string path = Path.Combine(Application.persistentDataPath, "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
            using (var file = new BinaryWriter(File.Create(path)))
            {
                WriteGif(file, frames);
            }
            OnFileSaveProgress?.Invoke(id, 1f);
            OnFileSaved?.Invoke(id, path);
        }

        // Header, logical screen with a two-colour global table (black, white), a looping block, then per
        // frame a delay, an image descriptor and its LZW-coded pixels (all colour 0), and the trailer.
        void WriteGif(BinaryWriter file, int frames)
        {
            file.Write("GIF89a".ToCharArray());
            file.Write((ushort)width);
            file.Write((ushort)height);
            file.Write(new byte[] { 0x80, 0, 0, 0, 0, 0, 255, 255, 255 });
            file.Write(new byte[] { 0x21, 0xFF, 11 });
            file.Write("NETSCAPE2.0".ToCharArray());
            file.Write(new byte[] { 3, 1, 0, 0, 0 });
            byte[] pixels = LzwBlocks(new byte[width * height], 2);
            for (int i = 0; i < frames; i++)
            {
                file.Write(new byte[] { 0x21, 0xF9, 4, 0 });
                file.Write((ushort)(100 / framePerSecond));
                file.Write(new byte[] { 0, 0, 0x2C, 0, 0, 0, 0 });
                file.Write((ushort)width);
                file.Write((ushort)height);
                file.Write((byte)0);
                file.Write(pixels);
            }
            file.Write((byte)0x3B);
        }

        // GIF's variable-width LZW: the minimum code size, the codes packed low bit first into sub-blocks of
        // at most 255 bytes, and an empty block.
        static byte[] LzwBlocks(byte[] pixels, int minCodeSize)
        {
            int clear = 1 << minCodeSize, next = clear + 2, size = minCodeSize + 1, bits = 0, bitCount = 0;
            var codes = new Dictionary<int, int>();
            var packed = new List<byte>();
            void Put(int code)
            {
                bits |= code << bitCount;
                for (bitCount += size; bitCount >= 8; bitCount -= 8, bits >>= 8) packed.Add((byte)bits);
            }
            Put(clear);
            int prefix = pixels[0];
            for (int i = 1; i < pixels.Length; i++)
            {
                if (codes.TryGetValue(prefix << 8 | pixels[i], out int code))
                {
                    prefix = code;
                    continue;
                }
                Put(prefix);
                if (next == 4096)
                {
                    Put(clear);
                    codes.Clear();
                    next = clear + 2;
                    size = minCodeSize + 1;
                }
                else
                {
                    codes[prefix << 8 | pixels[i]] = next++;
                    if (next > 1 << size) size++;
                }
                prefix = pixels[i];
            }
            Put(prefix);
            Put(clear + 1);
            if (bitCount > 0) packed.Add((byte)bits);

            var blocks = new List<byte> { (byte)minCodeSize };
            for (int i = 0; i < packed.Count; i += 255)
            {
                int count = Math.Min(255, packed.Count - i);
                blocks.Add((byte)count);
                blocks.AddRange(packed.GetRange(i, count));
            }
            blocks.Add(0);
            return blocks.ToArray();
        }
    }
}
