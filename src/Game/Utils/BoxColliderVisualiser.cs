/*
 * On start, prints this object's path from the root to the in-game console in green. If the object
 * has a BoxCollider, it also adds a translucent red cube as a child, matching the collider's
 * center and size.
 */
using Game.Console;
using UnityEngine;

namespace Game.Utils {

public class BoxColliderVisualiser : MonoBehaviour  {


	void Start() {
		ScanHierarchy();
		CreateCube();
	}

	void Update () {
		
	}

	private void CreateCube() {
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) {
			return;
		}

		// The primitive's own collider is destroyed so that the marker adds no physics of its own.
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		cube.GetComponent<Collider>().isTrigger = true;
		Destroy(cube.GetComponent<Collider>());
		cube.name = "BoxColliderVisualizer";

		cube.GetComponent<Renderer>().shadowCastingMode= UnityEngine.Rendering.ShadowCastingMode.Off;
		cube.GetComponent<Renderer>().receiveShadows= true;
		cube.GetComponent<Renderer>().material.shader= Shader.Find("Transparent/Diffuse") ;
		cube.GetComponent<Renderer>().material.color = new Color(1.0f,0,0,0.4f);
		cube.transform.parent= box.transform;
		cube.transform.localPosition= box.center;
 		cube.transform.localRotation= Quaternion.identity;
		cube.transform.localScale = box.size;
	}

	private void ScanHierarchy() {
		string hierarchyName = string.Empty;
		// Walks up to the root and prepends each name, so the result reads like
		// "Root->Child->This".
		for (Transform t = gameObject.transform; t != null; t = t.parent) {
			if (hierarchyName != string.Empty) {
				hierarchyName = "->" + hierarchyName;
			}
			hierarchyName = t.gameObject.name + hierarchyName;
		}

		PrintToConsole(hierarchyName);
	}

	private void PrintToConsole(string message) {
		Console.Console.instace.AppendText(message, Color.green);
	}

}

}
