// Stand-in for the Unity engine: NavMesh (every point counts as on the mesh; a path is the straight line
// between its ends), NavMeshPath, NavMeshPathStatus, NavMeshHit and ObstacleAvoidanceType.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public int mask { get; set; }

		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		Vector3[] points = new Vector3[0];
		NavMeshPathStatus pathStatus = NavMeshPathStatus.PathInvalid;

		public Vector3[] corners
		{
			get { return (Vector3[])points.Clone(); }
		}

		public NavMeshPathStatus status
		{
			get { return pathStatus; }
		}

		internal void Set(Vector3[] corners, NavMeshPathStatus status)
		{
			points = corners;
			pathStatus = status;
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// The straight path from sourcePosition to targetPosition, always complete.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.Set(new[] { sourcePosition, targetPosition }, NavMeshPathStatus.PathComplete);
			return true;
		}

		// Every point is on the mesh, so the nearest mesh point is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
			return true;
		}
	}
}
