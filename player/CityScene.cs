// The game scenes city-v-03, Tutorial and Matrix.
namespace Player
{
	public static partial class Scenes
	{
		static void City(string name)
		{
		}
	}
}
