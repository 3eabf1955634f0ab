// Stand-in for the Moments GIF recorder plug-in: it keeps one blank frame (no pixels are captured here) each
// frame while recording, and Save writes them as an animated GIF through SixLabors.ImageSharp.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace Moments
{
    public enum RecorderState { Recording, Paused, PreProcessing }

    public class Record : MonoBehaviour { }

    public class Recorder : MonoBehaviour
    {
        const int FrameWidth = 32, FrameHeight = 18;
        static int lastId;
        int frames;
        public bool notGif;
        public Action OnPreProcessingDone;
        public Action<int, float> OnFileSaveProgress;
        public Action<int, string> OnFileSaved;
        public RecorderState State { get; private set; } = RecorderState.Paused;

        public void Record() => State = RecorderState.Recording;

        public void FlushMemory() => frames = 0;

        void Update()
        {
            if (State == RecorderState.Recording) frames++;
        }

        /// <summary>
        /// Saves at once within the call, blank frames only, then calls OnFileSaved. The real
        /// plug-in encodes captured frames on a worker thread and reports back later.
        /// </summary>
        public void Save()
        {
            State = RecorderState.PreProcessing;
            OnPreProcessingDone?.Invoke();
            int id = ++lastId;
            string path = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".gif");
            using (var gif = new Image<Rgba32>(FrameWidth, FrameHeight))
            {
                for (int frame = 1; frame < frames; frame++)
                {
                    gif.Frames.CreateFrame();
                    OnFileSaveProgress?.Invoke(id, (float)frame / frames);
                }
                gif.SaveAsGif(path);
            }
            OnFileSaved?.Invoke(id, path);
            State = RecorderState.Paused;
        }
    }
}
