/*
 * Each frame, casts a 50 by 50 grid of rays from the camera across its view at 400 units and
 * counts the nearest hit on each OcclusionObject. Then every object found at Start shows its
 * target only if it was hit in that frame, and resets its count. Objects created after Start are
 * not in the array, so their targets are never toggled.
 */
using UnityEngine;

namespace Game.Occlusion
{
  public class OcclusionCamera : MonoBehaviour
  {
    public bool debugRays = false;
    public string[] layers = null;

    private OcclusionObject[] occlusionObjects = null;

    private void Awake()
    {
    }

    private void Start()
    {
      occlusionObjects = GameObject.FindObjectsOfType<OcclusionObject>();
    }

    private void Update()
    {
      ComputeOcclusion(400f);
    }

    private void OnDrawGizmos()
    {
    }

    private void ComputeOcclusion(float distance)
    {
      Camera camera = GetComponent<Camera>();
      Transform trans = camera.transform;
      Vector3 pos = trans.position;
      // This is half the vertical field of view in radians, and vdelta is half the view height at
      // the given distance. For example, a 60 degree view gives tan(30°)≈0.577, so vdelta≈231 at
      // 400, and with aspect 16/9 hdelta≈410.
      float fov = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
      float aspect = camera.aspect;
      float vdelta = Mathf.Tan(fov) * distance;
      float hdelta = vdelta * aspect;
      int hcount = 50;
      int vcount = 50;
      // Steps of 2/(count-1) make xDir and yDir run from exactly -1 at index 0 to 1 at index 49,
      // covering both edges.
      float hstep = 2f / (hcount - 1);
      float vstep = 2f / (vcount - 1);
      for (int x = 0; x < hcount; x++)
      {
        for (int y = 0; y < vcount; y++)
        {
          float xDir = -1f + hstep * x;
          float yDir = -1f + vstep * y;
          Vector3 p = pos + trans.forward * distance;
          p += trans.right * hdelta * xDir;
          p += trans.up * vdelta * yDir;
          if (debugRays)
          {
            Debug.DrawLine(trans.position, p, Color.red);
          }
          Ray ray = new Ray(trans.position, p - trans.position);
          LayerMask mask = LayerMask.GetMask(layers);
          RaycastHit hit;
          // Only the first collider along a ray counts, so anything on the mask in front of an
          // object blocks it. A hit collider without OcclusionObject adds nothing.
          if (Physics.Raycast(ray, out hit, distance, mask))
          {
            OcclusionObject occlusionObject = hit.collider.GetComponent<OcclusionObject>();
            if (occlusionObject != null)
            {
              occlusionObject.hits++;
            }
          }
        }
      }
      // Occlude runs after all rays, so each object sees its total for this frame before its count
      // is reset.
      for (int i = 0; i < occlusionObjects.Length; i++)
      {
        occlusionObjects[i].Occlude();
      }
    }

    /// <summary>
    /// Returns the four corners of the view rectangle at the given distance. Each corner is forward
    /// times distance, plus or minus right times hdelta and up times vdelta, the same half extents
    /// ComputeOcclusion uses.
    /// </summary>
    private ClipPlainPoints GetClipPlanePoints(float distance)
    {
      Camera camera = GetComponent<Camera>();
      ClipPlainPoints clipPlainPoints = new ClipPlainPoints();
      Transform trans = camera.transform;
      Vector3 pos = trans.position;
      float fov = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
      float aspect = camera.aspect;
      float vdelta = Mathf.Tan(fov) * distance;
      float hdelta = vdelta * aspect;
      clipPlainPoints.lowerRight = pos + trans.forward * distance;
      clipPlainPoints.lowerRight += trans.right * hdelta;
      clipPlainPoints.lowerRight -= trans.up * vdelta;
      clipPlainPoints.lowerLeft = pos + trans.forward * distance;
      clipPlainPoints.lowerLeft -= trans.right * hdelta;
      clipPlainPoints.lowerLeft -= trans.up * vdelta;
      clipPlainPoints.upperRight = pos + trans.forward * distance;
      clipPlainPoints.upperRight += trans.right * hdelta;
      clipPlainPoints.upperRight += trans.up * vdelta;
      clipPlainPoints.upperLeft = pos + trans.forward * distance;
      clipPlainPoints.upperLeft -= trans.right * hdelta;
      clipPlainPoints.upperLeft += trans.up * vdelta;
      return clipPlainPoints;
    }

  } // class OcclusionCamera
} // namespace Game.Occlusion
