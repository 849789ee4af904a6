// Stand-in for the Unity engine: LayerMask, with a fixed table of the layer names the scripts use.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's builtin layers, then every layer name the scripts ask for, numbered from 8 up.
		static readonly string[] names = BuildNames();

		int mask;

		static string[] BuildNames()
		{
			string[] table = new string[32];
			table[0] = "Default";
			table[1] = "TransparentFX";
			table[2] = "Ignore Raycast";
			table[4] = "Water";
			table[5] = "UI";
			string[] user = { "Car", "Ground", "Baseground", "Buildings", "Wall", "Ceiling", "Terrain", "Trigger", "SafeZone", "Raycast" };
			for (int i = 0; i < user.Length; i++)
				table[8 + i] = user[i];
			return table;
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask result;
			result.mask = intVal;
			return result;
		}

		// -1 for a name that is not in the table, as Unity does.
		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			return Array.IndexOf(names, layerName);
		}

		// The mask of the named layers; unknown names are skipped.
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null)
				throw new ArgumentNullException("layerNames");
			int result = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					result |= 1 << layer;
			}
			return result;
		}
	}
}
