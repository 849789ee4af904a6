using UnityEngine;

/// <summary>
/// SE units convertor class.
/// </summary>
public class SEUnitsConvertor {

    /// <summary>
    /// The Kg-> Lb ratio.
    /// </summary>
    private const float KG__LB_US__RATIO = 2.2046225f;
    /// <summary>
    /// Percent->Permille ratio.
    /// </summary>
    private const float PERCENT__PERMILLE__RATIO = 10f;
    /// <summary>
    /// Percent -> Decimal ratio.
    /// </summary>
    private const float PERCENT__DECIMAL__RATIO = 0.01f;
    /// <summary>
    /// Permille -> Decimal ratio.
    /// </summary>
    private const float PERMILLE__DECIMAL__RATIO = 0.001f;
    /// <summary>
    /// Hours -> Minutes ratio.
    /// </summary>
    private const float HOUR__MINUTE__RATIO = 60f;
    /// <summary>
    /// L -> Pt ( US liquid ) ratio
    /// </summary>
    private const float L__PT_US_LIQUID__RATIO = 2.1133764f;
    /// <summary>
    /// L -> fl. oz. (US) ratio.
    /// </summary>
    private const float L__FL_OZ_US__RATIO = 33.814022f;
    /// <summary>
    /// Pt(US liquid) -> fl. oz. (US) ratio.
    /// </summary>
    private const float PT_US_LIQUID__FL_OZ_US__RATIO = 16f;
    /// <summary>
    /// L -> ml. ratio.
    /// </summary>
    private const float L__ML__RATIO = 1000f;
	
	/// <summary>
    /// Converts the kg to lb.
    /// </summary>
    /// <returns>
    /// The kg to lb.
    /// </returns>
    /// <param name="kg">Kg.</param>
    public static float ConvertKgToLbUS ( float kg ) 
	{
		// Example: 10 kg times 2.2046225 gives about 22.05 lb.
		return kg * KG__LB_US__RATIO;
	}
	
	/// <summary>
    /// Converts the lb to kg.
    /// </summary>
    /// <returns>
    /// The lb to kg.
    /// </returns>
    /// <param name="lb">Lb.</param>
    public static float ConvertLbUSToKg ( float lb ) 
	{
		// Divides by the same ratio, so converting there and back returns the input, apart from
		// float rounding.
		return lb / KG__LB_US__RATIO;
	}
	
	/// <summary>
    /// Converts the percent to the permille.
    /// </summary>
    /// <returns>
    /// The percent to permille.
    /// </returns>
    /// <param name="percent">Percent.</param>
    public static float ConvertPercentToPermille ( float percent ) 
	{
		// Example: 5 percent gives 50 permille.
		return percent * PERCENT__PERMILLE__RATIO;
	}
	
	/// <summary>
    /// Converts the permille to the percent.
    /// </summary>
    /// <returns>
    /// The permille to percent.
    /// </returns>
    /// <param name="permille">Permille.</param>
    public static float ConvertPermilleToPercent ( float permille ) 
	{
		return permille / PERCENT__PERMILLE__RATIO;
	}
	
	/// <summary>
    /// Converts a percent to a decimal.
    /// </summary>
    /// <returns>
    /// The percent to decimal.
    /// </returns>
    /// <param name="percent">Percent.</param>
    public static float convertPercentToDecimal ( float percent ) 
	{
		// Example: 25 percent gives 0.25.
		return percent * PERCENT__DECIMAL__RATIO;
	}
	
	/// <summary>
    /// Converts the permille to decimal.
    /// </summary>
    /// <returns>
    /// The permille to decimal.
    /// </returns>
    /// <param name="permille">Permille.</param>
    public static float ConvertPermilleToDecimal ( float permille ) 
	{
		// Example: 25 permille gives 0.025.
		return permille * PERMILLE__DECIMAL__RATIO;
	}
	
	/// <summary>
    /// Converts the hours to minutes.
    /// </summary>
    /// <returns>
    /// The hours to minutes.
    /// </returns>
    /// <param name="hours">Hours.</param>
    public static float ConvertHoursToMinutes ( float hours ) 
	{
		// Example: 1.5 hours gives 90 minutes.
		return hours * HOUR__MINUTE__RATIO;
	}
	
	/// <summary>
    /// Converts the l to pt.
    /// </summary>
    /// <returns>
    /// The L to pt.
    /// </returns>
    /// <param name="l">The.</param>
    public static float ConvertLToPtUSLiquid ( float l ) 
	{
		// Example: 2 l gives about 4.23 US liquid pints.
		return l * L__PT_US_LIQUID__RATIO;
	}
	
	/// <summary>
    /// Converts US pt to l.
    /// </summary>
    /// <returns>
    /// The US pt to l.
    /// </returns>
    /// <param name="pt">Pt.</param>
    public static float ConvertPtUSLiquidToL ( float pt ) 
	{
		return pt / L__PT_US_LIQUID__RATIO;
	}
	
	/// <summary>
    /// Converts l to US fl.oz.
    /// </summary>
    /// <returns>
    /// The to fl oz.
    /// </returns>
    /// <param name="l">The l.</param>
    public static float ConvertLToFlOzUS ( float l ) 
	{
		// Example: 0.5 l gives about 16.9 US fl oz.
		return l * L__FL_OZ_US__RATIO;
	}

	
	/// <summary>
    /// Converts US fl.oz. to l.
    /// </summary>
    /// <returns>
    /// The US fl.oz. to l.
    /// </returns>
    /// <param name="flOzUS">Fl oz US.</param>
    public static float ConvertFlOzUSToL ( float flOzUS ) 
	{
		return flOzUS / L__FL_OZ_US__RATIO;
	}

	
	/// <summary>
    /// Converts US pt to US fl.oz.
    /// </summary>
    /// <returns>
    /// The US pt to US fl.oz.
    /// </returns>
    /// <param name="pt">Pt.</param>
    public static float ConvertPtUSLiquidToFlOzUS ( float pt ) 
	{
		// Example: 2 pints gives 32 fl oz.
		return pt * PT_US_LIQUID__FL_OZ_US__RATIO;
	}
	
	/// <summary>
    /// Converts US fl.oz. to US pt.
    /// </summary>
    /// <returns>
    /// The US fl.oz to US pt.
    /// </returns>
    /// <param name="flOz">Fl oz.</param>
    public static float ConvertFlOzUSToPtUSLiquid ( float flOz ) 
	{
		return flOz / PT_US_LIQUID__FL_OZ_US__RATIO;
	}
	
	/// <summary>
    /// Converts L to ml.
    /// </summary>
    /// <returns>
    /// The to ml.
    /// </returns>
    /// <param name="l">The l.</param>
    public static float ConvertLToMl ( float l ) 
	{
		// Example: 0.33 l gives 330 ml.
		return l * L__ML__RATIO;
	}
	
	/// <summary>
    /// Converts ml to L.
    /// </summary>
    /// <returns>
    /// The ml to L.
    /// </returns>
    /// <param name="ml">Ml.</param>
    public static float convertMlToL ( float ml ) 
	{
		return ml / L__ML__RATIO;
	}
}
