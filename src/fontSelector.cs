using System;
using System.ComponentModel;
using System.Net;
using UnityEngine;

public class fontSelector : MonoBehaviour
{
	private class OnActivityResultCallback : AndroidJavaProxy
	{
		public string textbox;

		public OnActivityResultCallback()
			: base("android.app.Activity")
		{
		}

		/// <summary>
		/// Each call appends to textbox instead of replacing it, so the string grows with every
		/// result received.
		/// </summary>
		protected void onActivityResult(int requestCode, int resultCode, AndroidJavaObject intent)
		{
			textbox += "onActivityResult: " + requestCode;
			Debug.Log(textbox);
		}
	}

	public string fontPath;

	private void Start()
	{
	}

	public void customFont()
	{
	}

	public void openFont()
	{
		OnActivityResultCallback callback = new OnActivityResultCallback();
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
		intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_GET_CONTENT"));
		AndroidJavaObject uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "content://media/internal/images/media");
		intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
		intent.Call<AndroidJavaObject>("setType", "application/*");
		AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		// Integer.TYPE is the Java primitive int class, so getMethod resolves
		// startActivityForResult(Intent, int) and not an overload taking a boxed Integer.
		AndroidJavaObject intClass = new AndroidJavaClass("java.lang.Integer").GetStatic<AndroidJavaObject>("TYPE");
		AndroidJavaObject activityClass = currentActivity.Call<AndroidJavaObject>("getClass");
		while (activityClass == null)
		{
		}
		// The method is looked up on the activity's runtime class and then invoked on
		// currentActivity, passing the intent and request code 1.
		AndroidJavaObject method = activityClass.Call<AndroidJavaObject>("getMethod", "startActivityForResult", intentClass, intClass);
		while (method == null)
		{
		}
		// Request code 1 comes back to the activity's onActivityResult.
		method.Call<AndroidJavaObject>("invoke", currentActivity, intent, 1);
	}

	private void DownloadFile()
	{
		WebClient webClient = new WebClient();
		webClient.DownloadFileCompleted += DownloadFileCompleted;
		// The local copy keeps the remote file's name and is placed directly under
		// Application.dataPath.
		webClient.DownloadFile("http://downloads.example/testing/addsoundv2.aar", Application.dataPath + "/addsoundv2.aar");
	}

	private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
	{
		if (e.Error == null)
		{
		}
	}

	private void Update()
	{
	}
}
