/*
 * Visualises, on the horizontal XZ plane, where the segment from a to b crosses a circle of radius
 * 5 around c. Start sets up the two line renderers and hides the markers. Update then redraws the
 * edge and the circle from the current transform positions and reruns the intersection test, so
 * dragging a, b or c updates everything live. LineCircleIntersection returns zero to two points,
 * and UpdateIntersection shows one marker for each point it returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoGeometry : MonoBehaviour
{
    public Transform a;
    public Transform b;
    public Transform c;
    public GameObject intersection1;
    public GameObject intersection2;
    public LineRenderer edgeRenderer;
    public LineRenderer circleRenderer;

    /// <summary>
    /// steps and step set the circle's resolution. step is the angle between consecutive vertices,
    /// and both are fixed once in Start.
    /// </summary>
    private int steps;
    private float step;
    private float radius = 5.0f;

    private void Start()
    {
        edgeRenderer.SetColors(Color.red, Color.red);
        edgeRenderer.SetVertexCount(2);
        edgeRenderer.SetWidth(0.05f, 0.05f);
        RenderEdge();

        circleRenderer.SetColors(Color.magenta, Color.magenta);
        steps = 100;
        // With steps = 100, each step is 2π/100, about 0.0628 radians.
        step = (2f * Mathf.PI) / steps;
        circleRenderer.SetWidth(0.05f, 0.05f);
        // One extra vertex is allocated so the last vertex can repeat the first and close the
        // loop.
        circleRenderer.SetVertexCount(steps + 1);
        RenderCircle();

        intersection1.GetComponent<Renderer>().material.color = Color.red;
        intersection2.GetComponent<Renderer>().material.color = Color.red;

        intersection1.SetActive(false);
        intersection2.SetActive(false);
    }

    private void Update()
    {
        RenderEdge();
        RenderCircle();
        UpdateIntersection();
    }

    private void RenderEdge()
    {
        edgeRenderer.SetPosition(0, a.position);
        edgeRenderer.SetPosition(1, b.position);
    }

    private void RenderCircle()
    {
        float theta = 0f;

        for (int i = 0; i < steps; i++)
        {
            // Each vertex is lifted 0.5 units above c. The intersection markers stay at y = 0.
            Vector3 pos = GetCirclePoint(theta, 0.5f);
            circleRenderer.SetPosition(i, pos);
            theta += step;
        }

        // Writes the angle-0 point into the extra slot, closing the ring exactly instead of
        // relying on accumulated float steps.
        circleRenderer.SetPosition(steps, GetCirclePoint(0, 0.5f));
    }

    private Vector3 GetCirclePoint(float angle, float yShift)
    {
        Vector3 ribbonPos = c.position;
        Vector3 point = ribbonPos;
        point.y += yShift;
        // The circle lies in the XZ plane: cos drives x and sin drives z, offset from c.
        point.x = ribbonPos.x + radius * Mathf.Cos(angle);
        point.z = ribbonPos.z + radius * Mathf.Sin(angle);
        return point;
    }

    private void UpdateIntersection()
    {
        // Drops y from every position and maps world z onto Vector2.y, so the test is purely 2D.
        // The markers map that y back to world z.
        List<Vector2> points = LineCircleIntersection(new Vector2(a.position.x, a.position.z), new Vector2(b.position.x, b.position.z), new Vector2(c.position.x, c.position.z), radius);

        intersection1.SetActive(false);
        intersection2.SetActive(false);

        if (points.Count > 0)
        {
            intersection1.SetActive(true);
            // The marker is placed at ground height 0, whatever the heights of a, b and c.
            intersection1.transform.position = new Vector3(points[0].x, 0f, points[0].y);
         }

        if (points.Count > 1)
        {
            intersection2.SetActive(true);
            intersection2.transform.position = new Vector3(points[1].x, 0f, points[1].y);
        }
    }

    private List<Vector2> LineCircleIntersection(Vector2 a, Vector2 b, Vector2 c, float r)
    {
        // d is the unit direction of the infinite line through a and b. t is the signed distance
        // along it from a to the foot of the perpendicular from c, and e is that foot point. If
        // distance equals r, the line touches the circle; if it is less, the line cuts it.
        Vector2 d = b - a; d.Normalize();
        float t = d.x * (c.x - a.x) + d.y * (c.y - a.y);
        Vector2 e = new Vector2(); e.x = t * d.x + a.x; e.y = t * d.y + a.y;
        float distance = Vector2.Distance(c, e);
        List<Vector2> result = new List<Vector2> ();

        // This exact float equality rarely holds. The single touching point is added without the
        // segment check used below.
        if (distance == r)
        {
            result.Add(e);
        }
        else if (distance < r)
        {
            // spoceteme velikost dt
            float dt = Mathf.Sqrt(Mathf.Pow(r, 2) - Mathf.Pow(distance, 2));

            Vector2 f = new Vector2();
            f.x = (t - dt) * d.x + a.x;
            f.y = (t - dt) * d.y + a.y;
            // Candidates on the infinite line but outside segment ab are discarded, so the list
            // may hold zero, one or two points.
            if (IsOn(a, b, f)) result.Add(f);

            Vector2 g = new Vector2();
            g.x = (t + dt) * d.x + a.x;
            g.y = (t + dt) * d.y + a.y;
            if (IsOn(a, b, g)) result.Add(g);
        }

        return result;
    }

    // je bod na usecce?
    private bool IsOn(Vector2 a, Vector2 b, Vector2 c)
    {
        // A point lies on segment ab when the route a→c→b is no longer than a→b. The 0.0001
        // tolerance absorbs float error. For example, (-5,0) against a=(0,0), b=(10,0) gives 5 +
        // 15 - 10 = 10, so it is rejected.
        float dac = Vector2.Distance(a, c);
        float dcb = Vector2.Distance(c, b);
        float dab = Vector2.Distance(a, b);
        float d = Mathf.Abs(dab - (dac + dcb));
        return d < 0.0001f;
    }
}
