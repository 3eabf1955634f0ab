/*
 * Each test runs one command of Host.Main with string arguments, captures the console output and
 * checks it for expected text; some tests instead call Host.Picture, Host.Frames and Engine.Reset
 * directly and read Time.timeScale or the PlayMakerFSM events. The app-list and update tests start
 * a WebService on a free loopback port that serves the Apps JSON and pass its URL to the command.
 * Tests that share the static engine scene must not overlap, so parallel runs are turned off for
 * the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in is one static scene: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Console.SetOut swaps in a new StringWriter and never restores the old writer, so the
    /// returned text holds only what this one Host.Main call printed.
    /// </summary>
    static string Run(params string[] args)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Host.Main(args);
        return output.ToString();
    }

    /// <summary>
    /// Each call creates a new folder with a random name under the system temp path and returns its
    /// full path; nothing here deletes it.
    /// </summary>
    static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    /// <summary>
    /// Binding to port 0 makes the OS pick an unused loopback port. Stopping the listener frees
    /// that port, either for a WebService to bind or to stay closed so that a request to it fails.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The four entries cover the filter cases: pkg.c has no Name, and pkg.d has no Description or
    /// Icon and a Version that is not a number ("soon").
    /// </summary>
    const string Apps = @"[{""Name"":""Alpha"",""Description"":""first"",""Icon"":""a.png"",""Package"":""pkg.a"",""Version"":5},
        {""Name"":""Beta"",""Description"":""second"",""Icon"":""b.png"",""Package"":""pkg.b"",""Version"":2},
        {""Description"":""no name"",""Package"":""pkg.c"",""Version"":1},
        {""Name"":""Delta"",""Package"":""pkg.d"",""Version"":""soon""}]";

    /// <summary>
    /// The using block disposes the service, which closes its listener, once run returns or throws.
    /// Every call therefore gets a fresh apps.json and its own port.
    /// </summary>
    static string WithService(Func<string, string> run)
    {
        string file = Path.Combine(TempDir(), "apps.json");
        File.WriteAllText(file, Apps);
        int port = FreePort();
        using (new WebService(file, port)) return run("http://127.0.0.1:" + port + "/");
    }

    /// <summary>
    /// With saturation and brightness at 1, hues 0, 0.3333 and 0.6667 give pure red, green and
    /// blue, printed in Unity's three-decimal RGBA form.
    /// </summary>
    [Theory]
    [InlineData("0", "RGBA(1.000, 0.000, 0.000, 1.000)")]
    [InlineData("0.3333", "RGBA(0.000, 1.000, 0.000, 1.000)")]
    [InlineData("0.6667", "RGBA(0.000, 0.000, 1.000, 1.000)")]
    public void ColorBrightnessGivesTheHueAndFinishes(string hue, string rgba)
    {
        string output = Run("color", hue, "1", "1");
        Assert.Contains("outputColor: " + rgba, output);
        Assert.Contains("finished: True", output);
    }

    [Fact]
    public void CopyClipboardCopiesAndFinishes() => Assert.Contains("clipboard: hello\nfinished: True", Run("copy", "hello"));

    [Theory]
    [InlineData("hashtable", "CreatHashtable")]
    [InlineData("giflink", "GetLinkGif")]
    public void ActionFinishesOnEntry(string command, string action) => Assert.Contains(action + " finished: True", Run(command));

    [Fact]
    public void LoggerResetKeepsNameAndParam() =>
        Assert.Contains("after Reset: loggerName=share loggerParam=gif enSub=none enType=none curType=none", Run("logger"));

    /// <summary>
    /// The third argument marks pkg.b as installed, so it is left out. pkg.c is left out because it
    /// has no Name. Delta is still listed, with an empty description and icon.
    /// </summary>
    [Fact]
    public void AppsListsEachNamedAppThatIsNotInstalled()
    {
        string output = WithService(url => Run("apps", url, "pkg.b"));
        Assert.Contains("app button: nme=Alpha | des=first | ico=a.png | pkg=pkg.a\n  events: y", output);
        Assert.Contains("app button: nme=Delta | des= | ico= | pkg=pkg.d", output);
        Assert.DoesNotContain("pkg=pkg.b", output);
        Assert.DoesNotContain("pkg=pkg.c", output);
        Assert.DoesNotContain("old button", output);
        Assert.Contains("events to the list: y y\nnameApp entries: 0\nevents: done", output);
    }

    /// <summary>
    /// The server reports 5 for pkg.a, so an old version of 1 gives updateNow and an old version of
    /// 5 gives noUpdate. pkg.d's "soon" is read as version 0, which is not newer than 1.
    /// </summary>
    [Theory]
    [InlineData("pkg.a", "1", "versionNew: 5\nevents: updateNow")]
    [InlineData("pkg.a", "5", "versionNew: 5\nevents: noUpdate")]
    [InlineData("pkg.d", "1", "versionNew: 0\nevents: noUpdate")]
    public void UpdateComparesTheServersVersion(string package, string old, string expected) =>
        Assert.Contains(expected, WithService(url => Run("update", url, package, old)));

    /// <summary>
    /// Nothing listens on a freshly freed port, so the request fails. The two commands report this
    /// with different event names.
    /// </summary>
    [Theory]
    [InlineData("apps", "events: fail")]
    [InlineData("update", "events: failed")]
    public void NetworkErrorFails(string command, string expected) =>
        Assert.Contains(expected, Run(command, "http://127.0.0.1:" + FreePort() + "/", "pkg.a", "1"));

    /// <summary>
    /// Dragging from (10,10) to (50,60) moves the picture by the difference, (40,50). Time stays
    /// paused while the pointer is held.
    /// </summary>
    [Fact]
    public void DragMovesThePictureAndPausesWhileHeld()
    {
        string output = Run("drag", "10", "10", "50", "60");
        Assert.Contains("held: timeScale: 0\npicture at: (40.0, 50.0, 0.0)\nreleased: timeScale: 1", output);
        Assert.Contains("events to scale: y n\nevents to rotate: y n\nevents to action: n", output);
    }

    [Fact]
    public void TapPausesForThreeRealtimeSeconds()
    {
        string output = Run("tap");
        Assert.Contains("at once: timeScale: 0\n2.9 s later: timeScale: 0\n3 s later: timeScale: 1\nevents to picture: y", output);
    }

    /// <summary>
    /// Fifty frames pass after the first tap, which would already end a pause started then. The
    /// pause still holds 29 frames after the second tap and ends on the 30th, so the second tap
    /// restarts the count.
    /// </summary>
    [Fact]
    public void SecondTapRestartsTheThreeSeconds()
    {
        Engine.Reset();
        var picture = Host.Picture(true);
        picture.OnPointerClick(new PointerEventData());
        Host.Frames(20);
        picture.OnPointerClick(new PointerEventData());
        Host.Frames(29);
        Assert.Equal(0, Time.timeScale);
        Host.Frames(1);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// A click that directly follows a drag neither pauses time nor sends any event.
    /// </summary>
    [Fact]
    public void ClickRightAfterDragOnlyClearsTheFlagAndEmptyLinksAreSkipped()
    {
        Engine.Reset();
        var picture = Host.Picture(false);
        var touch = new PointerEventData();
        picture.OnBeginDrag(touch);
        picture.OnEndDrag(touch);
        picture.OnPointerClick(touch);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(picture.GetComponent<PlayMakerFSM>().Events);
    }

    [Fact]
    public void ClickSendsY() => Assert.Contains("events to button: y", Run("click"));

    [Fact]
    public void FontTextIsSetOnlyAfterThePreCache() =>
        Assert.Contains("text right after the call: (unset)\ntext a frame later: Hello", Run("font", "Hello"));

    /// <summary>
    /// Only the .png and .jpg files give a tile, named without their extension. Counting the
    /// matches shows that notes.txt adds none.
    /// </summary>
    [Fact]
    public void SpritesGiveOneTileEachAndOtherAssetsNone()
    {
        string root = TempDir(), folder = Directory.CreateDirectory(Path.Combine(root, "Resources", "icons")).FullName;
        foreach (string file in new[] { "a.png", "b.jpg", "notes.txt" }) File.WriteAllText(Path.Combine(folder, file), "");
        string output = Run("sprites", root, "icons");
        Assert.Contains("tile: a\ntile: b\n", output);
        Assert.Equal(2, Regex.Matches(output, "tile:").Count);
    }

    /// <summary>
    /// The folder path is printed with a trailing slash. A missing folder first prints a count of
    /// 0.
    /// </summary>
    [Fact]
    public void FilesListsFullPathsAndNoneForAMissingFolder()
    {
        string root = TempDir();
        File.WriteAllText(Path.Combine(root, "one.txt"), "");
        string output = Run("files", root);
        Assert.Contains("path: " + root + "/\nfile: " + root + "/one.txt", output);
        Assert.StartsWith("0\npath: " + root + "/missing/\n", Run("files", root + "/missing"));
    }

    /// <summary>
    /// The render target starts at the video's shape, 1280x720 or square 720x720. During the
    /// conversion it becomes 800 wide, keeping the same shape. The pattern on "GIF:" accepts any
    /// count from 2 upward. The GIF is written beside the video, the video is deleted, and the
    /// GIF's path is passed to the media scanner.
    /// </summary>
    [Theory]
    [InlineData("", "1280x720", "800x450")]
    [InlineData("square", "720x720", "800x800")]
    public void GifIsRecordedFromTheVideo(string square, string atInit, string converting)
    {
        string video = Path.Combine(TempDir(), "clip.mp4");
        File.WriteAllText(video, "video");
        string output = Run("gif", video, square);
        Assert.Contains("render target at init: " + atInit + "\n", output);
        Assert.Contains("render target during the conversion: " + converting, output);
        string gif = Regex.Match(output, "pp: (.*)").Groups[1].Value;
        Assert.Equal(Path.GetDirectoryName(video), Path.GetDirectoryName(gif));
        Assert.True(File.Exists(gif));
        Assert.Matches("GIF: ([2-9]|\\d\\d+) frames", output);
        Assert.Contains("video still there: False\nevents to view: isGif", output);
        Assert.Contains("MediaScannerConnection.scanFile(getApplicationContext, [" + gif + "]", output);
    }

    /// <summary>
    /// The banner height depends on the position, 284 dp at the top and 213 dp at the bottom. The
    /// expected lines are the calls, in order, that the Admob stub records in Asked.
    /// </summary>
    [Theory]
    [InlineData("top", "360x284 dp at TOP_CENTER")]
    [InlineData("bottom", "360x213 dp at BOTTOM_CENTER")]
    public void AdsShowBannerAndInterstitialOnceAndRemoveBannersWhenDisabled(string position, string banner) =>
        Assert.Contains("the ad service was asked:\n  initAdmob B1 P1\n  showNativeBannerRelative " + banner +
            " id B1\n  loadInterstitial\n  showInterstitial\n  removeAllBanner\n", Run("ads", position, "B1", "P1"));

    /// <summary>
    /// The output must end with the reflective calls that launch the file picker through
    /// startActivityForResult with request code 1.
    /// </summary>
    [Fact]
    public void OpenFontStartsTheFilePickerWithRequestCodeOne() =>
        Assert.EndsWith("java.lang.Integer.TYPE\ncurrentActivity.getClass()\ngetClass.getMethod(startActivityForResult, android.content.Intent, TYPE)\n" +
            "getMethod.invoke(currentActivity, android.content.Intent, 1)\n", Run("openfont"));

    /// <summary>
    /// For three frames the output must show three distinct texture numbers, and each of them must
    /// be passed to RenderFlareVideo.draw.
    /// </summary>
    [Fact]
    public void FramesAreDrawnEachWithItsTexture()
    {
        string output = Run("frames", "3");
        var textures = Regex.Matches(output, "texture: (\\d+)").Select(match => match.Groups[1].Value).Distinct().ToList();
        Assert.Equal(3, textures.Count);
        foreach (string texture in textures) Assert.Contains("RenderFlareVideo.draw(" + texture + ")", output);
    }
}
