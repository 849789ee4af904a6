/*
 * Defines the places where pedestrians may stand and how random positions are drawn from them.
 * Pavement keeps one box and its ground area, and picks a point on the box's top face that is then
 * snapped onto the navigation mesh. PedestrianArea collects world points, drops older points that
 * crowd a new one, and keeps a box and an XZ area over the points; its random point is one of the
 * stored points. PedestrianAreaBSPPoint ties a stored point, flattened to X and Z, to the area
 * that owns it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
public struct Pavement
{
	private GameObject gameObject;
	private float area;
	private Bounds bounds;

	public Pavement(Bounds bounds)
	{
		this.gameObject = null;
		this.area = 0f;
		// A struct constructor must assign every field before it may call the Bounds setter; the
		// setter then replaces this box and computes area from the given one.
		this.bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 1f));

		this.Min = 0f;
		this.Max = 0f;
		this.Bounds = bounds;
	}

	public float Min { get; set; }
	public float Max { get; set; }

	public GameObject GameObject
	{
		get => gameObject;
		set => gameObject = value;
	}

	public Bounds Bounds
	{
		get => bounds;
		set
		{
			bounds = value;
			// The area is the ground footprint and ignores height: a box of size 4 by 2 by 6 gives
			// 4 * 6 = 24.
			area = bounds.size.x * bounds.size.z;
		}
	}

	public float Area => area;

	public Vector3 GetRandomPoint()
	{
		float randomX = Random.Range(- bounds.extents.x, bounds.extents.x);
		float randomZ = Random.Range(- bounds.extents.z, bounds.extents.z);
		// Adding extents.y places the sample on the top face of the box rather than at its middle
		// height.
		Vector3 positionInBounds = new Vector3(randomX, bounds.extents.y, randomZ);
		Vector3 positionInWorld = bounds.center + positionInBounds;

		UnityEngine.AI.NavMeshHit navMeshHit;
		// Looks up to 5 units away for the nearest navigation mesh point; with no hit the method
		// returns Vector3.zero.
		UnityEngine.AI.NavMesh.SamplePosition(positionInWorld, out navMeshHit, 5f, UnityEngine.AI.NavMesh.AllAreas);

		if (navMeshHit.hit)
		{
			return navMeshHit.position;
		}

		return Vector3.zero;
	}
}

public class PedestrianArea
{
	private List<Vector3> points;
	private float calculatedArea;
	private Color areaColor;
	private Bounds bounds;

	public static float SafeRadius = 0.5f;

	public PedestrianArea()
	{
		points = new List<Vector3>();
		areaColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		calculatedArea = 0f;
	}

	public float CalculatedArea => calculatedArea;
	public Bounds Bounds => bounds;

	public Color AreaColor => areaColor;

	public List<Vector3> Points => points;

	public Vector3 GetRandomPoint()
	{
		if (points.Count == 0)
			return Vector3.zero;

		return points[Random.Range(0, points.Count)];
	}

	public void AddPoint(Vector3 point)
	{
		// An exact duplicate skips the pruning and the add, but it still reaches the bounds update
		// below.
		if (!points.Contains(point))
		{
            RemoveRedundantPointsAround(point);
            points.Add(point);
		}

		if (points.Count == 1)
		{
            bounds = new Bounds(point, Vector3.zero);
			calculatedArea = 0f;
		}
		else
		{
			// Encapsulate only grows the box, so points removed by pruning still count until
			// RecalculateBoundsAndArea rebuilds it. For example, points (0,0,0) and (2,0,3) give
			// size 2 by 3 and area 6.
			bounds.Encapsulate(point);
			calculatedArea = bounds.size.x * bounds.size.z;
		}
	}

	public bool PathExist(Vector3 sourcePosition)
	{
		if (points.Count == 0)
			return false;

		UnityEngine.AI.NavMeshPath navMeshPath = new UnityEngine.AI.NavMeshPath();
		// Only the first stored point is tested, and a complete path to it counts as reaching the
		// area.
		UnityEngine.AI.NavMesh.CalculatePath(sourcePosition, points[0], UnityEngine.AI.NavMesh.AllAreas, navMeshPath);

		return navMeshPath.status == UnityEngine.AI.NavMeshPathStatus.PathComplete;
	}

	public void SetPoints(List<Vector3> points, bool recalculate)
	{
		// The caller's list is stored by reference, so later changes to it show up here.
		this.points = points;

		if (recalculate)
		{
            RecalculateBoundsAndArea();
		}
	}

	public void RecalculateBoundsAndArea()
	{
        for(int i = 0; i < points.Count; i++)
		{
            if (i == 0)
			{
				bounds = new Bounds(points[i], Vector3.zero);
			}
			else
			{
				bounds.Encapsulate(points[i]);
			}
		}

		// With an empty list the loop does nothing and the area is taken from the previous box.
		calculatedArea = bounds.size.x * bounds.size.z;
	}

    void RemoveRedundantPointsAround(Vector3 sourcePoint)
	{
        float safeSqrRadius = SafeRadius * SafeRadius;
        
        // Walking backwards keeps the remaining indices valid after RemoveAt. Squared distances
        // avoid a square root: with SafeRadius 0.5, a point 0.4 away gives 0.16 < 0.25 and is
        // removed.
        for(int i = points.Count - 1; i >= 0; i--)
		{
			if ((sourcePoint - points[i]).sqrMagnitude < safeSqrRadius)
			{
				points.RemoveAt(i);
			}
		}
	}
}

class PedestrianAreaBSPPoint : BSP.BSPPoint
{
	/// <summary>
	/// The BSP base works in 2D, so world Y is dropped and world Z becomes the second coordinate.
	/// </summary>
	public PedestrianAreaBSPPoint(Vector3 worldPoint, PedestrianArea pedestrianArea) : base(new Vector2(worldPoint.x, worldPoint.z))
	{
		this.WorldPoint = worldPoint;
		this.PedestrianArea = pedestrianArea;
	}

	public Vector3 WorldPoint { get; private set; }
	public PedestrianArea PedestrianArea { get; private set; }
}
}
