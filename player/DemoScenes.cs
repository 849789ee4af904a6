// Test scenes for the demo and test components: `scene <component name>` loads one.
namespace Player
{
	public static partial class Scenes
	{
		static void RegisterDemos()
		{
		}
	}
}
