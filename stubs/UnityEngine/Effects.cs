// Stand-in for Unity's navigation (NavMeshAgent, NavMesh, NavMeshPath, NavMeshHit), legacy particles, lines, trails, text meshes, gizmos, constant forces, planes and animation curves (UnityEngine): plain, they keep their state; an agent walks a straight line to its destination at its speed.
using System;

namespace UnityEngine
{
	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	/// <summary>The whole world is walkable: a sample is the point itself.</summary>
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	/// <summary>A behaviour in Unity; here a MonoBehaviour so the frame loop moves it: a straight line to the destination at its speed.</summary>
	public class NavMeshAgent : MonoBehaviour
	{
		public float radius = 0.5f, height = 2f, speed = 3.5f;
		public int avoidancePriority = 50;
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }
		public Vector3 desiredVelocity { get { return hasPath ? (target - transform.position).normalized * speed : Vector3.zero; } }
		Vector3 target;
		bool hasPath;

		public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.corners = new[] { transform.position, targetPosition };
			return true;
		}
		public bool SetPath(NavMeshPath path) { return path.corners.Length > 0 && SetDestination(path.corners[path.corners.Length - 1]); }
		public void ResetPath() { hasPath = false; }

		void Update()
		{
			if (hasPath) transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float startWidth = 1f, endWidth = 1f;
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length) Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class TrailRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
		public bool GetSide(Vector3 point) { return Vector3.Dot(normal, point) + distance > 0f; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Straight lines between the keys.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public int length { get { return keys.Length; } }
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
			return keys[keys.Length - 1].value;
		}
	}
}
