/*
 * Holds version numbers set on the component and publishes them through static members once Start
 * has run. Before Start, HasVersion is false, IsLowerThan returns false and AsString is empty,
 * while IsDevel already reads true.
 */
namespace Game.Core
{
	using UnityEngine;

	public class Version : MonoBehaviour
	{
		public int major;
		public int minor;
		public int patch;
		public int build;
		public bool isDevel = true;

		#region static API

		public static bool HasVersion { get { return s_hasVersion; } }

		/// <summary>
		/// Compares major, then minor, then patch, and never looks at the build number. Against
		/// 1.4.2, the call (1,4,3) returns true, (1,3,9) returns false because minor 4 &gt; 3, and
		/// (1,4,2) returns false because the versions are equal.
		/// </summary>
		public static bool IsLowerThan(int major, int minor, int patch)
		{
			if (!HasVersion)
			{
				return false;
			}
			if (Major != major)
			{
				return Major < major;
			}
			if (Minor != minor)
			{
				return Minor < minor;
			}
			if (Patch < patch)
			{
				return true;
			}
			return false;
		}

		public static int Major { get { return s_major; } }

		public static int Minor { get { return s_minor; } }

		public static int Patch { get { return s_patch; } }

		public static int Build { get { return s_build; } }

		public static bool IsDevel { get { return s_isDevel; } set { s_isDevel = value; } }

		/// <summary>
		/// Any version with major 0 counts as beta.
		/// </summary>
		public static bool IsBeta { get { return Major == 0; } }

		public static string AsString
		{
			get
			{
				if (HasVersion)
				{
					// Produces text such as v1.4.2, and in devel mode appends the build number, as
					// in v1.4.2 (57).
					string str = "v" + Major + "." + Minor + "." + Patch;
					if (IsDevel)
					{
						str += " (" + Build + ")";
					}
					return str;
				}
				return string.Empty;
			}
		}

		#endregion static API

		private void Start()
		{
			// A "devel" command-line argument, in any letter case, forces devel mode. Without it,
			// the value set on the component is kept, and that value defaults to true.
			string[] args = System.Environment.GetCommandLineArgs();
			foreach (string arg in args)
			{
				if (arg.ToLower() == "devel")
				{
					isDevel = true;
					break;
				}
			}
			s_hasVersion = true;
			s_major = major;
			s_minor = minor;
			s_patch = patch;
			s_build = build;
			s_isDevel = isDevel;
		}

		public static bool s_hasVersion;
		private static int s_major;
		private static int s_minor;
		private static int s_patch;
		private static int s_build;
		/// <summary>
		/// Starts as true, so IsDevel reports true before any Version component has started.
		/// </summary>
		private static bool s_isDevel = true;
	}
}
