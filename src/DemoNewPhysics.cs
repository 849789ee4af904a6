/*
 * On a left click, finds the nearest object under the mouse and pushes its Rigidbody with an
 * impulse of 10000 along the mouse ray, applied at the hit point. MouseNearestIntersection casts a
 * single RaycastAll and keeps the hit closest to the ray origin.
 */
using UnityEngine;

public class DemoNewPhysics : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (MouseNearestIntersection(out hit))
            {
                Rigidbody rigBody = hit.transform.gameObject.GetComponent<Rigidbody>();
                if (rigBody != null)
                {
                    // Rebuilds the same ray from the unchanged mouse position to get its direction
                    // for the push.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    rigBody.AddForceAtPosition(ray.direction.normalized * 10000, hit.point, ForceMode.Impulse);
                }
            }
        }
    }

    bool MouseNearestIntersection(out RaycastHit hit)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity);
        if (hits == null || hits.Length == 0)
        {
            hit = new RaycastHit();
            return false;
        }

        // RaycastAll does not order its hits by distance, so the loop keeps the smallest squared
        // distance. Comparing squared lengths avoids taking square roots and gives the same
        // winner.
        float sqrDistance = (ray.origin - hits[0].point).sqrMagnitude;
        hit = hits[0];
        for (int i = 1; i < hits.Length; i++)
        {
            float d = (ray.origin - hits[i].point).sqrMagnitude;
            if (d < sqrDistance)
            {
                sqrDistance = d;
                hit = hits[i];
            }
        }
        return true;
    }
}
