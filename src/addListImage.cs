/*
 * Passes each texture in m_Frames to the draw method of an Android Java object. Start launches one
 * coroutine per frame, and each coroutine yields once before sending its texture's native pointer
 * to the Java object, which is created on first use. m_Frames must be assigned before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class addListImage : MonoBehaviour
{

    internal string m_FilePath;
    internal System.Action<int, string> m_OnFileSaved;
    internal System.Action<int, float> m_OnFileSaveProgress;
    Thread m_Thread;
    int m_Id;

    #region id counter
    static int workerId = 1;
    #endregion
    internal List<Texture2D> m_Frames;

    AndroidJavaObject javaObj;


    public addListImage()
    {
        
    }

    AndroidJavaObject GetJavaObject()
    {
        // Created once, then reused by every draw call.
        if (javaObj == null)
        {
            javaObj = new AndroidJavaObject("com.evronia.renderflare.RenderFlareVideo");
        }
        return javaObj;
    }

    private void Start()
    {
        // StartCoroutine is main-thread only, so the frames are queued here, not on a worker thread.
        Runnow();
    }
    void Runnow()
    {
        for (int i = 0; i < m_Frames.Count; i++)
        {
            StartCoroutine(drawFrame(m_Frames[i]));
        }
    }

    IEnumerator drawFrame(Texture2D tex)
    {
        // Suspends the coroutine, so draw runs after Start has returned.
        yield return new WaitForSeconds(0);
        GetJavaObject().Call("draw", (int)tex.GetNativeTexturePtr());
    }
}
