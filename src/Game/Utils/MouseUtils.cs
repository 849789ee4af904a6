/*
 * Gives a sensitivity factor of 5 in the Windows editor and player, and 1 elsewhere.
 */
using UnityEngine;

namespace Game.Utils {

public class MouseUtils  {

	public static float PlatformSensitivityMultiplier {
		get {
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
				return 5.0f;
			}
			return 1.0f;
		}
	}
}

}
