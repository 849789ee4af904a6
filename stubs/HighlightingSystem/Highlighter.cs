// Replacement for HighlightingSystem (a third-party outline-highlighting asset not in the repository): Highlighter, keeping the constant-highlight state.
using UnityEngine;

namespace HighlightingSystem
{
	/// <summary>
	/// Nothing is drawn; the state the game sets is kept: whether the object is constantly
	/// highlighted and in which colour.
	/// </summary>
	public class Highlighter : MonoBehaviour
	{
		private bool constant;
		private Color constantColor = Color.yellow;

		public void ConstantParams(Color color)
		{
			constantColor = color;
		}

		public void ConstantOn()
		{
			constant = true;
		}

		public void ConstantOff()
		{
			constant = false;
		}
	}
}
