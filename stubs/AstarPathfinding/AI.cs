// Stand-in for the movement components of the A* Pathfinding Project (Pathfinding): AIPath moves its
// object towards the AIDestinationSetter's target at maxSpeed, through the walkable nodes of a scanned grid
// graph when one covers both ends (straight otherwise), and a dynamic body stops at solid colliders; Seeker
// is only looked up by the game.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class AIBase : MonoBehaviour
    {
        public float maxSpeed = 1f;

        protected Vector3 m_velocity;
        protected Vector3 m_steeringTarget;

        /// <summary>The movement of the last frame, per second.</summary>
        public Vector3 velocity
        {
            get { return m_velocity; }
        }

        /// <summary>The point the agent is heading to: the next point of its path.</summary>
        public Vector3 steeringTarget
        {
            get { return m_steeringTarget; }
        }
    }

    public class AIPath : AIBase
    {
        // How often the path is searched again, in seconds of game time.
        const float RepathRate = 0.5f;

        List<Vector3> m_path;
        float m_nextRepath;

        void OnDisable()
        {
            m_velocity = Vector3.zero;
            m_path = null;
        }

        void Update()
        {
            Vector3 start = transform.position;
            AIDestinationSetter setter = GetComponent<AIDestinationSetter>();
            if (setter == null || setter.target == null)
            {
                m_velocity = Vector3.zero;
                m_steeringTarget = start;
                m_path = null;
                return;
            }
            Vector3 destination = setter.target.position;
            if (m_path == null || Time.time >= m_nextRepath)
            {
                m_path = SearchPath(start, destination) ?? new List<Vector3>();
                m_path.Add(destination);
                m_nextRepath = Time.time + RepathRate;
            }
            m_path[m_path.Count - 1] = destination;

            Vector3 position = start;
            float step = maxSpeed * Time.deltaTime;
            while (step > 0f)
            {
                var waypoint = new Vector3(m_path[0].x, m_path[0].y, position.z);
                float distance = Vector3.Distance(position, waypoint);
                if (distance > step)
                {
                    position += (waypoint - position) * (step / distance);
                    break;
                }
                position = waypoint;
                step -= distance;
                if (m_path.Count == 1) break;
                m_path.RemoveAt(0);
            }
            // A body stops at solid colliders.
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body != null) position = (Vector3)Physics2D.Stop(body, start, position) + new Vector3(0f, 0f, position.z);
            transform.position = position;
            m_steeringTarget = m_path[0];
            m_velocity = Time.deltaTime > 0f ? (position - start) / Time.deltaTime : Vector3.zero;
        }

        static List<Vector3> SearchPath(Vector3 start, Vector3 destination)
        {
            if (AstarPath.active == null) return null;
            foreach (NavGraph graph in AstarPath.active.data.graphs)
            {
                List<Vector3> path = (graph as GridGraph)?.FindPath(start, destination);
                if (path != null)
                {
                    // The last node is replaced by the destination itself.
                    if (path.Count > 0) path.RemoveAt(path.Count - 1);
                    return path;
                }
            }
            return null;
        }
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }

    public class Seeker : MonoBehaviour
    {
    }
}
