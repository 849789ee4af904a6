/*
 * Three seconds after start, turns the target renderer's own material instance red.
 */
namespace Game
{
	using UnityEngine;

	public class DemoBatching : MonoBehaviour
	{
		public Renderer targetRenderer;

		private void Start()
		{
			Invoke("ChangeColor", 3);
		}

		private void ChangeColor()
		{
			targetRenderer.material.color = Color.red;
		}
	}
}
