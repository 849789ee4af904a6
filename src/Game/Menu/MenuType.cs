/*
 * Identifies each menu screen, from the top level to the setup subpages.
 */
namespace Game.Menu
{
	public enum MenuType
	{
		TopLevel,
		PlayGame,
		YesNo,
		Devel,
		Setup,
		About,
		HowToPlay,
		Login,
		Register,
		ForgotPassword,
		DangerousSituations,
		GraphicsSetup,
		AudioSetup,
		GameplaySetup
	}
}
