// Stand-in for the Unity engine: UnityEngine.Color (value type with Unity's semantics).
using System;

namespace UnityEngine
{
	/// <summary>RGBA colour with float components, nominally 0..1.</summary>
	public struct Color : IEquatable<Color>, IFormattable
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1F;
		}

		public static Color red { get { return new Color(1F, 0F, 0F, 1F); } }
		public static Color green { get { return new Color(0F, 1F, 0F, 1F); } }
		public static Color white { get { return new Color(1F, 1F, 1F, 1F); } }
		public static Color black { get { return new Color(0F, 0F, 0F, 1F); } }

		/// <summary>Unity's yellow is (1, 235/255, 4/255, 1), not pure (1, 1, 0).</summary>
		public static Color yellow { get { return new Color(1F, 235F / 255F, 4F / 255F, 1F); } }
		public static Color cyan { get { return new Color(0F, 1F, 1F, 1F); } }
		public static Color magenta { get { return new Color(1F, 0F, 1F, 1F); } }

		/// <summary>Interpolates between a and b with t clamped to 0..1.</summary>
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>Compares as Vector4: true when the colours are closer than 1e-5.</summary>
		public static bool operator ==(Color lhs, Color rhs)
		{
			return (Vector4)lhs == (Vector4)rhs;
		}

		public static bool operator !=(Color lhs, Color rhs)
		{
			return !(lhs == rhs);
		}

		public static implicit operator Vector4(Color c)
		{
			return new Vector4(c.r, c.g, c.b, c.a);
		}

		public static implicit operator Color(Vector4 v)
		{
			return new Color(v.x, v.y, v.z, v.w);
		}

		public override bool Equals(object other)
		{
			if (!(other is Color))
			{
				return false;
			}
			return Equals((Color)other);
		}

		public bool Equals(Color other)
		{
			return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
		}

		public override int GetHashCode()
		{
			return ((Vector4)this).GetHashCode();
		}

		public override string ToString()
		{
			return ToString(null, null);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format))
			{
				format = "F3";
			}
			return "RGBA(" + Mathf.FormatComponent(r, format, formatProvider) + ", "
				+ Mathf.FormatComponent(g, format, formatProvider) + ", "
				+ Mathf.FormatComponent(b, format, formatProvider) + ", "
				+ Mathf.FormatComponent(a, format, formatProvider) + ")";
		}
	}
}
