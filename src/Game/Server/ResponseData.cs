/*
 * Payload handed to a server call's delegate; ServerVersion fills only VersionInfo, and
 * ServerUpdateProfile passes none.
 */
using System.Collections.Generic;
using Game.User;
using Game.Core;

namespace Game.Server
{
	public class ResponseData
	{
		public ResponseData ()
		{
			
		}
	
		public UserProfile UserProfile { get; set; }
		public VersionInfo VersionInfo { get; set; }
		public List<Mission> Missions { get; set; }
	}
}
