/*
 * Reads the file list of a TextAnimated folder derived from Application.persistentDataPath into
 * listTexture when Start runs. A coroutine moves each file from that folder into
 * persistentDataPath, deletes the folder, waits a frame and then refreshes the list.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class getlistFile : MonoBehaviour
{
	public PlayMakerFSM behavior;

	public string path;

	/// <summary>
	/// Holds full paths from Directory.GetFiles; it is an empty array, not null, when the folder is
	/// missing.
	/// </summary>
	public string[] listTexture;

	private void Start()
	{
		// This swaps the Android/data/<package>/files tail of persistentDataPath for TextAnimated.
		// For example, /sdcard/Android/data/film.dorvetor.legend.videomaker.brileno/files becomes
		// /sdcard/TextAnimated/.
		path = Application.persistentDataPath.Replace("Android/data/film.dorvetor.legend.videomaker.brileno/files", "TextAnimated") + "/";
		gettingNow();
	}

	private IEnumerator copyOldfile()
	{
		if (Directory.Exists(Application.persistentDataPath.Replace("Android/data/film.dorvetor.legend.videomaker.brileno/files", "TextAnimated/")))
		{
			string[] oldFiles = Directory.GetFiles(Application.persistentDataPath.Replace("Android/data/film.dorvetor.legend.videomaker.brileno/files", "TextAnimated/"));
			foreach (string oldFile in oldFiles)
			{
				// Removing the folder prefix leaves only the file name, so each file lands
				// directly in persistentDataPath; File.Copy without overwrite throws if that name
				// already exists there.
				File.Copy(oldFile, Application.persistentDataPath + "/" + oldFile.Replace(Application.persistentDataPath.Replace("Android/data/film.dorvetor.legend.videomaker.brileno/files", "TextAnimated/"), string.Empty));
				yield return new WaitUntil(() => File.Exists(Application.persistentDataPath + "/" + oldFile.Replace(Application.persistentDataPath.Replace("Android/data/film.dorvetor.legend.videomaker.brileno/files", "TextAnimated/"), string.Empty)));
				// The source file is deleted only after the destination file exists.
				File.Delete(oldFile);
			}
			// This is a non-recursive Delete, so it succeeds only if the folder is empty once the
			// loop has finished.
			Directory.Delete(Application.persistentDataPath.Replace("Android/data/film.dorvetor.legend.videomaker.brileno/files", "TextAnimated/"));
		}
		yield return new WaitForEndOfFrame();
		gettingNow();
	}

	private void gettingNow()
	{
		listTexture = Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];
		Debug.Log(listTexture.Length);
	}

	private void Update()
	{
	}
}
