// The game scenes city-v-03, Tutorial and Matrix: the city (ground, pavements, buildings,
// the crossroads' traffic lights, parking slots, sun, daytime, fading, ambient sound) and the
// CoreControllerProxy with the CoreController prefab and the player's car prefabs.
using Game.Core;
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The city's streets: centre line from (x1, z1) to (x2, z2).
		static readonly float[][] CityStreets =
		{
			new[] { -333f, -120f, -333f, 280f }, new[] { 267f, -120f, 267f, 280f }, new[] { -75f, -120f, -75f, 280f },
			new[] { -333f, -120f, 267f, -120f }, new[] { -333f, 280f, 267f, 280f }, new[] { -333f, 140f, 267f, 140f },
		};

		static void City(string name)
		{
			Persistent();
			Transform city = Kit.Object("City").transform;
			CityGround(city);
			GameObject buildings = CityBuildings();
			CityTrafficLights(city);
			CityParking(city);
			DaytimeController daytime = CityDaytime();
			Kit.Object("Skidmarks");
			Kit.Object("Terrain");
			CityFading();
			CityAmbient(city, "AmbientCity", new Vector3(-75f, 2f, 140f));
			CityAmbient(city, "AmbientPark", new Vector3(100f, 2f, 40f));

			CoreControllerProxy proxy = Kit.Add<CoreControllerProxy>("CoreControllerProxy");
			proxy.coreControllerPrefab = CityCore(daytime);
			proxy.playerCarPrefabs = Kit.Add<PlayerCarPrefabs>("PlayerCarPrefabs");
			proxy.playerCarPrefabs.playerCarPrefabs = new[] { CityPlayerCar("SkodaOctaviaCombi"), CityPlayerCar("SkodaFabia") };
			proxy.buildings = buildings;
			proxy.initialMode = CoreMode.Gameplay;
			proxy.levelFile = proxy.areasFile = proxy.missionsFile = proxy.carsProfile = proxy.staticCarsProfile = proxy.playerCar = "";
			if (name == "city-v-03")
			{
				proxy.levelFile = "Level";
				proxy.areasFile = "Areas";
				proxy.carsProfile = proxy.staticCarsProfile = "0:20,1:10";
				proxy.pedestriansCount = 60;
			}
			// Tutorial: on Hlavni between J4 and J5, heading east; otherwise the gameplay start on edge 16.
			Transform start = Kit.Object("PlayerCarPosition").transform;
			start.position = new Vector3(name == "Tutorial" ? -200f : -220f, 0f, 138.25f);
			start.rotation = Quaternion.Euler(0f, 90f, 0f);
			proxy.playerCarPosition = start;
			if (name == "Tutorial")
				CityTutorial();
		}

		// A box: a unit cube scaled to the size, with a collider (and a renderer for what is seen).
		static GameObject CityBox(string name, Transform parent, Vector3 position, Vector3 size, string layer = null, bool render = true)
		{
			GameObject go = Kit.Object(name, parent, typeof(BoxCollider));
			if (render)
				go.AddComponent<MeshRenderer>().sharedMaterial = CityAsset<Material>(name);
			go.transform.localPosition = position;
			go.transform.localScale = size;
			if (layer != null)
				go.layer = LayerMask.NameToLayer(layer);
			return go;
		}

		static T CityAsset<T>(string name) where T : Object
		{
			T asset = (T)System.Activator.CreateInstance(typeof(T), true);
			asset.name = name;
			return asset;
		}

		static GameObject CityAt(string name, Transform parent, float x, float y, float z, params System.Type[] components)
		{
			GameObject go = Kit.Object(name, parent, components);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		// The ground (layer Ground, top at y 0) under the whole city, and the pavements (tag Walkable, top at
		// y 0.25) 3.5-6.5 m either side of every street; pavements are triggers, so wheels roll on the ground.
		static void CityGround(Transform city)
		{
			CityBox("Ground", city, new Vector3(-33f, -0.5f, 80f), new Vector3(760f, 1f, 560f), "Ground");
			Transform pavements = Kit.Object("Pavements", city).transform;
			foreach (float[] s in CityStreets)
			{
				bool northSouth = s[0] == s[2];
				Vector3 middle = new Vector3((s[0] + s[2]) / 2f, 0.125f, (s[1] + s[3]) / 2f);
				float length = Mathf.Abs(s[2] - s[0]) + Mathf.Abs(s[3] - s[1]) + 13f;
				Vector3 size = northSouth ? new Vector3(3f, 0.25f, length) : new Vector3(length, 0.25f, 3f);
				foreach (float side in new[] { -5f, 5f })
				{
					Vector3 offset = northSouth ? new Vector3(side, 0f, 0f) : new Vector3(0f, 0f, side);
					GameObject p = CityBox("Pavement", pavements, middle + offset, size);
					p.tag = "Walkable";
					p.GetComponent<BoxCollider>().isTrigger = true;
				}
			}
		}

		// Blocks of houses between the streets (layer Buildings), under one object the editor preset hides.
		static GameObject CityBuildings()
		{
			GameObject buildings = Kit.Object("Buildings");
			float[] xs = { -204f, 96f }, zs = { 10f, 210f };
			foreach (float x in xs)
				foreach (float z in zs)
					CityBox("Block", buildings.transform, new Vector3(x, 10f, z), new Vector3(220f, 20f, 100f), "Buildings");
			return buildings;
		}

		// The lights of crossroads J5, one at the right kerb of each approach, with the ids Level.xml names.
		static void CityTrafficLights(Transform city)
		{
			Vector3[] at = { new Vector3(-79.5f, 0f, 148f), new Vector3(-67f, 0f, 144.5f), new Vector3(-70.5f, 0f, 132f), new Vector3(-83f, 0f, 135.5f) };
			for (int i = 0; i < at.Length; i++)
			{
				GameObject go = CityAt("TrafficLights" + (i + 1), city, at[i].x, at[i].y, at[i].z, typeof(BoxCollider));
				// The box the editor's mouse picks the lights by (a trigger, so nothing runs into it).
				BoxCollider pick = go.GetComponent<BoxCollider>();
				pick.isTrigger = true;
				pick.center = new Vector3(0f, 1.8f, 0f);
				pick.size = new Vector3(0.6f, 3.6f, 0.6f);
				CityBox("Pole", go.transform, new Vector3(0f, 1.5f, 0f), new Vector3(0.2f, 3f, 0.2f));
				TrafficLights lights = go.AddComponent<TrafficLights>();
				lights.id = i + 1;
				lights.redBulb = CityBulb("Red", go.transform, 3.4f);
				lights.orangeBulb = CityBulb("Orange", go.transform, 3.1f);
				lights.greenBulb = CityBulb("Green", go.transform, 2.8f);
			}
		}

		static TrafficLightsBulb CityBulb(string name, Transform parent, float height)
		{
			TrafficLightsBulb bulb = CityAt(name, parent, 0f, height, 0f, typeof(MeshRenderer)).AddComponent<TrafficLightsBulb>();
			bulb.lightsOn = CityAsset<Material>(name + "On");
			bulb.lightsOff = CityAsset<Material>(name + "Off");
			return bulb;
		}

		// Parking slots (StaticCar) 9 m from the centre line of Hlavni and Jizni, behind the pavements.
		static void CityParking(Transform city)
		{
			Transform parking = Kit.Object("Parking", city).transform;
			for (int i = 0; i < 40; i++)
			{
				float x = -310f + 14.5f * (i % 20) + (i % 20 >= 10 ? 40f : 0f);
				float z = i < 20 ? 149f : -129f;
				GameObject slot = CityAt("StaticCar", parking, x, 0f, z);
				slot.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
				StaticCar staticCar = slot.AddComponent<StaticCar>();
				staticCar.staticCarBox = CityBox("StaticCarBox", slot.transform, new Vector3(0f, 0.75f, 0f), new Vector3(1.8f, 1.5f, 4.4f));
			}
		}

		static DaytimeController CityDaytime()
		{
			GameObject sun = CityAt("Sunlight", null, 0f, 100f, 0f);
			Light light = sun.AddComponent<Light>();
			light.type = LightType.Directional;
			light.shadows = LightShadows.Soft;
			sun.AddComponent<Sunlight>();
			DaytimeController daytime = Kit.Add<DaytimeController>("DaytimeController");
			daytime.flares = new[] { CityAsset<Flare>("Sun"), CityAsset<Flare>("SunDawn") };
			string[] skies = { "Sky5X3", "DawnDusk", "Eerie", "Forest1", "Forest2", "Sunny", "Overcast" };
			daytime.skyboxes = new Material[skies.Length];
			for (int i = 0; i < skies.Length; i++)
				daytime.skyboxes[i] = CityAsset<Material>(skies[i]);
			RenderSettings.skybox = daytime.skyboxes[0];
			return daytime;
		}

		// The black overlay the proxy fades in once the level is loaded.
		static void CityFading()
		{
			Canvas canvas = Kit.Canvas("Fading");
			canvas.sortingOrder = 100;
			Image image = Kit.UI<Image>("Background", canvas.transform);
			image.color = Color.black;
			canvas.gameObject.AddComponent<Fading>();
		}

		static void CityAmbient(Transform city, string name, Vector3 position)
		{
			GameObject go = CityAt(name, city, position.x, position.y, position.z, typeof(AudioSource));
			AudioSource source = go.GetComponent<AudioSource>();
			source.clip = new AudioClip(name, 30f);
			source.loop = true;
			go.AddComponent<AmbientSound>();
		}
	}
}
