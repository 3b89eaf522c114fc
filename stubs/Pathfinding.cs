// Stand-in for the A* Pathfinding Project's agent: the members that src/ calls. The stand-in world
// has no obstacles, so a planned path is the straight line to the destination.
using UnityEngine;

namespace Pathfinding
{
    public interface IAstarAI
    {
        Vector3 destination { get; set; }
        Vector3 position { get; }
        bool pathPending { get; }
        bool reachedEndOfPath { get; }
        bool hasPath { get; }
        void SearchPath();
    }

    public class AIPath : MonoBehaviour, IAstarAI
    {
        public float speed = 2;
        Vector3? _end;

        public Vector3 destination { get; set; }
        public Vector3 position => transform.position;
        // A path is planned at once, so none is ever pending.
        public bool pathPending => false;
        public bool hasPath => _end != null;
        public bool reachedEndOfPath => hasPath && Vector3.Distance(position, _end.Value) == 0;

        public void SearchPath()
        {
            _end = destination;
        }

        void Update()
        {
            if (_end is not Vector3 end)
                return;
            float distance = Vector3.Distance(position, end);
            float step = speed * Time.deltaTime;
            transform.position = step >= distance ? end : position + (end - position) * (step / distance);
        }
    }
}
