// Replacement for HighlightingSystem (a third-party outline-highlighting asset not in the repository): Highlighter, which draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
	/// <summary>
	/// The outline the game switches on and off; nothing is drawn.
	/// </summary>
	public class Highlighter : MonoBehaviour
	{
		public void ConstantParams(Color color)
		{
		}

		public void ConstantOn()
		{
		}

		public void ConstantOff()
		{
		}
	}
}
