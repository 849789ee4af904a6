namespace Demo
{
	using UnityEngine;

	/// <summary>
	/// This class is mean to show the function of extracting pieces of A.M.A.Z.E.Pack
	/// </summary>
	public class DemoMeshRemover : MonoBehaviour
	{
		public DemoMeshRemover()
		{
		}

		// Use this for initialization
		private void Start()
		{
			Invoke("Execute", 1);
		}

		// Update is called once per frame
		private void Update()
		{
		}

		/// <summary>
		/// Builds the object dictionary for buildings within the collider bounds.
		/// </summary>
		private void Execute()
		{
			BoxCollider bc = this.GetComponent<BoxCollider>();

			// Only objects on the "Buildings" layer inside this object's BoxCollider bounds are
			// included; the BoxCollider must be present.
			APAObjectDictionary.singleton.Init(Callback, LayerMask.GetMask(new string[] { "Buildings" }), bc.bounds);
		}

		private void Callback()
		{
            Debug.Log("Completed Dictionary Build and Object Generation.");
		}
	}
}
