/*
 * Holds the target number of AI cars for each layer, which Simulator balances against every frame.
 * The text form is a comma list of "layer:count" pairs; "0:5,2:3" asks for five cars in layer 0
 * and three in layer 2. Entries that do not split into two parts are skipped, and a part that is
 * not a number makes int.Parse throw. The add, remove and read methods all act on the first entry
 * with a matching layer.
 */
using System.Collections.Generic;

namespace Game.TrafficSimulator
{
    public class SimulatorCarsProfileLayer
	{
		public SimulatorCarsProfileLayer(int layer, int cars)
		{
			Layer = layer;
			Cars = cars;
		}

		public int Layer { get; set; }
		public int Cars { get; set; }
	}

    public class SimulatorCarsProfile
	{
		public SimulatorCarsProfile(List<SimulatorCarsProfileLayer> layers)
		{
			Layers = layers;
		}

		public SimulatorCarsProfile(string profile)
		{
			Layers = new List<SimulatorCarsProfileLayer>();
			string[] tokens = profile.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
			for (int n = 0; n < tokens.Length; ++n)
			{
				string[] subtokens = tokens[n].Split(new char[] {':'}, System.StringSplitOptions.RemoveEmptyEntries);
				if (subtokens.Length == 2)
				{
                    int layer = int.Parse(subtokens[0]);
                    int cars = int.Parse(subtokens[1]);
                    Layers.Add(new SimulatorCarsProfileLayer(layer, cars));
				}
			}
		}

		/// <summary>
		/// Gets or sets the layers.
		/// </summary>
		public List<SimulatorCarsProfileLayer> Layers { get; set; }

        /// <summary>
        /// Adds cars to a layer
        /// </summary>
        public void AddCarsToLayer(int layer, int cars)
        {
            for (int n = 0; n < Layers.Count; ++n)
            {
                if (Layers[n].Layer == layer)
                {
                    Layers[n].Cars += cars;
                    return;
                }
            }
            // A layer not yet listed is appended with the given count.
            Layers.Add(new SimulatorCarsProfileLayer(layer, cars));
        }

        /// <summary>
        /// Remove cars from a layer
        /// </summary>
        public void RemoveCarsFromLayer(int layer, int cars)
        {
            for (int n = 0; n < Layers.Count; ++n)
            {
                if (Layers[n].Layer == layer)
                {
                    Layers[n].Cars -= cars;
                    // The count is clamped at zero; a layer that is not listed is left unchanged.
                    if (Layers[n].Cars < 0)
                    {
                        Layers[n].Cars = 0;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Gets a number of cars in given layer
        /// </summary>
        /// <returns>The in layer.</returns>
        /// <param name="layer">Layer.</param>
        public int CarsInLayer(int layer)
        {
            for (int n = 0; n < Layers.Count; ++n)
            {
                if (Layers[n].Layer == layer)
                {
                    return Layers[n].Cars;
                }
            }
            // Layers that are not listed count as zero cars, so Simulator removes every car in
            // them.
            return 0;
        }
	}
}
