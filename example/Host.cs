// The example host: it plays the engine's and PlayMaker's part for one script a command (builds what a
// scene would hold, sets the fields, runs frames, delivers the touches) and prints what came back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Moments;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Host
{
    /// <summary>
    /// Printed by the default case, which also makes Main return 1.
    /// </summary>
    const string Usage = @"usage: dotnet run -- COMMAND ARGS (README.md says what each command does)
  color H S V | copy TEXT | hashtable | giflink | logger
  serve FILE PORT | apps URL [INSTALLED...] | update URL PACKAGE OLD
  drag X1 Y1 X2 Y2 | tap | click | font TEXT | openfont | files DIR | sprites DIR FOLDER
  ads top|bottom BANNER POPUP | gif VIDEO [square] | frames N";

    /// <summary>
    /// Each run starts from Engine.Reset: no components, no coroutines, both clocks at zero and
    /// timeScale 1. The first argument picks the command, and no argument gives null from
    /// FirstOrDefault and so the usage text. Later arguments are read by index without a count
    /// check, so a missing one throws IndexOutOfRangeException.
    /// </summary>
    public static int Main(string[] args)
    {
        Engine.Reset();
        switch (args.FirstOrDefault())
        {
            case "color":
                // Number parses with the invariant culture, so "0.5" works and "0,5" throws.
                // outputColor gets a fresh FsmColor for the action to write into.
                var color = new ColorBrightness { h = Number(args[1]), s = Number(args[2]), v = Number(args[3]), outputColor = new FsmColor() };
                // Enter calls OnEnter at once and runs no frame, so what is printed below is only
                // what OnEnter itself left behind.
                Enter(color);
                Say("outputColor", color.outputColor.Value);
                Say("finished", color.Finished);
                break;
            case "copy":
                var copy = new CopyClipboard { textCopy = FsmText(args[1]) };
                Enter(copy);
                Say("clipboard", UniClipboard.Text);
                Say("finished", copy.Finished);
                break;
            case "hashtable":
            case "giflink":
                // Neither action gets any field set. The cast gives the conditional expression one
                // common type.
                FsmStateAction action = args[0] == "hashtable" ? new CreatHashtable() : (FsmStateAction)new GetLinkGif();
                Enter(action);
                Say(action.GetType().Name + " finished", action.Finished);
                break;
            case "logger":
                var logger = new fireBaselogger
                {
                    loggerName = FsmText("share"), loggerParam = FsmText("gif"), enSub = fireBaselogger.eExtras.moreapp,
                    enType = fireBaselogger.esubExtras.ratio_HD, curType = fireBaselogger.eType.Stylist
                };
                // Printing the same fields before and after Reset shows which of them Reset
                // changes.
                Say("before Reset", Fields(logger));
                logger.Reset();
                Say("after Reset", Fields(logger));
                break;
            case "serve":
                // The port is parsed before the service is built, so a non-integer port throws
                // first. Sleeping with Timeout.Infinite keeps the process serving until it is
                // killed.
                using (new WebService(args[1], int.Parse(args[2])))
                {
                    Console.WriteLine("serving " + args[1] + " on http://127.0.0.1:" + args[2] + "/ until stopped");
                    Thread.Sleep(Timeout.Infinite);
                }
                break;
            case "apps":
                Apps(args[1], args.Skip(2));
                break;
            case "update":
                // versionOld comes from the command line, and versionNew starts at 0 in a fresh
                // FsmInt. The action has three named events to choose from.
                var update = new checkUpdate
                {
                    urlPost = FsmText(args[1]), packID = FsmText(args[2]), versionOld = new FsmInt { Value = int.Parse(args[3]) }, versionNew = new FsmInt(),
                    updateNow = new FsmEvent("updateNow"), noUpdate = new FsmEvent("noUpdate"), failed = new FsmEvent("failed")
                };
                var updateFsm = Enter(update);
                // Stops at the first event the action raises through Fsm.Event (which lands in
                // this FSM's Events list), or after 20 seconds with none.
                RunUntil(() => updateFsm.Events.Count > 0);
                Say("versionNew", update.versionNew.Value);
                Say("events", string.Join(" ", updateFsm.Events));
                break;
            case "drag":
                // Picture(true) has already run one frame, so the picture and its three linked
                // objects have had Awake, OnEnable and Start before the press.
                var drag = Picture(true);
                var touch = new PointerEventData { position = new Vector2(Parse(args[1]), Parse(args[2])) };
                drag.OnBeginDrag(touch);
                // Read between the press and the move, while the drag is still held.
                Say("held: timeScale", Time.timeScale);
                // The same event object is moved and then reused for both OnDrag and OnEndDrag.
                touch.position = new Vector2(Parse(args[3]), Parse(args[4]));
                drag.OnDrag(touch);
                drag.OnEndDrag(touch);
                Say("picture at", drag.transform.position);
                Say("released: timeScale", Time.timeScale);
                SayEvents(drag);
                break;
            case "tap":
                var tap = Picture(true);
                tap.OnPointerClick(new PointerEventData());
                Say("at once: timeScale", Time.timeScale);
                // Each Frame adds 0.1 s of unscaled time whatever timeScale is, so these 29 frames
                // bring it to 2.9 s past the tap and the next frame to 3.0 s. Scaled time grows by
                // 0.1 × timeScale per frame and stands still while timeScale is 0.
                Frames(29);
                Say("2.9 s later: timeScale", Time.timeScale);
                Frames(1);
                Say("3 s later: timeScale", Time.timeScale);
                SayEvents(tap);
                break;
            case "click":
                // The button's FSM collects whatever events onclick sends. The Frame before the
                // click runs onclick's Awake, OnEnable and Start.
                var button = new GameObject("button");
                button.AddComponent<PlayMakerFSM>();
                var click = button.AddComponent<onclick>();
                Engine.Frame();
                click.OnPointerClick(new PointerEventData());
                Say("events to button", Events(button));
                break;
            case "font":
                var label = new GameObject("label");
                var text = label.AddComponent<Text>();
                var cache = label.AddComponent<fontCache>();
                Engine.Frame();
                // The two readings are one Frame apart: a coroutine started by this call runs to
                // its first yield at once and is resumed at the earliest by the next frame.
                cache.cacheFontNow(args[1]);
                // A text still null shows as (unset).
                Say("text right after the call", text.text ?? "(unset)");
                Engine.Frame();
                Say("text a frame later", text.text);
                break;
            case "openfont":
                var selector = new GameObject("fonts").AddComponent<fontSelector>();
                Engine.Frame();
                selector.openFont();
                break;
            case "files":
                // Set before the component exists, because its Awake and Start run in the Frame
                // below and may read it.
                Application.persistentDataPath = args[1];
                var files = new GameObject("files").AddComponent<getlistFile>();
                Engine.Frame();
                Say("path", files.path);
                // A null list prints no lines.
                foreach (string file in files.listTexture ?? new string[0]) Say("file", file);
                break;
            case "sprites":
                // Resources.LoadAll looks under DIR/Resources/FOLDER and returns the files sorted
                // by path.
                Application.dataPath = args[1];
                // The tile plays the prefab: an Image plus a child label holding a Text.
                // Instantiate copies its components' public fields and its children.
                var tile = new GameObject("tile");
                tile.AddComponent<Image>();
                new GameObject("label").AddComponent<Text>().transform.SetParent(tile.transform, false);
                var grid = new GameObject("grid").AddComponent<loadspriteandcreat>();
                grid.inputFolder = args[2];
                grid.prefabfab = tile;
                // Three frames give the component its start and any coroutine it starts time to
                // run.
                Frames(3);
                // Enumerating a Transform walks a copy of its child list. GetComponentInChildren
                // checks the tile first, then its children depth first, so it reaches the label's
                // Text.
                foreach (Transform made in grid.transform) Say("tile", made.GetComponentInChildren<Text>().text);
                break;
            case "ads":
                var service = admob.Admob.Instance();
                // Cleared before the component is built, so the printout holds only requests made
                // in this run.
                service.Asked.Clear();
                var ads = new GameObject("ads").AddComponent<initAds>();
                // Only the exact word top selects the top; anything else counts as bottom.
                ads.topPos = args[1] == "top";
                ads.bannerID = args[2];
                ads.popupID = args[3];
                Engine.Frame();
                ads.RequestNativeExpressAdView();
                ads.createPopup();
                Frames(3);
                // Disabling a started behaviour sends it OnDisable, so that runs before the
                // printout.
                ads.enabled = false;
                Console.WriteLine("the ad service was asked:\n  " + string.Join("\n  ", service.Asked));
                break;
            case "gif":
                // Square only when a third argument is exactly "square".
                Gif(args[1], args.Length > 2 && args[2] == "square");
                break;
            case "frames":
                var player = new GameObject("player").AddComponent<addListImage>();
                // Each Texture2D takes the next number from a process-wide counter, which
                // GetNativeTexturePtr gives back. With N = 3 and no textures made earlier, the
                // frames get 1, 2 and 3.
                player.m_Frames = Enumerable.Range(1, int.Parse(args[1])).Select(i => new Texture2D { name = "frame " + i }).ToList();
                // Cleared so the wait below counts only device calls made in this run.
                AndroidJavaObject.Calls.Clear();
                // Waits for at least one recorded device call per frame, or 20 seconds.
                RunUntil(() => AndroidJavaObject.Calls.Count >= player.m_Frames.Count);
                foreach (var frame in player.m_Frames) Say(frame.name + " texture", (int)frame.GetNativeTexturePtr());
                break;
            default:
                Console.WriteLine(Usage);
                return 1;
        }
        return 0;
    }

    /// <summary>
    /// The list starts with two plain children and nameApp with one entry, so the output shows what
    /// the action keeps, removes and adds.
    /// </summary>
    static void Apps(string url, IEnumerable<string> installed)
    {
        AndroidJavaObject.Installed.Clear();
        AndroidJavaObject.Installed.UnionWith(installed);
        var list = new GameObject("list");
        list.AddComponent<PlayMakerFSM>();
        for (int i = 1; i <= 2; i++) new GameObject("old button " + i).transform.SetParent(list.transform, false);
        var prefab = new GameObject("app button");
        prefab.AddComponent<PlayMakerFSM>();
        var nameApp = new GameObject("nameApp").AddComponent<PlayMakerHashTableProxy>();
        // Pre-seeded so the action meets an existing entry, old app, mapped to old button 1.
        nameApp._hashTable["old app"] = "old button 1";
        var action = new GetJsonURL
        {
            inputUrl = FsmText(url), done = new FsmEvent("done"), fail = new FsmEvent("fail"), nameApp = nameApp,
            targetParent = new FsmGameObject { Value = list }, prefabButton = new FsmGameObject { Value = prefab }
        };
        var fsm = Enter(action);
        // Same wait as update: the first event, or 20 seconds.
        RunUntil(() => fsm.Events.Count > 0);
        foreach (Transform child in list.transform)
        {
            var variables = child.GetComponent<PlayMakerFSM>().FsmVariables;
            // GetFsmString creates an empty variable for a name never set, so a missing field
            // prints as the name and = with nothing after it.
            Say(child.gameObject.name, string.Join(" | ", new[] { "nme", "des", "ico", "pkg" }.Select(name => name + "=" + variables.GetFsmString(name).Value)));
            Say("  events", Events(child.gameObject));
        }
        Say("events to the list", Events(list));
        Say("nameApp entries", nameApp._hashTable.Count);
        Say("events", string.Join(" ", fsm.Events));
    }

    static void Gif(string video, bool square)
    {
        Application.persistentDataPath = Path.GetDirectoryName(Path.GetFullPath(video));
        // Both globals are set before any component runs: square from the command line, and pp to
        // the video path, which is read back below as the saved file's path.
        FsmVariables.GlobalVariables.GetFsmBool("square").Value = square;
        FsmVariables.GlobalVariables.GetFsmString("pp").Value = video;
        var view = new GameObject("view");
        var fsm = view.AddComponent<PlayMakerFSM>();
        var gif = view.AddComponent<myView>();
        gif.cam = new GameObject("camera").AddComponent<Camera>();
        gif.output = new GameObject("preview").AddComponent<RawImage>();
        var recorder = new GameObject("recorder");
        gif.m_Recorder = recorder.AddComponent<Recorder>();
        gif.rec = recorder.AddComponent<Record>();
        // vidPlayer is left unset, as in the scene: convertVidToGif finds this one.
        new GameObject("video").AddComponent<VideoPlayer>();
        gif.offRec = new GameObject("offRec");
        // One Frame gives every new component Awake, OnEnable and Start before the size is read.
        Engine.Frame();
        Say("render target at init", Size(gif.cam.targetTexture));
        // Cleared so the scanFile test below sees only calls made during this conversion.
        AndroidJavaObject.Calls.Clear();
        gif.convertVidToGif();
        // Waits for the preview to receive a texture, or 20 seconds.
        RunUntil(() => gif.output.texture != null);
        Say("render target during the conversion", Size(gif.output.texture));
        // Needs both the isGif event and a recorded call whose text contains scanFile, or gives up
        // after 20 seconds.
        RunUntil(() => fsm.Events.Contains("isGif") && AndroidJavaObject.Calls.Any(call => call.Contains("scanFile")));
        string saved = FsmVariables.GlobalVariables.GetFsmString("pp").Value;
        Say("pp", saved);
        using (var image = SixLabors.ImageSharp.Image.Load(saved)) Say("GIF", image.Frames.Count + " frames of " + image.Width + "x" + image.Height);
        Say("video still there", File.Exists(video));
        Say("events to view", Events(view));
    }

    // The picture with its FSM, and, when linked, its scale, rotate and action objects with theirs.
    public static dragIMG Picture(bool linked)
    {
        var picture = new GameObject("picture");
        picture.AddComponent<PlayMakerFSM>();
        var drag = picture.AddComponent<dragIMG>();
        if (linked)
        {
            drag.scaleOBJ = new GameObject("scale");
            drag.rotateOBJ = new GameObject("rotate");
            drag.actionOBJ = new GameObject("action");
            foreach (var linkedObject in new[] { drag.scaleOBJ, drag.rotateOBJ, drag.actionOBJ }) linkedObject.AddComponent<PlayMakerFSM>();
        }
        // One frame here means all these components have started before the caller sends them
        // pointer events.
        Engine.Frame();
        return drag;
    }

    public static void SayEvents(dragIMG drag)
    {
        // The implicit bool conversion drops null and destroyed objects, so an unlinked picture
        // reports only its own events.
        foreach (var target in new[] { drag.gameObject, drag.scaleOBJ, drag.rotateOBJ, drag.actionOBJ }.Where(target => target))
            Say("events to " + target.name, Events(target));
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    // Runs frames until done, for twenty seconds at most (the web jobs wait on real HTTP).
    static void RunUntil(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // done is checked before each frame, so no frame runs if it already holds. Game time moves
        // a fixed 0.1 s per frame whatever the wall clock does, so in-game waits end after a count
        // of frames, while the 20 s limit is real time.
        while (!done() && clock.ElapsedMilliseconds < 20000)
        {
            Engine.Frame();
            // Keeps the loop from spinning: each pass costs at least a millisecond of real time,
            // which the HTTP tasks need to finish.
            Thread.Sleep(1);
        }
    }

    static PlayMakerFSM Enter(FsmStateAction action)
    {
        // Each call makes a new GameObject, so every entered action has its own FSM and its own
        // event list.
        var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
        fsm.Enter(action);
        return fsm;
    }

    static string Fields(fireBaselogger logger) =>
        "loggerName=" + logger.loggerName.Value + " loggerParam=" + logger.loggerParam.Value + " enSub=" + logger.enSub + " enType=" + logger.enType + " curType=" + logger.curType;

    /// <summary>
    /// Events are joined in the order they were sent; an FSM that got none gives an empty string.
    /// </summary>
    static string Events(GameObject target) => string.Join(" ", target.GetComponent<PlayMakerFSM>().Events);
    static string Size(Texture texture) => texture.width + "x" + texture.height;
    static FsmString FsmText(string value) => new FsmString { Value = value };
    static FsmFloat Number(string value) => new FsmFloat { Value = Parse(value) };
    /// <summary>
    /// Invariant culture, so the decimal separator is always a dot.
    /// </summary>
    static float Parse(string value) => float.Parse(value, CultureInfo.InvariantCulture);
    static void Say(string what, object value) => Console.WriteLine(what + ": " + value);
}
