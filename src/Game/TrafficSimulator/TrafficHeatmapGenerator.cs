/*
 * Renders the traffic graph to a PNG on the desktop, coloring each edge from green to red by its
 * CarsCounter relative to the busiest edge. GenerateTrafficHeatmap sizes a texture from the
 * sampled bounds of every edge plus a margin, clears it to black, and paints each edge by sampling
 * points along it every LineStep units.
 */
using UnityEngine;
using Game.Traffic;
using System.IO;

namespace Game.TrafficSimulator {
	public class TrafficHeatmapGenerator {

		public static float LineStep = 0.1f;


		// generaotr Vychozi stav
		public TrafficHeatmapGenerator () {
			
		}


		
		public static void SaveTrafficHeatmapToDesktop (Traffic.Model model, string filename, int scale) {

			Texture2D texture = GenerateTrafficHeatmap (model, scale);

			if (texture != null) {

				string path = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Desktop);

				if (path.EndsWith (System.IO.Path.DirectorySeparatorChar.ToString ())) {
					// The separator check keeps a single separator between the desktop folder and
					// the file name.
					path = path + filename + ".png";
				} else {
					path = path + System.IO.Path.DirectorySeparatorChar.ToString () + filename + ".png";
				}

				using (var writer = new BinaryWriter (File.Open (path, FileMode.Create))) {
					byte[] bytes = texture.EncodeToPNG ();
					writer.Write (bytes);
				}

				// The texture is destroyed after writing, since it is only needed to encode the
				// file.
				Object.Destroy (texture);

			}

		}




		private static Texture2D GenerateTrafficHeatmap (Traffic.Model model, int scale) {

			if (model.Graph.Edges.Count == 0) {
				// With no edges there are no bounds, so nothing is saved.
				return null;
			}



			Bounds trafficBounds = CalculateTrafficBounds (model);



			float screenshotMargin = 20f;

			// Shifts move the minimum corner to the margin: for bounds x from −50 to 150 and scale
			// 2, width is (200 + 40) × 2 = 480 pixels and x = −50 maps to pixel (70 − 50) × 2 =
			// 40.
			float shiftX = - trafficBounds.min.x + screenshotMargin;
			float shiftZ = - trafficBounds.min.z + screenshotMargin;

			Texture2D texture = new Texture2D (
				                    (int) Mathf.Ceil (trafficBounds.size.x + screenshotMargin * 2) * scale,
				                    (int) Mathf.Ceil (trafficBounds.size.z + screenshotMargin * 2) * scale,
				                    TextureFormat.RGB24,
				                    false);


			// clear pixels
			for (int x = 0; x < texture.width; x ++) {
				for (int y = 0; y < texture.height; y ++) {
					texture.SetPixel (x, y, Color.black);
				}
			}



			float trafficMaxValue = 0;

			foreach (Edge edge in model.Graph.Edges) {
				if (edge.CarsCounter > trafficMaxValue) {
					trafficMaxValue = edge.CarsCounter;
				}
			}


			foreach (Edge edge in model.Graph.Edges) {

				float edgeTrafficNormalized = 0;

				// When every counter is zero, all edges stay green.
				if (trafficMaxValue > 0) {
					edgeTrafficNormalized = edge.CarsCounter / trafficMaxValue;
				}

				Color color = Color.Lerp (Color.green, Color.red, edgeTrafficNormalized);

				PaintEdge (texture, edge, scale, shiftX, shiftZ, color);
			}

			// Apply commits all SetPixel changes in one step.
			texture.Apply ();

			return texture;
		}

		


		private static void PaintEdge (Texture2D texture, Traffic.Edge edge, int scale, float shiftX, float shiftZ, Color color) {

			float distance = 0;

			while (distance <= edge.Length) {

				Vector3 position = edge.LengthPoint (distance);

				// Samples lie 0.1 × scale pixels apart, which is one pixel per step at scale 10.
				texture.SetPixel (
					(int)	Mathf.Round((shiftX + position.x) * scale),
					(int) 	Mathf.Round((shiftZ + position.z) * scale),
							color);

				distance = distance + LineStep;

			}

		}
		
		private static Bounds CalculateTrafficBounds (Traffic.Model model) {

			bool foundFirst = false;

			Bounds bounds = new Bounds ();

			
			// Traffic graph
			foreach (Edge edge in model.Graph.Edges) {

				float distance = 0;

				while (distance <= edge.Length) {

					Vector3 position = edge.LengthPoint (distance);

					if (!foundFirst) {

						foundFirst = true;

						// The first sample seeds the bounds because a default Bounds is centred on
						// the origin and would otherwise force it inside.
						bounds = new Bounds (position, new Vector3 (0f, 0f, 0f));

					} else {

						bounds.Encapsulate (position);
					}

					distance = distance + LineStep;

				}
			}


			return bounds;

		}

	}

}
