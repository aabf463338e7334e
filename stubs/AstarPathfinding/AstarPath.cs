// Stand-in for AstarPath, the A* Pathfinding Project's scene component (global namespace, as in the
// library): holds the graphs, scans them, and carries out queued graph updates on its next Update.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData data = new AstarData();

    readonly List<GraphUpdateObject> m_queuedUpdates = new List<GraphUpdateObject>();

    void Awake()
    {
        active = this;
    }

    void OnDestroy()
    {
        if (active == this) active = null;
    }

    public void Scan()
    {
        foreach (NavGraph graph in data.graphs)
        {
            graph.Scan();
        }
    }

    /// <summary>Queues an update of the graphs inside the object's bounds; it is applied on the next Update.</summary>
    public void UpdateGraphs(GraphUpdateObject ob)
    {
        m_queuedUpdates.Add(ob);
    }

    void Update()
    {
        if (m_queuedUpdates.Count == 0) return;
        var updates = new List<GraphUpdateObject>(m_queuedUpdates);
        m_queuedUpdates.Clear();
        foreach (GraphUpdateObject ob in updates)
        {
            foreach (NavGraph graph in data.graphs)
            {
                graph.UpdateArea(ob);
            }
        }
    }
}
