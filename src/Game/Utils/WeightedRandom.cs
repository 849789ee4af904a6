using System.Collections.Generic;

namespace Game.Utils {
/// <summary>
/// Picks one of the added items with a probability proportional to its weight. An item of weight
/// 0 or less is never picked.
/// </summary>
public class WeightedRandom {

	private List<float> weights = new List<float>();
	private List<object> items = new List<object>();

	public void Add(float weight, object item) {
		weights.Add(weight);
		items.Add(item);
	}

	/// <summary>
	/// Returns null when no item has a positive weight.
	/// </summary>
	public object Random() {
		float totalWeight = 0;
		for (int i = 0; i < weights.Count; i++) {
			if (weights[i] > 0)
				totalWeight += weights[i];
		}
		if (totalWeight <= 0)
			return null;

		float value = UnityEngine.Random.Range(0f, totalWeight);
		object lastItem = null;
		for (int i = 0; i < weights.Count; i++) {
			if (weights[i] <= 0)
				continue;
			lastItem = items[i];
			if (value < weights[i])
				return items[i];
			value -= weights[i];
		}
		// Range includes its upper bound, so a value equal to the total lands on the last item.
		return lastItem;
	}
}
}
