/*
 * Holds a hit count filled by OcclusionCamera. Occlude shows target only when the count is above
 * zero, and always resets it.
 */
using UnityEngine;

namespace Game.Occlusion
{
  public class OcclusionObject : MonoBehaviour
  {

    public int hits = 0;

    public GameObject target = null;


    public void Occlude()
    {
      if (target != null)
      {
        target.SetActive((hits > 0));
      }
      hits = 0;
    }

  } // class OcclusionObject
}
