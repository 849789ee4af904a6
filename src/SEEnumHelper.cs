using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SE enum helper class.
/// </summary>
public class SEEnumHelper {

    /// <summary>
    /// Converts String to enumeration.
    /// </summary>
    /// <typeparam name="EnumType">.</typeparam>
    /// <param name="stringValue">String value.</param>
    /// <param name="conversionTable">Conversion table.</param>
    public static EnumType StringToEnum<EnumType>(string stringValue, Dictionary<string, EnumType> conversionTable)
        where EnumType : struct, System.IConvertible
    {
        EnumType resultValue;

        bool isOk = conversionTable.TryGetValue(stringValue, out resultValue);
        if (!isOk)
        {
            Debug.LogWarning("Retezec \"" + stringValue + "\" nelze prevest na hodnotu vyctu.");
            // An unknown string falls back to the first declared enum value, so a default cannot
            // be told apart from a real match.
            resultValue = (EnumType)System.Enum.GetValues(typeof(EnumType)).GetValue(0);
        }

        return resultValue;
    }
}
