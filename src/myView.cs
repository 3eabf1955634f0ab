/*
 * Turns a video file into a GIF by playing it into a render texture while the Moments Recorder
 * captures frames, and passes the result back through PlayMaker global variables and events. init
 * points the camera at a temporary texture sized by the "square" global. convertVidToGif starts
 * convertNow, which moves that texture to the video player, loads the path held in "pp" and plays
 * it. Meanwhile checkRec polls each frame until the recorder can start. When playback ends the
 * recorder saves, and OnFileSaved writes the GIF path back into "pp", has Android index the file
 * and sends "isGif".
 */
using UnityEngine;
using System.Collections;
using Moments;

using UnityEngine.Video;
using MK.Glow;
using UnityEngine.UI;
using System.IO;
using System;
using HutongGames.PlayMaker;
using UnityEngine.EventSystems;
using Newtonsoft.Json;


public class myView : MonoBehaviour
{

    public Camera cam;
    public bool stopNow = false;
    public RawImage output;
    public Record rec;
    public RenderTexture rt;
    public Recorder m_Recorder;
    public VideoPlayer vidPlayer;
    public GameObject offRec;
    public int height;
    public int width;
    public Slider sli;
    /// <summary>
    /// Set true once the recorder finishes preprocessing and false again when the file is saved.
    /// </summary>
    bool m_IsSaving = false;
    float m_Progress = 0;
    public string m_LastFile = null;
    /// <summary>
    /// init runs on both Start and OnEnable; releasing the old rt first returns the previous
    /// temporary texture to the pool before a new one is taken.
    /// </summary>
    void Start()
    {
        init();
    }

    void OnEnable()
    {
        init();
    }

    void init()
    {
        bool square = FsmVariables.GlobalVariables.GetFsmBool("square").Value;
        float screen = FsmVariables.GlobalVariables.GetFsmFloat("screen").Value;
        if (rt) RenderTexture.ReleaseTemporary(rt);
        // The "square" global picks the shape: 1280x720 or 720x720 for the texture. width and
        // height hold a separate output size of 1920x1080 or 1080x1080.
        if (!square)
        {

            rt = RenderTexture.GetTemporary(1280, 720, 24);
            width = 1920;
            height = 1080;

        }
        else
        {
            rt = RenderTexture.GetTemporary(720, 720, 24);
            width = 1080;
            height = 1080;
        }
        Debug.Log(screen);

        rt.autoGenerateMips = false;
        rt.useMipMap = false;
        // The camera now draws into rt instead of the screen.
        cam.targetTexture = rt;
    }

    /// <summary>
    /// WebClient.DownloadFile blocks until the transfer ends, saving into the application data
    /// folder.
    /// </summary>
    void DownloadFile()
    {
        System.Net.WebClient client = new System.Net.WebClient();
        client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadFileCompleted);
        client.DownloadFile("http://www.files.example/testing/addsoundv2.aar", Application.dataPath + "/addsoundv2.aar");
    }

    void DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        if (e.Error == null)
        {
        }
    }



    public void convertVidToGif()
    {
        // With no player assigned, the first VideoPlayer found in the scene is used.
        if (!vidPlayer)
        {
            vidPlayer = FindObjectOfType<VideoPlayer>();
        }
        StartCoroutine(convertNow());

    }

    IEnumerator convertNow()
    {
        // The camera is detached first so it stops drawing into the texture that is released next.
        cam.targetTexture = null;
        if (rt) RenderTexture.ReleaseTemporary(rt);
        bool square = FsmVariables.GlobalVariables.GetFsmBool("square").Value;
        if (!square)
        {

            // Capture textures are smaller than in init: 800x450 or 800x800.
            rt = RenderTexture.GetTemporary(800, 450, 24);
            width = 1920;
            height = 1080;

        }
        else
        {
            rt = RenderTexture.GetTemporary(800, 800, 24);
            width = 1080;
            height = 1080;
        }
        yield return rt;
        // The same texture is shown in the UI and written by the video player, so what plays is
        // what gets captured.
        output.texture = rt;
        vidPlayer.targetTexture = rt;
        m_Recorder.enabled = true;
        offRec.SetActive(false);
        // "pp" holds the source video path here; OnFileSaved later overwrites it with the GIF
        // path.
        string videoPath = FsmVariables.GlobalVariables.GetFsmString("pp").Value;
        yield return videoPath;
        vidPlayer.source = VideoSource.Url;
        vidPlayer.url = videoPath;
        yield return vidPlayer.url;
        // Prepare is asynchronous, so playback waits until isPrepared turns true.
        vidPlayer.Prepare();
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => vidPlayer.isPrepared);
        yield return new WaitForEndOfFrame();
        m_Recorder.notGif = false;
        StartCoroutine(checkRec());
        vidPlayer.Play();
        // Waiting for playback to start and then stop means Save runs only after the video
        // finishes.
        yield return new WaitUntil(() => vidPlayer.isPlaying);
        yield return new WaitUntil(() => !vidPlayer.isPlaying);
        m_Recorder.Save();
        Debug.Log("saved");

        File.Delete(videoPath);
    }

    /// <summary>
    /// Restarts itself once per frame until the recorder is Paused and the video is playing. Only
    /// then does it start recording and hook the save callbacks, which ends the chain.
    /// </summary>
    IEnumerator checkRec()
    {
        yield return new WaitForEndOfFrame();
        if (m_Recorder.State == RecorderState.Paused)
        {
            if (vidPlayer.isPlaying)
            {
                Debug.Log("RecGif");
                m_Recorder.Record();
                m_Recorder.OnPreProcessingDone = OnProcessingDone;
                m_Recorder.OnFileSaveProgress = OnFileSaveProgress;
                m_Recorder.OnFileSaved = OnFileSaved;
            }
            else
            {
                yield return new WaitForEndOfFrame();
                StartCoroutine(checkRec());
            }

        }
        else
        {
            yield return new WaitForEndOfFrame();
            StartCoroutine(checkRec());
        }
    }


    void OnProcessingDone()
    {
        m_IsSaving = true;
    }

    void OnFileSaveProgress(int id, float percent)
    {
        // Converts a fraction to a percentage, e.g. 0.42 becomes 42.
        m_Progress = percent * 100;
    }

    public void OnFileSaved(int id, string filepath)
    {
        m_LastFile = filepath;
        m_IsSaving = false;
        m_Recorder.FlushMemory();

        // refreshDB waits a second, then asks Android's MediaScannerConnection to scan the file so
        // media apps can list the GIF.
        StartCoroutine(refreshDB(m_LastFile));
        FsmVariables.GlobalVariables.GetFsmString("pp").Value = m_LastFile;
        Debug.Log("renderGifDone");
        // Tells the PlayMakerFSM on this object that the GIF is ready.
        GetComponent<PlayMakerFSM>().SendEvent("isGif");
    }

    IEnumerator refreshDB(string localpath)
    {
        yield return new WaitForSeconds(1);
        if (File.Exists(localpath))
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
                    {
                        using (AndroidJavaClass scanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
                        {
                            using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
                            {
                                using (AndroidJavaObject externalStorageDirectory = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                                {
                                    scanner.CallStatic("scanFile", context, new string[] { localpath }, null, null);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public void clearNow()
    {
    }

}
