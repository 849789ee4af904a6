// Stand-in for the Unity engine: UnityEngine.Mathf (float maths helpers with Unity's semantics).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2F / 360F;
		public const float Rad2Deg = 1F / Deg2Rad;

		/// <summary>Smallest positive float (denormals are not flushed on the desktop player).</summary>
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }

		/// <summary>Rounds half to even, like System.Math.Round (2.5 -> 2, 3.5 -> 4).</summary>
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		/// <summary>Rounds half to even, like System.Math.Round (2.5 -> 2, 3.5 -> 4).</summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float f) { return f >= 0F ? 1F : -1F; }

		public static float Min(float a, float b) { return a < b ? a : b; }

		public static int Min(int a, int b) { return a < b ? a : b; }

		public static float Max(float a, float b) { return a > b ? a : b; }

		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0F)
			{
				return 0F;
			}
			if (value > 1F)
			{
				return 1F;
			}
			return value;
		}

		/// <summary>Interpolates from a to b with t clamped to 0..1.</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		/// <summary>Like Lerp, but goes the short way round when the angles wrap at 360 degrees.</summary>
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360F);
			if (delta > 180F)
			{
				delta -= 360F;
			}
			return a + delta * Clamp01(t);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
			{
				return target;
			}
			return current + Sign(target - current) * maxDelta;
		}

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(0.000001f * Max(Abs(a), Abs(b)), Epsilon * 8);
		}

		/// <summary>Wraps t into 0..length.</summary>
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0.0f, length);
		}

		public static float InverseLerp(float a, float b, float value)
		{
			if (a != b)
			{
				return Clamp01((value - a) / (b - a));
			}
			return 0.0f;
		}

		/// <summary>Shortest signed difference between two angles in degrees (-180..180).</summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360.0F);
			if (delta > 180.0F)
			{
				delta -= 360.0F;
			}
			return delta;
		}

		/// <summary>
		/// Formats one component for the ToString of the maths types, invariant unless a provider is
		/// given; a value that rounds to zero prints without a minus sign, as in Unity's player.
		/// </summary>
		internal static string FormatComponent(float value, string format, IFormatProvider formatProvider)
		{
			if (formatProvider == null)
			{
				formatProvider = CultureInfo.InvariantCulture;
			}
			string text = value.ToString(format, formatProvider);
			if (text.Length > 1 && text[0] == '-' && value > -1F && IsAllZeroDigits(text))
			{
				text = text.Substring(1);
			}
			return text;
		}

		static bool IsAllZeroDigits(string text)
		{
			bool sawDigit = false;
			for (int i = 1; i < text.Length; i++)
			{
				char c = text[i];
				if (c >= '1' && c <= '9')
				{
					return false;
				}
				if (c == '0')
				{
					sawDigit = true;
				}
				else if (c == 'E' || c == 'e')
				{
					break;
				}
			}
			return sawDigit;
		}
	}
}
