// The player's scene builders: each creates the objects and components that scene's scripts need and wires
// the fields the scene would wire in the Unity editor.
using System;
using Game.Core;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// The game's version, as the Bootloader scene's Version object carries it.
		public const int Major = 0, Minor = 9, Patch = 2, Build = 17;

		public static void Register()
		{
			Engine.RegisterScene("Bootloader", Bootloader);
			Engine.RegisterScene("MainMenu", MainMenu);
			Engine.RegisterScene("Loader", Loader);
			Engine.RegisterScene("Garage", Garage);
			Engine.RegisterScene("city-v-03", () => City("city-v-03"));
			Engine.RegisterScene("Tutorial", () => City("Tutorial"));
			Engine.RegisterScene("Matrix", () => City("Matrix"));
			RegisterDemos();
			RegisterSituationScenes();
		}

		// Every scene has one: it creates the persistent AudioController and CursorController once.
		static void Persistent()
		{
			AudioController prefab = Kit.Fill(Kit.Prefab("AudioController", typeof(AudioSource)).AddComponent<AudioController>());
			prefab.mainMusic = prefab.GetComponent<AudioSource>();
			prefab.mainMusic.clip = new AudioClip("Music", 120f);
			prefab.fxSource = Kit.Add<AudioSource>("FX", prefab.transform);
			Kit.Add<AudioControllerProxy>("AudioControllerProxy").audioControllerPrefab = prefab;
			if (UnityEngine.Object.FindObjectOfType<CursorController>() == null)
				Kit.Add<CursorController>("CursorController");
		}

		static void Bootloader()
		{
			Persistent();
			Game.Core.Version version = Kit.Add<Game.Core.Version>("Version");
			version.major = Major;
			version.minor = Minor;
			version.patch = Patch;
			version.build = Build;
			Canvas canvas = Kit.Canvas();
			Kit.Text("Title", canvas.transform, "AUTOSKOLA");
			canvas.gameObject.AddComponent<Game.Menu.Bootloader>().canvas = canvas;
		}

		static void Loader()
		{
			Persistent();
			Canvas canvas = Kit.Canvas("Loader");
			Kit.Text("Loading", canvas.transform, "NAHRAVAM...");
			canvas.gameObject.AddComponent<Game.Menu.Loader>().canvas = canvas;
		}
	}
}
