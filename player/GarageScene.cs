// The Garage scene.
namespace Player
{
	public static partial class Scenes
	{
		static void Garage()
		{
		}
	}
}
