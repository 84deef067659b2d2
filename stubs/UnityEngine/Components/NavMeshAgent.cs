// Stand-in for the Unity engine (UnityEngine.NavMeshAgent, NavMeshObstacle, pre-5.5 API): plain, no navigation mesh;
// the agent drives its transform straight toward the destination.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public bool autoBraking = true;
		public bool autoRepath = true;
		public int avoidancePriority = 50;

		private bool m_HasPath;
		private Vector3 m_Destination;
		private Vector3 m_Velocity;

		public bool hasPath { get { return m_HasPath; } }
		public Vector3 velocity { get { return m_Velocity; } }

		// Kept at the agent's height when set.
		public Vector3 destination
		{
			get { return m_Destination; }
			set { SetDestination(value); }
		}

		// Where the agent is heading now: the destination, or its own position without a path.
		public Vector3 steeringTarget { get { return m_HasPath ? m_Destination : transform.position; } }

		public float remainingDistance
		{
			get { return m_HasPath ? Distance2D(transform.position, m_Destination) : 0f; }
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = new Vector3(target.x, transform.position.y, target.z);
			m_HasPath = true;
			return true;
		}

		public void ResetPath()
		{
			m_HasPath = false;
			m_Velocity = Vector3.zero;
		}

		// Moves the agent at once and stops its current movement; the path is kept.
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			m_Velocity = Vector3.zero;
			return true;
		}

		private static float Distance2D(Vector3 a, Vector3 b)
		{
			float dx = b.x - a.x, dz = b.z - a.z;
			return Mathf.Sqrt(dx * dx + dz * dz);
		}

		internal override void EngineTick(float deltaTime)
		{
			if (!m_HasPath || deltaTime <= 0f)
			{
				m_Velocity = Vector3.zero;
				return;
			}
			Vector3 position = transform.position;
			var target = new Vector3(m_Destination.x, position.y, m_Destination.z);
			Vector3 delta = target - position;
			float distance = delta.magnitude;
			float left = distance - Mathf.Max(stoppingDistance, 0f);
			if (left <= 1e-4f)
			{
				m_HasPath = false;
				m_Velocity = Vector3.zero;
				return;
			}
			Vector3 direction = delta / distance;
			float move = Mathf.Min(speed * deltaTime, left);
			transform.position = position + direction * move;
			m_Velocity = direction * (move / deltaTime);
			transform.rotation = Quaternion.LookRotation(delta);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
	}
}
