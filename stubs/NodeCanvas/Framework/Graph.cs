// Stand-in for NodeCanvas.Framework's Graph and GraphOwner (NodeCanvas): a graph is an asset (JSON under
// Assets/Resources); each owner component runs its own copy of it, with the Blackboard on the owner's object.
// The owner starts its graph at Start and whenever it is enabled again (unless enableAction is DoNothing),
// stops it (or pauses it) when disabled, stops it when destroyed, and updates it every frame.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Graph : ScriptableObject
    {
        IBlackboard m_blackboard;
        Component m_agent;
        bool m_running, m_paused;

        /// <summary>Raised when the graph stops, with whether it ended in success.</summary>
        public event Action<bool> onFinish;

        public IBlackboard blackboard
        {
            get { return m_blackboard; }
            internal set { m_blackboard = value; }
        }

        internal Component agent
        {
            get { return m_agent; }
        }

        internal bool isRunning
        {
            get { return m_running; }
        }

        internal bool isPaused
        {
            get { return m_paused; }
        }

        /// <summary>Starts the graph, or resumes it if it is paused.</summary>
        internal void StartGraph(Component agent)
        {
            if (m_running)
            {
                m_paused = false;
                return;
            }
            m_agent = agent;
            m_running = true;
            m_paused = false;
            OnGraphStarted();
        }

        internal void Stop(bool success)
        {
            if (!m_running) return;
            m_running = m_paused = false;
            OnGraphStopped();
            onFinish?.Invoke(success);
        }

        internal void Pause()
        {
            if (!m_running || m_paused) return;
            m_paused = true;
            OnGraphPaused();
        }

        internal void UpdateGraph()
        {
            if (m_running && !m_paused) OnGraphUpdate();
        }

        protected virtual void OnGraphStarted()
        {
        }

        protected virtual void OnGraphUpdate()
        {
        }

        protected virtual void OnGraphStopped()
        {
        }

        protected virtual void OnGraphPaused()
        {
        }
    }

    public abstract class GraphOwner : MonoBehaviour
    {
        public enum EnableAction
        {
            EnableBehaviour,
            DoNothing
        }

        public enum DisableAction
        {
            DisableBehaviour,
            PauseBehaviour,
            DoNothing
        }

        /// <summary>The graph asset, by its Resources path in JSON ("graph": "BehaviourTrees/Player").</summary>
        [SerializeField] Graph graph;
        public EnableAction enableAction = EnableAction.EnableBehaviour;
        public DisableAction disableAction = DisableAction.DisableBehaviour;

        Graph m_instance;
        bool m_startCalled;

        /// <summary>This owner's own copy of the graph asset, made on first use, with the owner's Blackboard.</summary>
        internal Graph instance
        {
            get
            {
                if (m_instance == null && graph != null)
                {
                    m_instance = Instantiate(graph);
                    m_instance.name = graph.name;
                    Blackboard blackboard = GetComponent<Blackboard>();
                    if (blackboard == null) blackboard = gameObject.AddComponent<Blackboard>();
                    m_instance.blackboard = blackboard;
                }
                return m_instance;
            }
        }

        internal void StartBehaviour()
        {
            if (instance == null)
            {
                Debug.LogError("'" + name + "' has no graph to run.");
                return;
            }
            instance.StartGraph(this);
        }

        void Start()
        {
            m_startCalled = true;
            if (enableAction == EnableAction.EnableBehaviour) StartBehaviour();
        }

        void OnEnable()
        {
            if (m_startCalled && enableAction == EnableAction.EnableBehaviour) StartBehaviour();
        }

        void Update()
        {
            if (m_instance != null) m_instance.UpdateGraph();
        }

        void OnDisable()
        {
            if (m_instance == null) return;
            if (disableAction == DisableAction.DisableBehaviour) m_instance.Stop(true);
            else if (disableAction == DisableAction.PauseBehaviour) m_instance.Pause();
        }

        void OnDestroy()
        {
            if (m_instance != null) m_instance.Stop(true);
        }
    }

    public abstract class GraphOwner<T> : GraphOwner where T : Graph
    {
        /// <summary>The graph this owner runs (its own copy of the asset).</summary>
        public T graph
        {
            get { return instance as T; }
        }
    }
}
