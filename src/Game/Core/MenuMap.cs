/*
 * Draws the player arrow and point-of-interest markers on the menu's map image. AddPOI clones the
 * template object for the POI's type into mapContainer and keeps the POI, and the Remove methods
 * destroy those clones. Each Update, while a Target transform is set, the arrow takes the target's
 * yaw and every marker is moved by the same linear world-to-map mapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Core
{
  public class MenuMap : MonoBehaviour
  {
    public RectTransform pointer;
    public RectTransform mapContainer;
    public GameObject simpleMissionStartPrefab;
    public GameObject complexMissionStartPrefab;
    public GameObject missionTargetPrefab;
    public GameObject cinemaTargetPrefab;

    private Transform target;
    /// <summary>
    /// MenuWindow sets this to the minimap's target; nothing is moved while it is null.
    /// </summary>
    public Transform Target
    {
      get
      {
        return target;
      }
      set
      {
        target = value;
      }
    }

    private List<MapPOI> pois;
    public void AddPOI(MapPOI poi)
    {
      if (pois == null)
        pois = new List<MapPOI>();

      // The marker is created at once but only positioned on the next Update or ForceUpdate.
      poi.Pointer2 = InstantiatePointer(poi.Type);
      pois.Add(poi);
    }

    public void RemovePOI(MapPOI poi)
    {
      if (pois == null)
        pois = new List<MapPOI>();

      pois.Remove(poi);
      GameObject.Destroy(poi.Pointer2.gameObject);
    }

    public void RemoveAllPOIS()
    {
      if (pois == null)
        pois = new List<MapPOI>();

      // Iterates backwards so that RemoveAt doesn't shift entries not yet visited.
      for (int i = pois.Count - 1; i >= 0; i--)
      {
        GameObject.Destroy(pois[i].Pointer2.gameObject);
        pois.RemoveAt(i);
      }
    }

    public void RemovePOISOfType(MapPOIType type)
    {
      if (pois == null)
        pois = new List<MapPOI>();

      for (int i = pois.Count - 1; i >= 0; i--)
      {
        if (pois[i].Type == type)
        {
          GameObject.Destroy(pois[i].Pointer2.gameObject);
          pois.RemoveAt(i);
        }
      }
    }

    /// <summary>
    /// Lets MenuWindow position everything as soon as it opens instead of waiting for the next
    /// Update.
    /// </summary>
    public void ForceUpdate()
    {
      Update();
    }

    private void Update()
    {
      if (target != null)
      {
        UpdatePointerRotationAndPosition();
        UpdatePOIPointers();
      }
    }

    /// <summary>
    /// Placement is map = (world - shift) * mapScale * mapZoom, using world x and z; world (774.25,
    /// _, 1299.8) gives (1000, 1000) * 0.6476, about (647.6, 647.6).
    /// </summary>
    private Vector2 mapWorldShift = new Vector2(-225.751587f, 299.80222f);
    private float mapScale = 0.719507668f;
    private float mapZoom = 0.9f;
    private void UpdatePointerRotationAndPosition()
    {
      Vector3 rot = target.rotation.eulerAngles;
      Quaternion prot = pointer.rotation;
      // Yaw is negated because a positive UI z rotation turns counterclockwise on screen, while a
      // positive Y rotation turns clockwise seen from above.
      prot.eulerAngles = new Vector3(0, 0, -rot.y);
      pointer.rotation = prot;

      float scale = mapScale * mapZoom;
      pointer.anchoredPosition = new Vector2((target.position.x - mapWorldShift.x) * scale, (target.position.z - mapWorldShift.y) * scale);
    }

    private void Awake()
    {
      if (pois == null)
        pois = new List<MapPOI>();

      // The templates are scene objects kept inactive; InstantiatePointer activates each clone.
      simpleMissionStartPrefab.SetActive(false);
      complexMissionStartPrefab.SetActive(false);
      missionTargetPrefab.SetActive(false);
      cinemaTargetPrefab.SetActive(false);
    }

    private void UpdatePOIPointers()
    {
      for (int i = 0; i < pois.Count; i++)
      {
        UpdatePOIPointer(pois[i]);
      }
    }

    private void UpdatePOIPointer(MapPOI poi)
    {
      float scale = mapScale * mapZoom;
      poi.Pointer2.anchoredPosition = new Vector2((poi.WorldPosition.x - mapWorldShift.x) * scale, (poi.WorldPosition.z - mapWorldShift.y) * scale);
    }

    private RectTransform InstantiatePointer(MapPOIType type)
    {
      GameObject prefab = null;
      switch (type)
      {
        case MapPOIType.SimpleMissionStart: prefab = simpleMissionStartPrefab; break;
        case MapPOIType.ComplexMissionStart: prefab = complexMissionStartPrefab; break;
        case MapPOIType.MissionTarget: prefab = missionTargetPrefab; break;
        case MapPOIType.Cinema: prefab = cinemaTargetPrefab; break;
      }

      GameObject go = GameObject.Instantiate<GameObject>(prefab);
      go.name = prefab.name;
      go.SetActive(true);

      RectTransform tr = go.GetComponent<RectTransform>();
      // With worldPositionStays false, the clone keeps its template-local layout values inside
      // mapContainer.
      tr.SetParent(mapContainer, false);
      return tr;
    }
  }
}
