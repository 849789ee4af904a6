/*
 * Spawns a cube particle every 0.05 seconds (20 per second) at (0, 1, 0). Each cube gets a random
 * orientation and an impulse that always points upward.
 */
namespace Game.Demo
{
	using Game.Fun;
	using UnityEngine;

	public class DemoCubeParticle : MonoBehaviour
	{
		public DemoCubeParticle()
		{
		}

		// Use this for initialization
		private void Start()
		{
			// The first spawn happens after 0.05 seconds and then repeats every 0.05 seconds for
			// as long as the component is active.
			InvokeRepeating("SpawnCube", 0.05f, 0.05f);
		}

		// Update is called once per frame
		private void Update()
		{
		}

		private void SpawnCube()
		{
			CubeParticle cube = CubeParticle.GetCube();
			cube.transform.position = new Vector3(0, 1, 0);
			Quaternion rot = Quaternion.identity;
			rot.eulerAngles = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
			cube.transform.rotation = rot;
			// The cube must carry a Rigidbody. The impulse is ±3 horizontally on x and z and
			// between 8 and 16 on y, so every cube is thrown upward.
			cube.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-3f, 3f), Random.Range(8f, 16f), Random.Range(-3f, 3f)), ForceMode.Impulse);
		}
	}
}
