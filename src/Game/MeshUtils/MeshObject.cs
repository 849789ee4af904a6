/*
 * Wraps a game object for a raycast pass. Init moves it to a given layer and adds a box collider
 * if it had none, Terminate undoes both, and VisibilityCounter holds a count kept by its caller.
 */
using UnityEngine;

namespace Game.MeshUtils
{
  public class MeshObject
  {
    public MeshObject(GameObject go)
    {
      GameObject = go;
      OriginalLayer = go.layer;
      // Collider presence is recorded once here, so Terminate removes a collider only when the
      // object had none at construction.
      HasCollider = (go.GetComponent<Collider>() != null);
      VisibilityCounter = 0;
      Initialized = false;
    }

    public GameObject GameObject { get; set; }
    public int OriginalLayer { get; set; }
    public bool HasCollider { get; set; }
    public int VisibilityCounter { get; set; }
    public bool Initialized { get; set; }

    public void Init(int layer)
    {
      if (Initialized == false)
      {
        VisibilityCounter = 0;
        Initialized = true;
        GameObject.layer = layer;
        if (!HasCollider)
        {
          GameObject.AddComponent<BoxCollider>();
        }
      }
    }

    public void Terminate()
    {
      if (Initialized == true)
      {
        Initialized = false;
        if (!HasCollider)
        {
          Object.Destroy(GameObject.GetComponent<Collider>());
        }
        GameObject.layer = OriginalLayer;
      }
    }
  }
}
