// Stand-in for the Unity engine's navigation (UnityEngine.AI): there is no navigation mesh; an
// agent moves its transform straight toward its destination at its speed each frame.
using System;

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

	public static class NavMesh
	{
		static readonly string[] areas = { "Walkable", "Not Walkable", "Jump", "Dynamic" };

		public static int GetNavMeshLayerFromName(string name) { return Array.IndexOf(areas, name); }
	}

	public class NavMeshAgent : Behaviour, IFrameTicker
	{
		bool hasDestination;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; set; }
		public int walkableMask { get; set; } = -1;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public Vector3 destination { get; set; }
		public Vector3 velocity { get; private set; }
		public bool hasPath { get { return hasDestination; } }
		/// <summary>
		/// This is a straight-line distance with height included, while Unity measures along the
		/// computed path.
		/// </summary>
		public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0; } }

		/// <summary>
		/// This always returns true, even far from any walkable surface, whereas Unity returns
		/// false when the destination cannot be requested.
		/// </summary>
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasDestination = true;
			return true;
		}

		public void Stop() { isStopped = true; }
		public void Stop(bool stopUpdates) { isStopped = true; }
		public void Resume() { isStopped = false; }
		public bool Warp(Vector3 position) { transform.position = position; return true; }

		void IFrameTicker.Tick(float dt)
		{
			velocity = Vector3.zero;
			if (!enabled || isStopped || !hasDestination)
				return;
			Vector3 to = destination - transform.position;
			to.y = 0;
			if (to.magnitude <= stoppingDistance)
				return;
			Vector3 step = Vector3.ClampMagnitude(to, speed * dt);
			transform.position += step;
			velocity = dt > 0 ? step / dt : Vector3.zero;
			if (updateRotation && step.sqrMagnitude > 1e-8f)
				transform.rotation = Quaternion.LookRotation(step);
		}
	}
}

namespace UnityEngine
{
	/// <summary>An engine component that the frame loop advances (the stand-in's own).</summary>
	internal interface IFrameTicker
	{
		void Tick(float dt);
	}
}
