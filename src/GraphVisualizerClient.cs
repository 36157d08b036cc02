/*
 * Keeps a lazily created shared list of PlayableGraphs. Show adds a graph without duplicates, Hide
 * removes one, and GetGraphs returns the list itself, so callers see later changes.
 */
using System.Collections.Generic;
using UnityEngine.Playables;

public class GraphVisualizerClient
{
    private static GraphVisualizerClient s_Instance = null;
    public static GraphVisualizerClient instance
    {
        get
        {
            if(null == s_Instance)
            {
                s_Instance = new GraphVisualizerClient();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Finalizer empties the graph list.
    /// </summary>
    ~GraphVisualizerClient()
    {
        m_Graphs.Clear();
    }

    public static void Show(PlayableGraph graph)
    {
        if (!instance.m_Graphs.Contains(graph))
            instance.m_Graphs.Add(graph);
    }

    public static void Hide(PlayableGraph graph)
    {
        if (instance.m_Graphs.Contains(graph))
            instance.m_Graphs.Remove(graph);
    }

    public static IEnumerable<PlayableGraph> GetGraphs()
    {
        return instance.m_Graphs;
    }
    List<PlayableGraph> m_Graphs = new List<PlayableGraph>();
}
