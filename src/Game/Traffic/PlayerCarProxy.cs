/*
 * PlayerCarProxy adds nothing to CarProxy; it only gives the player's proxy its own type.
 */
using UnityEngine;

namespace Game.Traffic
{
	public class PlayerCarProxy : CarProxy
	{	
		public PlayerCarProxy()
		{
		}
		
		
	}
}
