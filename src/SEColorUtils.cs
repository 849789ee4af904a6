using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SE color utils class.
/// </summary>
public class SEColorUtils {

    /// <summary>
    /// The ln dictionary.
    /// </summary>
    static Dictionary < string, int > ln;
	
	/// <summary>
    /// Gets the hex.
    /// </summary>
    /// <returns>
    /// The hex.
    /// </returns>
    /// <param name="dec">Dec.</param>
    public static string GetHex ( int dec ) 
    {
		// dec must be 0 to 15; anything else throws IndexOutOfRangeException.
		string hex = "0123456789ABCDEF";
		return string.Empty + hex [ dec ];
	}
	
	/// <summary>
    /// Converts RGB to hex.
    /// </summary>
    /// <returns>
    /// The RGB to hex.
    /// </returns>
    /// <param name="color">Color.</param>
    public static string RGBToHex ( Color color ) 
	{
		// Truncates each channel: 0.5 gives 127, not 128. Channels outside 0..1 give indexes
		// GetHex cannot take.
		int r	= ( int ) ( color.r * 255 );
		int g	= ( int ) ( color.g * 255 );
		int b	= ( int ) ( color.b * 255 );
		string hr1 = GetHex  ( ( int ) Mathf.Floor ( r / 16f ) );
		// The modulo of an int is already whole, so Round changes nothing. Example: 200 gives C
		// then 8, "C8".
		string hr0 = GetHex  ( ( int ) Mathf.Round ( r % 16f ) );
		string hg1 = GetHex  ( ( int ) Mathf.Floor ( g / 16f ) );
		string hg0 = GetHex  ( ( int ) Mathf.Round ( g % 16f ) );
		string hb1 = GetHex  ( ( int ) Mathf.Floor ( b / 16f ) );
		string hb0 = GetHex  ( ( int ) Mathf.Round ( b % 16f ) );
		return hr1 + hr0 + hg1 + hg0 + hb1 + hb0;
	}
	
	/// <summary>
    /// Converts hex char to int.
    /// </summary>
    /// <returns>
    /// The to int.
    /// </returns>
    /// <param name="hexChar">Hex char.</param>
    public static int HexToInt ( char hexChar ) 
	{
		// Only uppercase digits are matched; lowercase or other characters return 0 without an
		// error.
		switch ( string.Empty + hexChar ) 
		{
			case "0": return 0;
			case "1": return 1;
			case "2": return 2;
			case "3": return 3;
			case "4": return 4;
			case "5": return 5;
			case "6": return 6;
			case "7": return 7;
			case "8": return 8;
			case "9": return 9;
			case "A": return 10;
			case "B": return 11;
			case "C": return 12;
			case "D": return 13;
			case "E": return 14;
			case "F": return 15;
		}
		return 0;
	}
	
	/// <summary>
    /// Converts hex to RGB.
    /// </summary>
    /// <returns>
    /// The to RGB.
    /// </returns>
    /// <param name="color">Color.</param>
    public static Color HexToRGB ( string color ) 
	{
		// Reads the first six characters with no leading '#'; shorter strings throw and extra
		// characters are ignored. Alpha is always 1.
		float r = ( HexToInt ( color [ 1 ] ) + HexToInt ( color [ 0 ] ) * 16 ) / 255f;
		float g = ( HexToInt ( color [ 3 ] ) + HexToInt ( color [ 2 ] ) * 16 ) / 255f;
		float b = ( HexToInt ( color [ 5 ] ) + HexToInt ( color [ 4 ] ) * 16 ) / 255f;
		return new Color { r = r, g = g, b = b, a = 1 };
	}
}
