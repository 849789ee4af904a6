// Test scenes for the demo and test components: `scene <component name>` loads one. Each builds what its
// component needs; a readout (Canvas/Readout) puts on the screen what the component does.
using System.Linq;
using Game.Fun;
using Game.MeshUtils;
using Game.Occlusion;
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static void RegisterDemos()
		{
			RegisterSE();
			Engine.RegisterScene("EasingCube", EasingCubeScene);
			Engine.RegisterScene("DemoGeometry", DemoGeometryScene);
			Engine.RegisterScene("DemoMapPOIS", DemoMapPOISScene);
			Engine.RegisterScene("DemoNewPhysics", DemoNewPhysicsScene);
			Engine.RegisterScene("DemoSteeringAlgorithm", DemoSteeringAlgorithmScene);
			Engine.RegisterScene("DemoMeshRemover", DemoMeshRemoverScene);
			Engine.RegisterScene("MeshRayCast", MeshRayCastScene);
			Engine.RegisterScene("DemoCubeParticle", DemoCubeParticleScene);
			Engine.RegisterScene("DemoMissions", DemoMissionsScene);
			Engine.RegisterScene("DemoBatching", DemoBatchingScene);
			Engine.RegisterScene("DemoPhysicalCar", DemoPhysicalCarScene);
			Engine.RegisterScene("DemoTrash", DemoTrashScene);
			Engine.RegisterScene("PedestrianModelTest", PedestrianModelTestScene);
			Engine.RegisterScene("MeshRemover", MeshRemoverScene);
			Engine.RegisterScene("OcclusionCamera", OcclusionCameraScene);
			RegisterGameDemos();
		}

		// A cube at the origin glides to (5, 3, 0) in 2 s.
		static void EasingCubeScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(2f, 2f, -12f), Vector3.zero);
			GameObject cube = DemoKit.Box("Cube", null, Vector3.zero, Vector3.one);
			cube.AddComponent<EasingCube>();
			DemoKit.Readout(() => "Cube at " + DemoKit.Format(cube.transform.position));
		}

		// The segment from (-10, 0, 0) to (10, 0, 0) and the circle of radius 5 around (0, 0, 3) meet at
		// (-4, 0, 0) and (4, 0, 0); the markers show there.
		static void DemoGeometryScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 20f, 0f), new Vector3(90f, 0f, 0f));
			DemoGeometry geometry = Kit.Add<DemoGeometry>("Geometry");
			geometry.a = Kit.Object("A").transform;
			geometry.a.position = new Vector3(-10f, 0f, 0f);
			geometry.b = Kit.Object("B").transform;
			geometry.b.position = new Vector3(10f, 0f, 0f);
			geometry.c = Kit.Object("C").transform;
			geometry.c.position = new Vector3(0f, 0f, 3f);
			geometry.intersection1 = DemoKit.Box("Intersection1", null, Vector3.zero, Vector3.one * 0.3f);
			geometry.intersection2 = DemoKit.Box("Intersection2", null, Vector3.zero, Vector3.one * 0.3f);
			Kit.Fill(geometry);
			DemoKit.Readout(() => "Edge " + geometry.edgeRenderer.positionCount + " points, circle " + geometry.circleRenderer.positionCount
				+ " points; intersections:" + Marker(geometry.intersection1) + Marker(geometry.intersection2));
		}

		static string Marker(GameObject marker)
		{
			return marker.activeSelf ? " " + DemoKit.Format(marker.transform.position) : "";
		}

		// Its Foo is due 3 s after the start (and does nothing).
		static void DemoMapPOISScene()
		{
			Persistent();
			DemoMapPOIS demo = Kit.Add<DemoMapPOIS>("MapPOIS");
			DemoKit.Readout(() => "Foo pending: " + demo.IsInvoking("Foo"));
		}

		// A crate of 1000 kg at the origin, seen from (0, 0, -10): a click on it pushes it away from the camera.
		static void DemoNewPhysicsScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 0f, -10f), Vector3.zero);
			Kit.Add<DemoNewPhysics>("Physics");
			GameObject crate = DemoKit.Box("Crate", null, Vector3.zero, Vector3.one * 2f);
			Rigidbody body = crate.AddComponent<Rigidbody>();
			body.mass = 1000f;
			DemoKit.Readout(() => "Crate at " + DemoKit.Format(crate.transform.position) + ", speed " + DemoKit.Format(body.velocity)
				+ ", spin " + DemoKit.Format(body.angularVelocity));
		}

		// The steering curve plotted into a 1000 x 1000 texture on a RawImage.
		static void DemoSteeringAlgorithmScene()
		{
			Persistent();
			Canvas canvas = Kit.Canvas();
			Demo.DemoSteeringAlgorithm demo = Kit.UI<Demo.DemoSteeringAlgorithm>("Steering", canvas.transform);
			demo.image = Kit.UI<RawImage>("Plot", canvas.transform);
			string plot = null;
			DemoKit.Readout(() => plot = plot ?? Plot(demo.image.texture as Texture2D));
		}

		// What the plot shows (read once: the demo draws it at its start).
		static string Plot(Texture2D texture)
		{
			if (texture == null)
				return null;
			int red = 0;
			int at500 = -1;
			for (int x = 0; x < texture.width; x++)
				for (int y = 0; y < texture.height; y++)
					if (texture.GetPixel(x, y) == Color.red)
					{
						red++;
						if (x == 500)
							at500 = y;
					}
			return "Plot " + texture.width + "x" + texture.height + ": " + red + " curve pixels; input 0.5 steers " + at500 / 1000f;
		}

		// The remover's box (40 m around the origin) holds the building House (0, 0, 10) and the tree Tree
		// (5, 0, 0); the building Shop (100, 0, 0) is outside. After 1 s the APA dictionary holds the
		// buildings in the box: the readout casts an APA ray at each object.
		static void DemoMeshRemoverScene()
		{
			Persistent();
			Kit.Add<APAObjectDictionary>("APA");
			int buildings = LayerMask.NameToLayer("Buildings");
			GameObject house = DemoKit.Box("House", null, new Vector3(0f, 0f, 10f), Vector3.one * 4f, buildings);
			GameObject shop = DemoKit.Box("Shop", null, new Vector3(100f, 0f, 0f), Vector3.one * 4f, buildings);
			GameObject tree = DemoKit.Box("Tree", null, new Vector3(5f, 0f, 0f), Vector3.one, 0);
			BoxCollider box = Kit.Add<BoxCollider>("Remover");
			box.size = Vector3.one * 40f;
			box.gameObject.AddComponent<Demo.DemoMeshRemover>();
			DemoKit.Readout(() => "APA rays hit:" + ApaHit(house) + ApaHit(shop) + ApaHit(tree));
		}

		static string ApaHit(GameObject target)
		{
			Vector3 from = target.transform.position + new Vector3(0f, 0f, -20f);
			return APARaycast.Raycast(new Ray(from, Vector3.forward), out APARaycastHit hit) ? " " + hit.transform.name : "";
		}

		// An eye at the origin looking along z at a wall 10 m away: it logs the wall's name every frame.
		static void MeshRayCastScene()
		{
			Persistent();
			Kit.Add<APAObjectDictionary>("APA");
			DemoKit.Box("Wall", null, new Vector3(0f, 0f, 10f), new Vector3(10f, 10f, 1f));
			Kit.Add<MeshRayCast>("Eye");
		}

		// Red cubes shot up from (0, 1, 0), 20 a second, each back in the pool after 5 s.
		static void DemoCubeParticleScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 5f, -20f), Vector3.zero);
			Kit.Add<Game.Demo.DemoCubeParticle>("CubeParticles");
			DemoKit.Readout(() => "Cubes flying: " + Object.FindObjectsOfType<CubeParticle>().Length);
		}

		// Logs the description of a mission generated from Config/AutoMissions and Config/MissionPoints.
		static void DemoMissionsScene()
		{
			Persistent();
			Kit.Add<Game.Demo.DemoMissions>("Missions");
		}

		// Two boxes share one material; after 3 s the target is red on a material of its own.
		static void DemoBatchingScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 0f, -10f), Vector3.zero);
			Material brick = new Material(Shader.Find("Standard")) { name = "Brick" };
			Renderer target = DemoKit.Box("Target", null, new Vector3(-2f, 0f, 0f), Vector3.one).GetComponent<Renderer>();
			Renderer other = DemoKit.Box("Other", null, new Vector3(2f, 0f, 0f), Vector3.one).GetComponent<Renderer>();
			target.sharedMaterial = brick;
			other.sharedMaterial = brick;
			Kit.Add<Game.DemoBatching>("Batching").targetRenderer = target;
			DemoKit.Readout(() => "Target " + (target.sharedMaterial.color == Color.red ? "red" : "not red") + ", "
				+ (target.sharedMaterial == other.sharedMaterial ? "shares" : "does not share") + " the material of Other");
		}

		// A car at the origin heading north (z) at 5 m/s.
		static void DemoPhysicalCarScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 30f, 0f), new Vector3(90f, 0f, 0f));
			GameObject car = DemoKit.Box("Car", null, Vector3.zero, new Vector3(1.8f, 1.5f, 4.5f));
			car.AddComponent<Game.DemoPhysicalCar>();
			DemoKit.Readout(() => "Car at " + DemoKit.Format(car.transform.position));
		}

		// Three bins with physics; the Kick button knocks them over (an impulse each), the Reset button calls
		// DemoTrash.Reset, which glides them back to their places in 3 s.
		static void DemoTrashScene()
		{
			Persistent();
			DemoKit.Camera(new Vector3(0f, 3f, -10f), new Vector3(10f, 0f, 0f));
			Game.DemoTrash trash = Kit.Add<Game.DemoTrash>("Trash");
			Rigidbody[] bins = new Rigidbody[3];
			for (int i = 0; i < bins.Length; i++)
			{
				bins[i] = DemoKit.Box("Bin" + (i + 1), trash.transform, new Vector3(-2f + 2f * i, 0.5f, 0f), new Vector3(0.6f, 1f, 0.6f)).AddComponent<Rigidbody>();
				bins[i].drag = 4f;
			}
			Canvas canvas = Kit.Canvas();
			Kit.Button("Kick", canvas.transform, "KOPNOUT", () =>
			{
				foreach (Rigidbody bin in bins)
					bin.AddForceAtPosition(new Vector3(Random.Range(-2f, 2f), 1f, 4f), bin.transform.position + Vector3.up * 0.5f, ForceMode.VelocityChange);
			});
			Kit.Button("Reset", canvas.transform, "VRATIT", trash.Reset);
			DemoKit.Readout(() => "Bins off their places by up to " + DemoKit.Format(trash.positions == null ? 0f
				: Enumerable.Range(0, bins.Length).Max(i => Vector3.Distance(bins[i].transform.position, trash.positions[i])))
				+ " m, physics " + (bins[0].isKinematic ? "frozen" : "on"));
		}

		// A pedestrian model with an Animator: the IMGUI buttons Idle, Walk and Run set its parameters.
		static void PedestrianModelTestScene()
		{
			Persistent();
			GameObject pedestrian = Kit.Object("Pedestrian", null, typeof(Animator), typeof(PedestrianModel), typeof(Game.PedestrianModelTest));
			Animator animator = pedestrian.GetComponent<Animator>();
			DemoKit.Readout(() => "Animator: Idle " + animator.GetBool("Idle") + ", Walk " + animator.GetBool("Walk") + ", Run " + animator.GetBool("Run"));
		}

		// A probe at the origin and four buildings (layer Buildings): North (0, 0, 30), East (30, 0, 0) and
		// West (-60, 0, 0) in the open, Hidden (0, 0, 50) behind North. After 2 s the probe logs the
		// number of mesh objects and the names of those its rays reach.
		static void MeshRemoverScene()
		{
			Persistent();
			int buildings = LayerMask.NameToLayer("Buildings");
			foreach ((string name, Vector3 at) in new[] { ("North", new Vector3(0f, 0f, 30f)), ("East", new Vector3(30f, 0f, 0f)),
				("Hidden", new Vector3(0f, 0f, 50f)), ("West", new Vector3(-60f, 0f, 0f)) })
			{
				GameObject building = Kit.Object(name, null, typeof(MeshFilter), typeof(MeshRenderer));
				building.transform.position = at;
				building.transform.localScale = new Vector3(10f, 10f, 4f);
				building.layer = buildings;
			}
			MeshRemover remover = Kit.Add<MeshRemover>("MeshRemover");
			remover.raycaster = Kit.Add<Raycaster>("Raycaster", remover.transform);
		}

		// A camera at the origin looking north at two buildings (layer Buildings), Front (0, 0, 50) and Back
		// (0, 0, 100) right behind it, and at Side (300, 0, 100) out of view: only Front shows its model.
		static void OcclusionCameraScene()
		{
			Persistent();
			Camera camera = DemoKit.Camera(Vector3.zero, Vector3.zero);
			camera.gameObject.AddComponent<OcclusionCamera>().layers = new[] { "Buildings" };
			int buildings = LayerMask.NameToLayer("Buildings");
			GameObject[] models = new GameObject[3];
			int i = 0;
			foreach ((string name, Vector3 at) in new[] { ("Front", new Vector3(0f, 0f, 50f)), ("Back", new Vector3(0f, 0f, 100f)), ("Side", new Vector3(300f, 0f, 100f)) })
			{
				GameObject building = Kit.Object(name, null, typeof(BoxCollider), typeof(OcclusionObject));
				building.transform.position = at;
				building.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 10f);
				building.layer = buildings;
				models[i] = DemoKit.Box("Model", building.transform, at, new Vector3(40f, 40f, 10f));
				building.GetComponent<OcclusionObject>().target = models[i++];
			}
			DemoKit.Readout(() => "Shown:" + string.Concat(models.Where(m => m.activeSelf).Select(m => " " + m.transform.parent.name)));
		}
	}
}
