// Stand-in for UnityEngine navigation (NavMeshAgent, NavMesh, NavMeshHit): every point counts as on the mesh; an agent with a path walks straight to its destination.
namespace UnityEngine
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public partial struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public static partial class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public partial class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public Vector3 destination { get; set; }
        public bool hasPath { get; private set; }
        public bool isStopped { get; private set; }

        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            isStopped = false;
            if (!s_Walking.Contains(this))
                s_Walking.Add(this);
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        public void Stop()
        {
            isStopped = true;
        }

        public void Resume()
        {
            isStopped = false;
        }

        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        // The agents given a destination; one leaves the list once it is destroyed or its path is reset.
        static readonly System.Collections.Generic.List<NavMeshAgent> s_Walking = new System.Collections.Generic.List<NavMeshAgent>();

        // Called by the player loop each frame: agents with a path walk toward their destination at their speed.
        internal static void Walk(float deltaTime)
        {
            for (int i = s_Walking.Count - 1; i >= 0; i--)
            {
                NavMeshAgent agent = s_Walking[i];
                if (agent == null || !agent.hasPath)
                    s_Walking.RemoveAt(i);
                else if (!agent.isStopped && agent.isActiveAndEnabled)
                    agent.transform.position = Vector3.MoveTowards(agent.transform.position, agent.destination, agent.speed * deltaTime);
            }
        }
    }
}
