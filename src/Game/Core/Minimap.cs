using System.Collections.Generic;
using UnityEngine;

namespace Game.Core
{
	/// <summary>
	/// HUD map centred on the target: the map moves under a fixed pointer that turns with the
	/// target's heading, mission points get markers, and a navigator arrow on the map's edge points
	/// to a point that lies off the map. World X/Z is mapped onto the same map picture as MenuMap,
	/// with a closer zoom.
	/// </summary>
	public class Minimap : MonoBehaviour
	{
		public RectTransform pointer;
		public RectTransform mapContainer;

		// Marker templates, picked by the config number the callers pass: 0 simple mission start,
		// 1 mission target, 2 navigator arrow, 3 complex mission start.
		public GameObject simpleMissionStartPrefab;
		public GameObject missionTargetPrefab;
		public GameObject navigatorPrefab;
		public GameObject complexMissionStartPrefab;

		private Transform target;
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

		private RectTransform navigator;
		private MapPOI navigatorPOI;
		/// <summary>
		/// Set by UpdatePOINavigator, cleared each LateUpdate: the arrow shows only while someone
		/// keeps asking for it (MissionController stops while a mission runs).
		/// </summary>
		private bool navigatorUpdated;

		private Vector2 mapWorldShift = new Vector2(-225.751587f, 299.80222f);
		private float mapScale = 0.719507668f;
		private float mapZoom = 2.0f;
		/// <summary>
		/// Distance from the centre, in map units, at which the map's edge lies.
		/// </summary>
		private float navigatorRadius = 90.0f;

		/// <summary>
		/// Draws attention to the minimap with the HUD highlight, count times.
		/// </summary>
		public void Blink(int count)
		{
			HUDCircularHighlighter highlighter = GetComponent<HUDCircularHighlighter>();
			if (highlighter != null)
				highlighter.Blink(count);
		}

		/// <summary>
		/// The POI takes ownership of a new marker in Pointer.
		/// </summary>
		public void AddPOI(MapPOI poi, int poiConfig)
		{
			if (pois == null)
				pois = new List<MapPOI>();

			poi.Pointer = InstantiatePointer(poiConfig, mapContainer);
			pois.Add(poi);
			UpdatePOIPointer(poi);
		}

		public void RemovePOI(MapPOI poi)
		{
			if (pois == null)
				pois = new List<MapPOI>();

			pois.Remove(poi);
			if (poi.Pointer != null)
			{
				GameObject.Destroy(poi.Pointer.gameObject);
				poi.Pointer = null;
			}

			if (navigatorPOI == poi)
				navigatorPOI = null;
		}

		/// <summary>
		/// Aims the navigator arrow at the POI for this frame; the arrow is made from the template
		/// of poiConfig on the first call.
		/// </summary>
		public void UpdatePOINavigator(MapPOI poi, int poiConfig)
		{
			if (navigator == null)
				navigator = InstantiatePointer(poiConfig, transform);

			navigatorPOI = poi;
			navigatorUpdated = true;
		}

		private void Awake()
		{
			if (pois == null)
				pois = new List<MapPOI>();

			// The templates live in the scene hidden; each copy is activated in InstantiatePointer.
			simpleMissionStartPrefab.SetActive(false);
			missionTargetPrefab.SetActive(false);
			navigatorPrefab.SetActive(false);
			complexMissionStartPrefab.SetActive(false);
		}

		/// <summary>
		/// After every Update, so the target and the navigator requests of this frame are in.
		/// </summary>
		private void LateUpdate()
		{
			if (target != null)
			{
				// The pointer stays in the centre and turns like MenuMap's; the map moves under it.
				Quaternion rotation = pointer.rotation;
				rotation.eulerAngles = new Vector3(0, 0, -target.rotation.eulerAngles.y);
				pointer.rotation = rotation;

				mapContainer.anchoredPosition = -WorldToMap(target.position);

				for (int i = 0; i < pois.Count; i++)
				{
					UpdatePOIPointer(pois[i]);
				}
			}

			UpdateNavigator();
			navigatorUpdated = false;
		}

		/// <summary>
		/// The arrow sits on the edge in the POI's direction and points outwards; it is hidden when
		/// the POI is on the map itself, where its marker shows it.
		/// </summary>
		private void UpdateNavigator()
		{
			if (navigator == null)
				return;

			bool visible = false;
			if (navigatorUpdated && navigatorPOI != null && target != null)
			{
				Vector2 offset = WorldToMap(navigatorPOI.WorldPosition) - WorldToMap(target.position);
				if (offset.magnitude > navigatorRadius)
				{
					visible = true;
					navigator.anchoredPosition = offset.normalized * navigatorRadius;
					// The arrow template points up (+y); e.g. a POI due east turns it by -90 degrees.
					float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg - 90.0f;
					navigator.localRotation = Quaternion.Euler(0, 0, angle);
				}
			}

			if (navigator.gameObject.activeSelf != visible)
				navigator.gameObject.SetActive(visible);
		}

		private void UpdatePOIPointer(MapPOI poi)
		{
			if (poi.Pointer != null)
				poi.Pointer.anchoredPosition = WorldToMap(poi.WorldPosition);
		}

		/// <summary>
		/// map = (world - shift) * scale * zoom, as in MenuMap.
		/// </summary>
		private Vector2 WorldToMap(Vector3 worldPosition)
		{
			float scale = mapScale * mapZoom;
			return new Vector2((worldPosition.x - mapWorldShift.x) * scale, (worldPosition.z - mapWorldShift.y) * scale);
		}

		private RectTransform InstantiatePointer(int poiConfig, Transform parent)
		{
			GameObject prefab = null;
			switch (poiConfig)
			{
				case 0: prefab = simpleMissionStartPrefab; break;
				case 1: prefab = missionTargetPrefab; break;
				case 2: prefab = navigatorPrefab; break;
				case 3: prefab = complexMissionStartPrefab; break;
			}

			GameObject go = GameObject.Instantiate<GameObject>(prefab);
			go.name = prefab.name;
			go.SetActive(true);

			RectTransform tr = go.GetComponent<RectTransform>();
			tr.SetParent(parent, false);
			return tr;
		}
	}
}
