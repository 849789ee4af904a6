/*
 * Casts rays from this object's position in directions made by rotating its forward vector through
 * a grid of Euler angles. It returns each distinct game object that was the nearest hit of at
 * least one ray. Only the Buildings and Raycast layers are hit, and rays can be drawn for
 * debugging, colored by whether they hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.MeshUtils
{
  public class Raycaster : MonoBehaviour
  {
    public Color baseColor = Color.green;
    public Color hitColor = Color.red;
    public bool renderDebugRays = false;
    public float visibleRayLength = 50f;
    public float angleStep = 1f;

    private int layermask = 0;

    public List<GameObject> Raycast()
    {
      layermask = LayerMask.GetMask(new string[] { "Buildings", "Raycast" });

      List<GameObject> gameObjects = new List<GameObject>();
      // A zero or negative step would never advance the loops, so an empty list is returned
      // instead.
      if (angleStep <= 0f)
      {
        return gameObjects;
      }

      // point a
      Vector3 a = transform.position;

      // point b
      Vector3 b = transform.position + transform.forward.normalized;

      // Both angles run from 0 to 360 inclusive. With angleStep 1 that is 361 by 361, about
      // 130,000 rays, and 0 and 360 give the same direction twice.
      for (float y = 0f; y <= 360f; y += angleStep)
      {
        for (float x = 0f; x <= 360f; x += angleStep)
        {
          Vector3 c = RotatePointAroundPivot(b, a, new Vector3(y, x, 0f));
          Ray ray = new Ray(a, c - a);

          bool hit = false;
          // RaycastAll returns hits in no set order, so the closest one is found by comparing
          // squared distances from the origin.
          RaycastHit[] raycastHits = Physics.RaycastAll(ray, Mathf.Infinity, layermask);
          if (raycastHits != null && raycastHits.Length > 0)
          {
            float minDist = (ray.origin - raycastHits[0].point).sqrMagnitude;
            RaycastHit minRaycastHIt = raycastHits[0];
            for (int i = 1; i < raycastHits.Length; i++)
            {
              float sqrDist = (ray.origin - raycastHits[i].point).sqrMagnitude;
              if (sqrDist < minDist)
              {
                minDist = sqrDist;
                minRaycastHIt = raycastHits[i];
              }
            }
            hit = true;
            // Contains keeps the list free of duplicates, at a cost that grows with the list size.
            if (!gameObjects.Contains(minRaycastHIt.transform.gameObject))
            {
              gameObjects.Add(minRaycastHIt.transform.gameObject);
            }
          }

          if (renderDebugRays)
          {
            Debug.DrawLine(ray.origin, ray.origin + ray.direction.normalized * visibleRayLength, hit ? hitColor : baseColor);
          }
        }
      }

      return gameObjects;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Rotates point about pivot by Euler angles. Here b lies one unit along forward from a, so c -
    /// a is the rotated forward direction.
    /// </summary>
    private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
      Vector3 dir = point - pivot; // get point direction relative to pivot
      dir = Quaternion.Euler(angles) * dir; // rotate it
      point = dir + pivot; // calculate rotated point
      return point; // return it
    }
  }
}
