/*
 * Paints one material of a car body a random color, taken from that car type's configured body
 * colors when the object's name matches a configured type with at least one color, otherwise from
 * a shared list built from the "StaticCar.Colors" setting.
 */
using UnityEngine;
using Game.Utils;
using Game.Core;
using System.Collections.Generic;

namespace Game.TrafficSimulator
{
    
	public class StaticCarRandomColor : MonoBehaviour 
	{
		#region Variablies

		public static List<Color> Colors;

		public Renderer bodyRenderer;
		public int materialIndex;

		#endregion

		public void InitColor()
		{
			if(bodyRenderer != null)
			{
                bodyRenderer.materials[materialIndex].color = GetRandomColor();
            }
		}

		private Color GetRandomColor()
		{
            for (int a = 0; a < CarsConfig.Cars.Count; a++)
            {
                if (gameObject.name == CarsConfig.Cars[a].CarType.ToString() && CarsConfig.Cars[a].BodyColors.Count > 0)
                {
                    return CarsConfig.Cars[a].BodyColors[Random.Range(0, CarsConfig.Cars[a].BodyColors.Count)];
                }
            }

            // Colors is static, so the comma-separated hex list is parsed once, on first need, and
            // then shared by every car.
            if(Colors == null)
			{
				InitRandomColors();
			}
            return Colors[Random.Range(0, Colors.Count)];
		}

		private void InitRandomColors()
		{
            Colors = new List<Color>();

            string[] strings = Config.GetString("StaticCar.Colors").Split(',');
			for(int i=0; i<strings.Length; i++)
			{
                Colors.Add(ColorUtils.HexToColor(strings[i].Trim()));
            }
		}
	}

}
