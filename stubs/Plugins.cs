// Stand-ins for two device plug-ins: UniClipboard (the device clipboard: it keeps the text it was given;
// no iOS here) and FontUtils (font pre-caching: no glyphs are rendered here, so it waits one frame, then calls back).
using System;
using System.Collections;
using UnityEngine.UI;

public static class UniClipboard
{
    public static string Text { get; private set; }
    public static void SetText(string str) => Text = str;
    public static bool IsInstalledIOS(string bundleID) => false;
}

public static class FontUtils
{
    public static IEnumerator GetPreCacheRoutine(Text text, Action done)
    {
        yield return null;
        done();
    }
}
