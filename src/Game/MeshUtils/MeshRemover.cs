/*
 * Two seconds after Start, this collects every mesh object on the Buildings layer and moves each
 * onto the Raycast layer with a collider. It then adds one to an object's VisibilityCounter
 * whenever the assigned Raycaster lists it. Init must run before Execute, because it fills the
 * layer mask and target layer that FindMeshObjects and InitMeshObjects read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.MeshUtils
{
  public class MeshRemover : MonoBehaviour
  {

    public Raycaster raycaster = null;
    
    private int layermask = 0;
    private int workspaceLayer = 0;
    private List<MeshObject> meshObjects = null; 

    public void Init()
    {
      layermask = LayerMask.GetMask(new string[] { "Buildings" });
      workspaceLayer = LayerMask.NameToLayer("Raycast");
    }

    public void Execute()
    {
      FindMeshObjects();
      Debug.Log("Mesh Objects: " + meshObjects.Count);

      InitMeshObjects();
      List<GameObject> gameObjects = raycaster.Raycast();
      for (int i = 0; i < gameObjects.Count; i++)
      {
        Debug.Log(gameObjects[i].name);
        for (int j = 0; j < meshObjects.Count; j++)
        {
          if (meshObjects[j].GameObject == gameObjects[i])
          {
            // Raycast returns each object at most once, so within one Execute a counter ends at 0
            // or 1.
            meshObjects[j].VisibilityCounter++;
          }
        }
      }
    }

    private void Start()
    {
      Init();
      Invoke("Execute", 2f);
    }

    private void FindMeshObjects()
    {
      meshObjects = new List<MeshObject>();
      MeshRenderer[] meshRenderers = GameObject.FindObjectsOfType<MeshRenderer>();
      for (int i = 0; i < meshRenderers.Length; i++)
      {
        if (meshRenderers[i].gameObject.GetComponent<MeshFilter>() != null)
        {
          // This is a bit test against the mask: an object on layer 8 passes only if bit 1 << 8
          // (256) is set in layermask.
          if ((layermask & (1 << meshRenderers[i].gameObject.layer)) > 0)
          {
            meshObjects.Add(new MeshObject(meshRenderers[i].gameObject));
          }
        }
      }
    }

    private void InitMeshObjects()
    {
      for (int i = 0; i < meshObjects.Count; i++)
      {
        meshObjects[i].Init(workspaceLayer);
      }
    }

    private void TerminateMeshObjects()
    {
      for (int i = 0; i < meshObjects.Count; i++)
      {
        meshObjects[i].Terminate();
      }
    }
  }
}
