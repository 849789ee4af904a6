// The player's scene builders: each creates the objects and components that scene's scripts need and wires
// the fields the scene would wire in the Unity editor.
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("Bootloader", () => { });
			Engine.RegisterScene("MainMenu", () => { });
			Engine.RegisterScene("Loader", () => { });
			Engine.RegisterScene("Garage", () => { });
			Engine.RegisterScene("city-v-03", () => { });
			Engine.RegisterScene("Tutorial", () => { });
			Engine.RegisterScene("Matrix", () => { });
		}
	}
}
