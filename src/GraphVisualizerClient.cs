/*
 * Keeps one shared list of PlayableGraphs behind a lazily created single instance. Show adds a
 * graph only if absent, Hide removes it, and GetGraphs hands out that same list.
 */
using System.Collections.Generic;
using UnityEngine.Playables;

public class GraphVisualizerClient
{
    private static GraphVisualizerClient s_Instance;

    private readonly List<PlayableGraph> m_Graphs = new();

    public static GraphVisualizerClient instance
    {
        get
        {
            // Every static member reaches the list through this getter.
            if (s_Instance == null) s_Instance = new GraphVisualizerClient();
            return s_Instance;
        }
    }

    ~GraphVisualizerClient()
    {
        m_Graphs.Clear();
    }

    public static void Show(PlayableGraph graph)
    {
        if (!instance.m_Graphs.Contains(graph)) instance.m_Graphs.Add(graph);
    }

    public static void Hide(PlayableGraph graph)
    {
        if (instance.m_Graphs.Contains(graph)) instance.m_Graphs.Remove(graph);
    }

    public static IEnumerable<PlayableGraph> GetGraphs()
    {
        // Callers get the live list, not a copy.
        return instance.m_Graphs;
    }
}
