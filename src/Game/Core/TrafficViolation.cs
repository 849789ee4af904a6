/*
 * Records a single traffic violation with its type, the local time of creation, a position, and
 * the penalty points and fine that the type maps to. The constructor looks both amounts up once
 * through two static tables, which are independent, so a type may carry points but no fine or the
 * reverse. All properties stay settable afterwards.
 */
using System;
using UnityEngine;

namespace Game.Core
{
    public class TrafficViolation
    {
        public TrafficViolation(TrafficViolationType type, Vector3 position)
        {
            this.Type = type;
            // DateTime.Now is local time, so Time follows the device clock and time zone.
            this.Time = DateTime.Now;
            this.Position = position;
            this.PenaltyPoints = GetPenaltyPoints(type);
            this.Fine = GetFine(type);
        }

        public TrafficViolationType Type { get; set; }

        public DateTime Time { get; set; }

        public Vector3 Position { get; set; }

        public int PenaltyPoints { get; set; }

        public int Fine { get; set; }

        /// <summary>
        /// Returns the points for a type, or 0 for any type not listed. Only six types give more
        /// than zero; for example, NedovolenePredjizdeni gives 7.
        /// </summary>
        public static int GetPenaltyPoints(TrafficViolationType violationType)
        {
            switch (violationType)
            {
                case TrafficViolationType.NedovolenePredjizdeni: return 7;
                case TrafficViolationType.JizdaNaCervenou: return 5;
                case TrafficViolationType.VysokePrekroceniRychlosti: return 5;
                case TrafficViolationType.NedaniPrednostiVJizde: return 4;
                case TrafficViolationType.VyssiPrekroceniRychlosti: return 3;
                case TrafficViolationType.StredniPrekroceniRychlosti: return 2;
                case TrafficViolationType.MalePrekroceniRychlosti: return 0;
                case TrafficViolationType.NedaniLevehoBlinkru: return 0;
                case TrafficViolationType.NedaniPravehoBlinkru: return 0;
                case TrafficViolationType.SpatneSignalizovanyPrujezd: return 0;
                case TrafficViolationType.VyjetiZVozovky: return 0;
                case TrafficViolationType.PrejetiPlneCary: return 0;
                case TrafficViolationType.PrejetiDvojitePlneCary: return 0;
                case TrafficViolationType.NezastaveniNaStopce: return 0;
                case TrafficViolationType.ZpusobeniLehkeDopravniNehody: return 0;
                case TrafficViolationType.ZpusobeniStredneTezkeDopravniNehody: return 0;
                case TrafficViolationType.ZpusobeniTezkeDopravniNehody: return 0;
                case TrafficViolationType.NedodrzeniBezpecneVzdalenosti: return 0;
            }
            return 0;
        }

        /// <summary>
        /// Returns the fine for a type, or 0 for any type not listed. JizdaNaCervenou gives 500
        /// here and 5 points in the other table, while ZpusobeniTezkeDopravniNehody gives 10000
        /// with 0 points.
        /// </summary>
        public static int GetFine(TrafficViolationType violationType)
        {
            switch (violationType)
            {
                case TrafficViolationType.NedovolenePredjizdeni: return 0;
                case TrafficViolationType.JizdaNaCervenou: return 500;
                case TrafficViolationType.NedaniPrednostiVJizde: return 0;
                case TrafficViolationType.VysokePrekroceniRychlosti: return 0;
                case TrafficViolationType.VyssiPrekroceniRychlosti: return 500;
                case TrafficViolationType.StredniPrekroceniRychlosti: return 0;
                case TrafficViolationType.MalePrekroceniRychlosti: return 0;
                case TrafficViolationType.NedaniLevehoBlinkru: return 0;
                case TrafficViolationType.NedaniPravehoBlinkru: return 0;
                case TrafficViolationType.SpatneSignalizovanyPrujezd: return 0;
                case TrafficViolationType.VyjetiZVozovky: return 0;
                case TrafficViolationType.PrejetiPlneCary: return 0;
                case TrafficViolationType.PrejetiDvojitePlneCary: return 0;
                case TrafficViolationType.NezastaveniNaStopce: return 500;
                case TrafficViolationType.ZpusobeniLehkeDopravniNehody: return 500;
                case TrafficViolationType.ZpusobeniStredneTezkeDopravniNehody: return 5000;
                case TrafficViolationType.ZpusobeniTezkeDopravniNehody: return 10000;
                case TrafficViolationType.NedodrzeniBezpecneVzdalenosti: return 0;
            }
            return 0;
        }
    }
}
