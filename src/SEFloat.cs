using UnityEngine;

/// <summary>
/// SE float class.
/// </summary>
public class SEFloat {

    /// <summary>
    /// Numbers the decimal places.
    /// </summary>
    /// <returns>
    /// The decimal places.
    /// </returns>
    /// <param name="number">Number.</param>
    public static int NumberDecimalPlaces(float number)
    {
        // Uses the invariant culture, so the decimal separator is always '.'; exponent forms
        // count wrongly.
        string s = System.Convert.ToString(number, System.Globalization.CultureInfo.InvariantCulture);
        int pointIndex = s.IndexOf(".") + 1;
        if (pointIndex == 0)
        {
            return 0;
        }
        // Example: "3.25" has the point at index 1, so pointIndex is 2 and 4 minus 2 gives 2
        // places.
        return s.Length - pointIndex;
    }
}
