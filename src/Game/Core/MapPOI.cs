/*
 * A map marker that either follows a Transform or sits at a fixed world position, together with
 * its marker type; MenuMap stores the UI marker it creates in Pointer2 and places that marker from
 * WorldPosition.
 */
using UnityEngine;

namespace Game.Core
{
  public class MapPOI
  {
    public MapPOI(Transform worldTarget, MapPOIType type)
    {
      this.worldTarget = worldTarget;
      this.type = type;
    }

    public MapPOI(Vector3 worldPosition, MapPOIType type)
    {
      this.worldPosition = worldPosition;
      this.type = type;
    }

    private Transform worldTarget;
    private Vector3 worldPosition;

    private MapPOIType type;

    private RectTransform pointer;

    public RectTransform Pointer
    {
      get
      {
        return pointer;
      }
      set
      {
        pointer = value;
      }
    }

    private RectTransform pointer2;

    public RectTransform Pointer2
    {
      get
      {
        return pointer2;
      }
      set
      {
        pointer2 = value;
      }
    }

    /// <summary>
    /// The Transform's live position is used while worldTarget passes Unity's null check; otherwise
    /// the stored position is returned.
    /// </summary>
    public Vector3 WorldPosition
    {
      get
      {
        if (worldTarget != null)
        {
          return worldTarget.position;
        }
        return worldPosition;
      }
    }

    public MapPOIType Type
    {
      get
      {
        return type;
      }
    }
  }
}
