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

        // Until a destination is set, it is where the agent stands.
        public Vector3 destination
        {
            get { return hasTarget ? target : transform.position; }
            set
            {
                target = value;
                hasTarget = true;
            }
        }

        // Paths are straight lines, found at once.
        public bool pathPending
        {
            get { return false; }
        }

        public float remainingDistance
        {
            get { return Vector3.Distance(transform.position, destination); }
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
