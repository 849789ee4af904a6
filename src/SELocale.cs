/// <summary>
/// Application component naming the locale whose texts SETextLocalization loads. It follows the
/// game's own locale, so both localisations show one language.
/// </summary>
public class SELocale : SEAppComponent
{
	public SELocale()
	{
	}
	
	public string ApplicationLocale
	{
		get
		{
			return Game.Core.Locale.CurrentLocale;
		}
	}
}
