// Stand-in for Unity's navigation: an agent walks straight to its destination, there is no NavMesh.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance,
        LowQualityObstacleAvoidance,
        MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance,
        HighQualityObstacleAvoidance
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public bool autoBraking = true;
        public bool isStopped;
        public float radius = 0.5f;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        // Not copied by Instantiate: a clone has no destination yet.
        [System.NonSerialized] private Vector3 target;
        [System.NonSerialized] private bool hasTarget;
        // A new path is found one frame after the frame that asks for it; until then the remaining
        // distance reads what it read before (0 with no path), as the engine's agent does.
        [System.NonSerialized] private int pathFrame;
        [System.NonSerialized] private float lastDistance;

        // Until a destination is set, it is where the agent stands.
        public Vector3 destination
        {
            get { return hasTarget ? target : transform.position; }
            set
            {
                RequireActive("SetDestination");
                if (hasTarget && value == target)
                {
                    return;
                }
                lastDistance = Distance();
                target = value;
                hasTarget = true;
                pathFrame = Time.frameCount;
            }
        }

        // Paths are straight lines.
        public bool pathPending
        {
            get { return hasTarget && Time.frameCount <= pathFrame + 1; }
        }

        public float remainingDistance
        {
            get
            {
                RequireActive("GetRemainingDistance");
                return Distance();
            }
        }

        private float Distance()
        {
            return pathPending ? lastDistance : Vector3.Distance(transform.position, destination);
        }

        // The engine logs this error when a disabled agent is asked for its path.
        private void RequireActive(string call)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            }
        }

        // Called each frame by the engine loop while enabled.
        private void Update()
        {
            if (isStopped || !hasTarget)
            {
                return;
            }
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
