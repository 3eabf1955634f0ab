// Stand-in for Unity's UI, event system and video player (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Video), and for the namespaces that src/ only names by `using`: UnityEngine.SceneManagement
// and MK.Glow (the glow plug-in). The video player is a renderer stand-in: it plays by the clock and draws nothing.
using System.IO;

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Image : Behaviour { public Sprite sprite; }
    public class RawImage : Behaviour { public Texture texture; }
    public class Slider : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public class VideoPlayer : Behaviour
    {
        public RenderTexture targetTexture;
        public VideoSource source;
        public string url;
        float playedFrom;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare() => isPrepared = File.Exists(url);

        // Every video plays for one second.
        public void Play()
        {
            isPlaying = true;
            playedFrom = Time.unscaledTime;
        }

        void Update()
        {
            if (isPlaying && Time.unscaledTime - playedFrom >= 1) isPlaying = false;
        }
    }
}

namespace UnityEngine.SceneManagement { }

namespace MK.Glow { }
