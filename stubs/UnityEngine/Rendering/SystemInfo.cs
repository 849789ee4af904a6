// Stand-in for the Unity engine: SystemInfo (the machine as .NET sees it; no graphics device, as Unity's
// null device in batch mode).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}

	public static class SystemInfo
	{
		static string ReadFirstLine(string path)
		{
			try
			{
				if (File.Exists(path))
				{
					string line = File.ReadAllText(path).Trim();
					if (line.Length > 0)
						return line;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		// The computer's model: on Linux the board's product name, elsewhere unknown (as Unity on a PC
		// without one: "System Product Name").
		public static string deviceModel
		{
			get { return ReadFirstLine("/sys/devices/virtual/dmi/id/product_name") ?? "System Product Name"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		// The processor's name: on Linux the "model name" of /proc/cpuinfo, else the architecture.
		public static string processorType
		{
			get
			{
				try
				{
					if (File.Exists("/proc/cpuinfo"))
						foreach (string line in File.ReadLines("/proc/cpuinfo"))
							if (line.StartsWith("model name"))
							{
								int colon = line.IndexOf(':');
								if (colon >= 0)
									return line.Substring(colon + 1).Trim();
							}
				}
				catch (Exception)
				{
				}
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}

		// Megabytes of memory the process may use (the machine's, or its container's limit).
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}

		public static string graphicsDeviceName
		{
			get { return "Null Device"; }
		}

		public static string graphicsDeviceVendor
		{
			get { return "Unity Technologies"; }
		}

		public static string graphicsDeviceVersion
		{
			get { return "NULL 1.0 [1.0]"; }
		}
	}
}
