/*
 * Kinds of traffic violation; the values count from 0 in declaration order.
 */
namespace Game.Core
{
	/// <summary>
	/// The names are part of the locale keys TrafficViolation.&lt;name&gt;.
	/// </summary>
	public enum TrafficViolationType
	{
		/// <summary>
		/// Moving, inserting or removing members renumbers those after them, which changes any
		/// value stored or compared as an integer.
		/// </summary>
		NedovolenePredjizdeni,
		JizdaNaCervenou,
		VysokePrekroceniRychlosti,
		NedaniPrednostiVJizde,
		VyssiPrekroceniRychlosti,
		StredniPrekroceniRychlosti,
		MalePrekroceniRychlosti,
		NedaniLevehoBlinkru,
		NedaniPravehoBlinkru,
		SpatneSignalizovanyPrujezd,
		VyjetiZVozovky,
		PrejetiPlneCary,
		PrejetiDvojitePlneCary,
		NezastaveniNaStopce,
		ZpusobeniLehkeDopravniNehody,
		ZpusobeniStredneTezkeDopravniNehody,
		ZpusobeniTezkeDopravniNehody,
		NedodrzeniBezpecneVzdalenosti,
		JizdaMimoJizdniPruh
	}
}
