/*
 * Passes the sibling Text component to FontUtils.GetPreCacheRoutine, along with a delegate that
 * sets its text, and runs the result as a coroutine on this object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class fontCache : MonoBehaviour
{
	private void Start()
	{
	}

	private IEnumerator cache()
	{
		// WaitUntil checks the condition every frame, so this resumes only once the Text holds a
		// non-empty string.
		yield return new WaitUntil(() => string.IsNullOrEmpty(GetComponent<Text>().text) == false);
		cacheFontNow(GetComponent<Text>().text);
	}

	public void cacheFontNow(string fontText)
	{
		StartCoroutine(FontUtils.GetPreCacheRoutine(GetComponent<Text>(), delegate
		{
			GetComponent<Text>().text = fontText;
		}));
	}
}
