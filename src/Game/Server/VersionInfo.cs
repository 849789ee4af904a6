/*
 * Holds a major, minor and patch number with the Url reported alongside them; ServerVersion fills
 * one from the reply, and the parameterless constructor starts at 0.0.0.
 */
namespace Game.Server
{
    public class VersionInfo
    {
		public VersionInfo(int major, int minor, int patch, string url) 
		{
			this.Major = major;
			this.Minor = minor;
			this.Patch = patch;
			this.Url = url;
		}

		public VersionInfo ()
		{
			this.Major = 0;
			this.Minor = 0;
			this.Patch = 0;
			this.Url = string.Empty;
		}

		public int Major { get; set; }
		public int Minor { get; set; }
		public int Patch { get; set; }
		public string Url { get; set; }
	}
}
