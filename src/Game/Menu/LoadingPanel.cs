using UnityEngine;

namespace Game.Menu
{
	/// <summary>
	/// Loading panel.
	/// </summary>
	public class LoadingPanel : MonoBehaviour
	{
	
	}
}
