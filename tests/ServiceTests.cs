/*
 * Tests the arena intro director, small UI and audio helpers, and components that must exist only
 * once. The intro test loads the arena and times the fade from black. The helper test builds bars,
 * music, status, sounds and player entries and checks the state each one shows. The last test
 * checks that duplicate core handlers, reporting clients and shown graphs are not created twice.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Unity.Cloud.UserReporting.Plugin;
using Xunit;

public class ServiceTests : EngineTest
{
    [Fact]
    public void ArenaIntroFadesFromBlackAndRestoresOnQuit()
    {
        Arena();
        var director = GameObject.Find("UI_Director").GetComponent<UI_Director>();
        // With TimeFromBlack at 2, alpha is about 0.5 after 1 s and near 0 after 2.1 s, which fits
        // a linear fade.
        director.TimeFromBlack = 2;
        Frames();
        Assert.True(director.blurRenderer.enabled);
        Assert.Equal(0.35f, director.blurRenderer.material.GetFloat("_Smoothness"));
        Assert.True(director.blackFade.imageBlack.color.a > 0.9f);
        Engine.Run(1f);
        Assert.Equal(0.5f, director.blackFade.imageBlack.color.a, 1);
        Engine.Run(1.1f);
        Assert.True(director.blackFade.imageBlack.color.a < 0.05f);
        // Quitting restores full black and a blur smoothness of 0.35, overwriting the 1 set just
        // before.
        director.blurRenderer.material.SetFloat("_Smoothness", 1);
        Engine.Quit();
        Assert.Equal((1f, 0.35f), (director.blackFade.imageBlack.color.a, director.blurRenderer.material.GetFloat("_Smoothness")));
        director.DismissPanel();
        Assert.False(director.gameObject.activeSelf);
    }

    [Fact]
    public void BarsSoundsStatusAndEntriesShowTheirState()
    {
        ColoredBar bar = null, liveBar = null;
        MusicList music = null;
        Status status = null;
        Engine.Build(() =>
        {
            bar = new GameObject("Bar").AddComponent<Animator>().gameObject.AddComponent<ColoredBar>();
            liveBar = new GameObject("LiveBar").AddComponent<Animator>().gameObject.AddComponent<ColoredBar>();
            liveBar.startEnabled = true;
            music = new GameObject("Music").AddComponent<AudioSource>().gameObject.AddComponent<MusicList>();
            music.Clips = new[] { new AudioClip(), new AudioClip() };
            status = new GameObject("Status").AddComponent<Image>().gameObject.AddComponent<Status>();
            Scenes.Serialized(status, "_noConnection", new Color(1, 0, 0));
            Scenes.Serialized(status, "_serverConnected", new Color(1, 1, 0));
            Scenes.Serialized(status, "_roomConnected", new Color(0, 1, 0));
        });
        Frames();
        var animator = bar.GetComponent<Animator>();
        // A bar's animator starts paused unless startEnabled is set.
        Assert.Equal((0f, 1f), (animator.speed, liveBar.GetComponent<Animator>().speed));
        // Launch followed by Dismiss leaves the animator running. Blend reaches 0.5 after half a
        // second and 1 after another second.
        bar.Launch();
        bar.Dismiss();
        Engine.Run(0.5f);
        Assert.Equal((1f, 0.5f), (animator.speed, MathF.Round(animator.GetFloat("Blend"), 2)));
        Engine.Run(1);
        Assert.Equal(1, animator.GetFloat("Blend"));

        music.PlayTrack(1);
        Assert.True(music.Source.isPlaying && music.Source.clip == music.Clips[1]);

        // Status starts red, then turns yellow and green as the server and room stages are
        // reported.
        var image = status.GetComponent<Image>();
        var colours = new List<Color> { image.color };
        status.ServerConnect();
        colours.Add(image.color);
        status.RoomConnected();
        colours.Add(image.color);
        Assert.Equal(new[] { new Color(1, 0, 0), new Color(1, 1, 0), new Color(0, 1, 0) }, colours);

        var panel = Lobby("Alice");
        var sounds = panel.GetComponent<InterfaceSounds>();
        var source = panel.GetComponent<AudioSource>();
        // Each InterfaceSounds method puts its clip into the panel's AudioSource and plays it.
        foreach (var (play, clip) in new (Action, AudioClip)[]
                     { (sounds.Audio_NewPlayer, sounds.NewPlayer), (sounds.Audio_NewReady, sounds.NewReady), (sounds.Audio_CountDown, sounds.CountDown) })
        {
            play();
            Assert.True(source.isPlaying && source.clip == clip);
        }
        var entry = UnityEngine.Object.Instantiate(panel.playerEntry).GetComponent<PlayerEntry>();
        entry.SetReady(true);
        Assert.Equal(entry.rdy_Color, entry.background.color);
        entry.SetReady(false);
        Assert.Equal(entry.not_Color, entry.background.color);
    }

    [Fact]
    public void ServicesAreMadeOnce()
    {
        var first = new GameObject("Core").AddComponent<CoreBehaviorHandler>();
        var second = new GameObject("Core2").AddComponent<CoreBehaviorHandler>();
        // An empty scene is registered and loaded so the duplicate handler goes through a scene
        // load. Afterwards only the first handler survives, and it is the Instance.
        Engine.RegisterScene(3, () => { });
        Engine.LoadScene(3);
        Assert.True(first != null && second == null && CoreBehaviorHandler.Instance == first);

        var reporting = new GameObject("Reporting").AddComponent<UserReportingConfigureOnly>();
        Frames();
        var client = UnityUserReporting.CurrentClient;
        Assert.NotNull(client);
        // A second reporting component leaves the first client in place.
        new GameObject("Reporting2").AddComponent<UserReportingConfigureOnly>();
        Frames();
        Assert.Same(client, UnityUserReporting.CurrentClient);

        var (graph, other) = (PlayableGraph.Create(), PlayableGraph.Create());
        // The graph list is read once, before any Show. The later counts rely on it reflecting
        // Show and Hide calls, and a repeated Show adds no duplicate.
        var graphs = GraphVisualizerClient.GetGraphs();
        GraphVisualizerClient.Show(graph);
        GraphVisualizerClient.Show(graph);
        GraphVisualizerClient.Show(other);
        Assert.Equal(2, graphs.Count(g => g == graph || g == other));
        GraphVisualizerClient.Hide(graph);
        Assert.Equal(new[] { other }, graphs.Where(g => g == graph || g == other));
        GraphVisualizerClient.Hide(other);

        // The playable asset builds its playable inside the graph it is given.
        Assert.Equal(graph, new NewPlayableAsset().CreatePlayable(graph, reporting.gameObject).GetGraph());
    }
}
