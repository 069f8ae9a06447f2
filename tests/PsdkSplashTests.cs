/*
 * Tests the editor version of the PSDK splash. It reads a splash section from the service
 * manager's config JSON, shows images on a canvas overlay for their minimum times and then sets
 * SplashDone on the lifecycle manager. ConfigManager returns a fixed config string and its own
 * lifecycle manager, so a test can build a UnityEditorPsdkSplash with any config and then read the
 * result. The constructor adds a tagged main camera before each test. SetupSplash has to succeed
 * before psdkStartedEvent starts the display.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PsdkSplashTests : World
{
    /// <summary>A service manager that hands the splash a given config text.</summary>
    private class ConfigManager : IPsdkServiceManager
    {
        /// <summary>
        /// The raw config text, which may be null or malformed on purpose.
        /// </summary>
        private readonly string mConfig;
        /// <summary>
        /// Public so that tests can read SplashDone on the same instance the splash reports to.
        /// </summary>
        public readonly UnityEditorPsdkAppLifeCycleManager Lifecycle = new UnityEditorPsdkAppLifeCycleManager();

        public ConfigManager(string pConfig) { mConfig = pConfig; }
        public string ConfigJson { get { return mConfig; } }
        public IPsdkServiceManager GetImplementation() { return this; }
        public IPsdkAppLifecycleManager GetAppLifecycleManager() { return Lifecycle; }
    }

    public PsdkSplashTests()
    {
        GameObject tCamera = new GameObject("Main Camera");
        tCamera.tag = "MainCamera";
        tCamera.AddComponent<Camera>();
    }

    [Fact]
    public void EditorSplashShowsTheConfiguredImageForItsTimeThenTellsTheLifecycle()
    {
        UnityEditorPsdkServiceMgr tManager = new UnityEditorPsdkServiceMgr();
        PsdkSplashService tSplash = new PsdkSplashService(tManager);
        UnityEditorPsdkAppLifeCycleManager tLifecycle = (UnityEditorPsdkAppLifeCycleManager)tManager.GetAppLifecycleManager();

        // The default editor service manager supplies a config that sets up successfully.
        Assert.True(tSplash.SetupSplash());
        tSplash.psdkStartedEvent();

        RawImage tImage = GameObject.Find("splashImage").GetComponent<RawImage>();
        // The default splash image is expected to have a texture width of 1.
        Assert.Equal(1, tImage.texture.width);
        Assert.NotNull(GameObject.Find("splashes").GetComponent<Canvas>());

        // Not finished after 30 frames; finished at about 2 s of game time. One more frame is then
        // expected to destroy the overlay.
        EngineLoop.Step(30);
        Assert.False(tLifecycle.SplashDone);
        Assert.True(EngineLoop.RunUntil(() => tLifecycle.SplashDone, 3f));
        Assert.InRange(Time.time, 2f, 2.1f);
        EngineLoop.Step();
        Assert.Null(GameObject.Find("splashes"));

        // Started again while its overlay still shows: the second run shows its image on that overlay and ends too.
        tSplash.psdkStartedEvent();
        tImage = GameObject.Find("splashImage").GetComponent<RawImage>();
        // Clearing the texture before the second start shows that the second run loads its image
        // again onto the overlay that is still there.
        tImage.texture = null;
        tSplash.psdkStartedEvent();
        Assert.Empty(EngineLoop.Exceptions);
        Assert.Equal(1, tImage.texture.width);
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("splashes") == null, 3f));
    }

    [Fact]
    public void EditorSplashFailsOnAMissingOrMalformedConfigAndOnASplashWithoutImages()
    {
        // Setup must fail for each of these: a null config, truncated JSON, an array root, a
        // splash given as an array, and an image field given as an array.
        foreach (string tConfig in new[] { null, "{\"splash\":", "[1]", "{\"splash\":[]}", "{\"splash\":{\"image\":[]}}" }) {
            Assert.False(new UnityEditorPsdkSplash(new ConfigManager(tConfig)).SetupSplash());
        }

        // A config without a splash section still sets up, and the splash then finishes at once on
        // start.
        ConfigManager tNoSplash = new ConfigManager("{\"ads\":{}}");
        UnityEditorPsdkSplash tSplash = new UnityEditorPsdkSplash(tNoSplash);
        Assert.True(tSplash.SetupSplash());
        tSplash.psdkStartedEvent();
        Assert.True(tNoSplash.Lifecycle.SplashDone);
    }

    [Fact]
    public void EditorSplashTakesEachExistingImageOnceForItsMinimumTimeAndSkipsTheRest()
    {
        // Copies the bundled splash to an absolute temp path, so one entry uses a full path
        // instead of a streaming-assets name.
        string tOther = Path.Combine(Application.temporaryCachePath, "psdk-test", "other.png");
        Directory.CreateDirectory(Path.GetDirectoryName(tOther));
        File.Copy(Path.Combine(Application.streamingAssetsPath, "splash.png"), tOther, true);
        // The entries are: a string minimum time, a path with no time, a time with no path, a bare
        // string, a repeat of splash.png with 9000 ms, and a missing file.
        List<object> tImages = new List<object> {
            new Dictionary<string, object> { { "imagepath", "splash.png" }, { "mintime", "1500" } },
            new Dictionary<string, object> { { "imagepath", tOther } },
            new Dictionary<string, object> { { "mintime", 5000 } },
            "splash.png",
            new Dictionary<string, object> { { "imagepath", "splash.png" }, { "mintime", 9000 } },
            new Dictionary<string, object> { { "imagepath", "missing.png" }, { "mintime", 9000 } }
        };
        ConfigManager tManager = new ConfigManager(JsonSerializer.Serialize(new { splash = new { images = tImages } }));
        UnityEditorPsdkSplash tSplash = new UnityEditorPsdkSplash(tManager);

        Assert.True(tSplash.SetupSplash());
        // Adding an image again returns false, both for one already taken from the config and for
        // a missing file.
        Assert.False(tSplash.AddSplashImage("splash.png", 100));
        Assert.False(tSplash.AddSplashImage(tOther, 100));
        Assert.False(tSplash.AddSplashImage("missing.png", 100));

        tSplash.psdkStartedEvent();
        Assert.True(EngineLoop.RunUntil(() => tManager.Lifecycle.SplashDone, 5f));
        // Ending at about 2.5 s shows that neither the repeated splash.png with 9000 ms nor the
        // missing file added any time.
        Assert.InRange(Time.time, 2.5f, 2.6f);
    }
}
